/*
 * Runs one cast of a two-cast ability selected by the RivenPassiveHandler's R count. Each cast
 * adds a 5-second timed buff on the server. On the authority the first cast only plays a slash
 * animation for 0.667 s; the second plays sound and animation, schedules one large sphere hit
 * after 0.3 s, spawns the windslash effect and removes a stock from the special slot. FixedUpdate
 * ends the state after attackDuration, and OnExit raises exitedState so a hit still waiting does
 * nothing.
 */
using System.Linq;
using UnityEngine;
using RoR2;
using RoR2.Skills;
using EntityStates.Merc;
using System.Collections;
using System.Collections.Generic;
using Riven;
using static Riven.Riven;
using RoR2.CharacterAI;
using UnityEngine.Networking;
using System;

namespace EntityStates.RivenRState
{
    public class RivenR : BaseSkillState
    {
        private float adBuff = 1.3f;

        private NetworkIdentity thisInstance = null;
        private NetworkUser thisUser = null;

        /// <summary>
        /// Replaced in the switch for counts 1 and 2; stays 0.5 s for any other count.
        /// </summary>
        private float attackDuration = 0.5f;
        /// <summary>
        /// The second cast multiplies this by 10, for 40 × damageStat per target.
        /// </summary>
        private float attackDamage = 4f;

        /// <summary>
        /// CollectEnemies reads only x, so this is a sphere of radius 25 centred 3 units ahead; y
        /// and z have no effect on the search.
        /// </summary>
        private Vector3 hitSphereScale = new Vector3(50, 14, 14);

        private float oldAD;

        private Animator animator;
        private RivenPassiveHandler passiveHandler;

        private ClientAnimatorFloatContainer netFloatContainer;
        private ClientAnimatorTriggerContainer netTriggerContainer;

        private GameObject rivenRFXPrefab;

        private bool exitedState = false;

        public override void OnEnter()
        {
            base.OnEnter();

            // Assigned before the authority check, like the buff, so every copy runs these two
            // steps.
            rivenRFXPrefab = Assets.windslashFX;

            if (NetworkServer.active) base.characterBody.AddTimedBuff((BuffIndex)10, 5f);
            
            if (!base.isAuthority) return;

            thisInstance = base.GetComponent<NetworkIdentity>();
            thisUser = NetworkUser.readOnlyInstancesList.Where(x => x.netId == thisInstance.netId).FirstOrDefault();

            //sets animation container
            this.netFloatContainer = new ClientAnimatorFloatContainer();

            netFloatContainer.animName = "attackSpeed";
            netFloatContainer.animFloat = 1f;

            this.netTriggerContainer = new ClientAnimatorTriggerContainer();
            this.netTriggerContainer.characterDirection = base.characterDirection.gameObject;

            this.animator = base.GetModelAnimator();
            passiveHandler = GetComponent<RivenPassiveHandler>();

            base.StartAimMode(this.attackDuration, true);

            switch (passiveHandler.GetCurrentRCount())
            {
                case 1: //first slash

                    // First cast: no damage check, only the animation and a 0.667 s state.
                    base.PlayAnimation("FullBody, Override", "ExampleSurvivorR1", "GroundLight.playbackRate", 0.667f);
                    this.attackDuration = 0.667f;
                    break;

                case 2:

                    AkSoundEngine.PostEvent(20386803, base.gameObject);

                    // The animation is given 1.6 s while the state ends at 1.2 s; the hit lands at
                    // 0.3 s.
                    base.PlayAnimation("FullBody, Override", "ExampleSurvivorR2", "GroundLight.playbackRate", 1.6f);
                    this.attackDuration = 1.2f;
                    base.characterBody.StartCoroutine(SphereDamageHandler(0.3f, attackDamage * 10, 3f, hitSphereScale, 1f));
                   
                    // The effect spawn and the stock deduction both sit behind this check, while
                    // the damage above is already scheduled either way.
                    if (this.skillLocator != null)
                    {
                        Transform modelTransform = this.modelLocator.modelBaseTransform;
                        // Placed 1 unit above the model base and 1 unit ahead along its forward.
                        GameObject newEffect = GameObject.Instantiate(rivenRFXPrefab, new Vector3(modelTransform.position.x, modelTransform.position.y + 1, modelTransform.position.z) + modelTransform.forward, modelTransform.rotation);
                        newEffect.transform.Rotate(GetAimRay().direction.x - 90f, GetAimRay().direction.y - 90f, GetAimRay().direction.z);
                        
                        base.skillLocator.special.DeductStock(1);
                    }
                    break;
            }

            // Advanced after the switch, so the next cast reads the new count.
            passiveHandler.IncrementRCount();
        }

        private Collider[] CollectEnemies(Vector3 position, Vector3 scale)
        {
            float radius = scale.x / 2;
            return Physics.OverlapSphere(position, radius, LayerIndex.entityPrecise.mask);
        }

        private IEnumerator SphereDamageHandler(float delay, float damageMulti, float offset, Vector3 scale, float damageCoef)
        {
            yield return new WaitForSeconds(delay);
            if (!exitedState)
            {
                // The centre is taken from the body's position and facing when the delay ends, not
                // when the cast began.
                Collider[] enemies = CollectEnemies(base.transform.position + base.characterDirection.forward * offset, scale);

                ColliderDamage(enemies, damageMulti, damageCoef);
            }

        }

        /// <summary>
        /// Damages each enemy HurtBoxGroup in the array once, skipping this body's own health
        /// component and teammates, with a separate crit roll per target, and returns whether
        /// anything was hit.
        /// </summary>
        private bool ColliderDamage(Collider[] array, float damageMulti, float coeff)
        {
            IEnumerable<Collider> enemies = array.Where(x => x.GetComponent<HurtBox>() != null);
            List<HurtBoxGroup> alreadyHit = new List<HurtBoxGroup>();
            
            foreach (Collider singleEnemy in enemies)
            {
                HurtBox hurtBox = singleEnemy.GetComponentInChildren<HurtBox>();
                if (hurtBox != null && hurtBox.healthComponent != base.healthComponent && alreadyHit.Where(x => x == hurtBox.hurtBoxGroup).Count() <= 0 && hurtBox.teamIndex != teamComponent.teamIndex)
                {
                    alreadyHit.Add(hurtBox.hurtBoxGroup);
                    ServerDamageContainer sdc = new ServerDamageContainer(new DamageInfo
                    {
                        damage = this.damageStat * damageMulti,
                        attacker = base.gameObject,
                        procCoefficient = coeff,
                        position = hurtBox.transform.position,
                        crit = base.RollCrit()
                    }, hurtBox.healthComponent.gameObject);
                    NetRequestDoDamage.Invoke(sdc);
                }
            }

            return alreadyHit != null && alreadyHit.Count() > 0;
        }

        public override void OnExit()
        {
            // Lets the coroutine, which runs on the character body and can outlive this state, see
            // that the state was left.
            exitedState = true;

            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (!base.isAuthority) return;

            // Returns to main after 0.667 s on the first cast and 1.2 s on the second.
            if (base.fixedAge >= this.attackDuration)
            {
                this.outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }

        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
        }

        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
        }
    }
}
