// Stand-in for KinematicCharacterController, the character motor library that the game ships: the
// fields that the plug-in sets, held plainly. The game stand-in's CharacterMotor does the moving.
using UnityEngine;

namespace KinematicCharacterController
{
    public enum RigidbodyInteractionType
    {
        None
    }

    public enum StepHandlingMethod
    {
        None
    }

    public class BaseCharacterController : MonoBehaviour
    {
    }

    public class KinematicCharacterMotor : MonoBehaviour
    {
        public BaseCharacterController CharacterController;
        public CapsuleCollider Capsule;
        public Rigidbody Rigidbody;
        public bool DetectDiscreteCollisions;
        public float GroundDetectionExtraDistance;
        public float MaxStepHeight;
        public float MinRequiredStepDepth;
        public float MaxStableSlopeAngle;
        public float MaxStableDistanceFromLedge;
        public bool PreventSnappingOnLedges;
        public float MaxStableDenivelationAngle;
        public RigidbodyInteractionType RigidbodyInteractionType;
        public bool PreserveAttachedRigidbodyMomentum;
        public bool HasPlanarConstraint;
        public Vector3 PlanarConstraintAxis;
        public StepHandlingMethod StepHandling;
        public bool LedgeHandling;
        public bool InteractiveRigidbodyHandling;
        public bool SafeMovement;
        public bool MustUnground;
    }
}
