using UnityEngine;
using RoR2;

namespace Riven
{
    /// <summary>
    /// Attached component with no behaviour yet.
    /// </summary>
    public class RivenController : MonoBehaviour
    {
        private void Awake()
        {

        }

        // Start is called before the first frame update
        void Start()
        {

        }
    }
}
