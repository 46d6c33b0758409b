/*
 * Plays the Idle animation with a playback length of 1.25 s and at once asks the state machine for
 * its main state, so this state ends as soon as the machine switches.
 */
using RoR2;
using UnityEngine;

namespace EntityStates.RivenStates
{
    public class RivenSpawnState : BaseState
    {
        public static float duration = 1.25f;

        private Transform modelTransform;
        private ChildLocator childLocator;

        public override void OnEnter()
        {
            base.OnEnter();
            modelTransform = GetModelTransform();

            if (modelTransform) childLocator = modelTransform.GetComponent<ChildLocator>();

            base.PlayAnimation("FullBody, Override", "Idle", "Idle.playbackRate", duration);
            outer.SetNextStateToMain();
        }
    }
}
