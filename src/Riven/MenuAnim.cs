/*
 * When this object is enabled, it finds the first Animator on it or its children and restarts the
 * "BufferEmpty" state on the "FullBody, Override" layer from time zero.
 */
using RoR2;
using RoR2.UI;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Riven
{
    public class MenuAnim : MonoBehaviour
    {
        internal void OnEnable()
        {
            this.StartCoroutine(this.SpawnAnim());
        }

        private IEnumerator SpawnAnim()
        {
            var animator = GetComponentInChildren<Animator>();

            PlayAnimation("FullBody, Override", "BufferEmpty", "", 1f, animator);

            yield break;
        }

        private void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration, Animator animator)
        {
            int layerIndex = animator.GetLayerIndex(layerName);
            animator.SetFloat(playbackRateParam, 1f);
            animator.PlayInFixedTime(animationStateName, layerIndex, 0f);
            // A zero-length update applies the Play call so the state info below reports the new
            // state's length. Without it, the length would come from the state that was playing
            // before. The rate is that length divided by duration, so a 2 s state with duration 1
            // plays at rate 2.
            animator.Update(0f);
            float length = animator.GetCurrentAnimatorStateInfo(layerIndex).length;
            animator.SetFloat(playbackRateParam, length / duration);
        }
    }
}
