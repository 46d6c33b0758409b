/*
 * Dashes the body along its aim direction for a short fixed time. On the server OnEnter adds a
 * 2-second timed buff. On the authority it plays sounds and the dash animation, stores the aim
 * direction once, and changes the passive handler's empowered-auto state, which RivenAA reads
 * through GetEmpoweredAuto. FixedUpdate forces the velocity and the unground flag every tick until
 * dashTime passes, and OnExit releases the motor and damps the leftover speed.
 */
using System.Linq;
using UnityEngine;
using RoR2;
using RoR2.Skills;
using EntityStates.Merc;
using Riven;
using static Riven.Riven;
using RoR2.CharacterAI;
using UnityEngine.Networking;
using KinematicCharacterController;

namespace EntityStates.RivenEState
{
    public class RivenE : BaseSkillState
    {
        private NetworkIdentity thisInstance;
        private NetworkUser thisUser;

        /// <summary>
        /// At 35 units per second for 0.2 s the dash covers about 7 units.
        /// </summary>
        private float dashSpeed = 35.0f;
        private float dashTime = 0.2f;

        private string animDashName = "ExampleSurvivorE";

        private Vector3 aimDir;
        private KinematicCharacterMotor kineMotor;
        private RivenPassiveHandler passiveHandler;

        public override void OnEnter()
        {
            base.OnEnter();

            if (NetworkServer.active)
                base.characterBody.AddTimedBuff((BuffIndex)43, 2f);

            if (!base.isAuthority) return;

            AkSoundEngine.PostEvent(84696442, base.gameObject);
            AkSoundEngine.PostEvent(2973225251, base.gameObject);

            base.PlayAnimation("FullBody, Override", animDashName, "GroundLight.playbackRate", dashTime);

            aimDir = GetAimRay().direction.normalized;

            kineMotor = GetComponent<KinematicCharacterMotor>();
            thisInstance = GetComponent<NetworkIdentity>();
            thisUser = NetworkUser.readOnlyInstancesList.Where(x => x.netId == thisInstance.netId).FirstOrDefault();

            passiveHandler = GetComponent<RivenPassiveHandler>();

            base.StartAimMode(0.6f, true);
            passiveHandler.ChangeEmpoweredAuto();
        }
       

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (!base.isAuthority) return;

            // Set every tick, overwriting whatever the motor produced since the last one, along
            // the direction fixed in OnEnter.
            base.characterMotor.velocity = aimDir * dashSpeed;
            base.characterDirection.forward = aimDir;

            kineMotor.MustUnground = true;

            if (fixedAge < dashTime)
                return;
            else
                outer.SetNextStateToMain();
        }

        public override void OnExit()
        {
            // kineMotor is assigned only on the authority, so these checks let other copies exit
            // without it; the 35 units/s dash speed drops to 1.75.
            if (kineMotor) kineMotor.MustUnground = false;
            if (characterMotor) characterMotor.velocity *= 0.05f; //slow the user down after ability. some animations clip to look goofy

            base.OnExit();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only a state of Vehicle priority or above can cut the dash short.
            return InterruptPriority.Vehicle;
        }

    }
}
