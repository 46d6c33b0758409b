/*
 * Runs one basic-attack swing, alternating two animations by the RivenPassiveHandler's attack
 * count. On the authority, OnEnter sets the swing length from attack speed, plays the animation
 * and starts a coroutine on the character body. After a short delay that coroutine damages enemies
 * in a sphere ahead, using the handler's empowered flag for a 1.5× multiplier and its enemies-hit
 * flag for a single hit sound. OnExit raises exitedState so a pending check does nothing, and
 * FixedUpdate returns to the main state once the swing time has passed.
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

namespace EntityStates.RivenAAState
{
    public class RivenAA : BaseState
    {

        private NetworkIdentity thisInstance = null;
        private NetworkUser thisUser = null;

        private float attackDuration;
        /// <summary>
        /// Multiplier on damageStat: 4× per target, or 6× when the auto is empowered.
        /// </summary>
        private float attackDamage = 4f;

        private Vector3 hitSphereScale = new Vector3(7, 7, 7);

        private Animator animator;
        private RivenPassiveHandler passiveHandler;

        private ClientAnimatorFloatContainer netFloatContainer;
        private ClientAnimatorTriggerContainer netTriggerContainer;

        /// <summary>
        /// Read by the damage coroutine, which runs on the character body and so can outlive this
        /// state.
        /// </summary>
        private bool exitedState = false;

        public override void OnEnter()
        {
            base.OnEnter();

            // Other copies skip all setup, and FixedUpdate also returns early for them, so only
            // the authority ends the swing.
            if (!base.isAuthority) return;

            thisInstance = base.GetComponent<NetworkIdentity>();
            thisUser = NetworkUser.readOnlyInstancesList.Where(x => x.netId == thisInstance.netId).FirstOrDefault();

            //sets animation container
            this.netFloatContainer = new ClientAnimatorFloatContainer();

            netFloatContainer.animName = "attackSpeed";
            netFloatContainer.animFloat = 1f;

            this.netTriggerContainer = new ClientAnimatorTriggerContainer();
            this.netTriggerContainer.characterDirection = base.characterDirection.gameObject;

            AkSoundEngine.PostEvent(338968792, base.gameObject);

            this.animator = base.GetModelAnimator();
            passiveHandler = GetComponent<RivenPassiveHandler>();

            // Both cases give the same duration; at attackSpeedStat 2 it is 0.6 ×
            // baseComboAttackDuration. Any other count leaves attackDuration at 0, so the hit
            // check runs without delay and the state ends on its first FixedUpdate.
            switch (passiveHandler.GetCurrentAttackCount())
            {
                case 1:
                    this.attackDuration = GroundLight.baseComboAttackDuration / attackSpeedStat * 1.2f;
                    base.PlayAnimation("FullBody, Override", "ExampleSurvivorAutoAttack", "ExampleSurvivorAutoAttack.playbackRate", this.attackDuration);
                    break;

                case 2:
                    this.attackDuration = GroundLight.baseComboAttackDuration / attackSpeedStat * 1.2f;
                    base.PlayAnimation("FullBody, Override", "ExampleSurvivorAutoAttack2", "ExampleSurvivorAutoAttack.playbackRate", this.attackDuration);
                    
                    break;
            }

            if (passiveHandler.GetEmpoweredAuto())
            {
                // The hit sphere is 7 units wide, so it has a radius of 3.5, centred 3 units ahead
                // of the body, and is checked 0.15 s in, or halfway through a swing shorter than
                // 0.3 s, so the check always falls inside the swing.
                base.characterBody.StartCoroutine(SphereDamageHandler(Math.Min(0.15f, this.attackDuration / 2), attackDamage * 1.5f, 3f, hitSphereScale, 1f));
            }
            else
            {
                base.characterBody.StartCoroutine(SphereDamageHandler(Math.Min(0.15f, this.attackDuration / 2), attackDamage, 3f, hitSphereScale, 1f));
            }

            // Advanced after the hit is scheduled, so the next swing chooses its animation from
            // the new count.
            passiveHandler.IncrementAttackCount();
            base.StartAimMode(this.attackDuration, true);
        }

        private Collider[] CollectEnemies(Vector3 position, Vector3 scale)
        {
            // Only scale.x is used, as the diameter; y and z do not affect the search.
            float radius = scale.x / 2;
            return Physics.OverlapSphere(position, radius, LayerIndex.entityPrecise.mask);
        }

        private IEnumerator SphereDamageHandler(float delay, float damageMulti, float offset, Vector3 scale, float damageCoef)
        {
            yield return new WaitForSeconds(delay);
            // Does nothing if the state was exited during the delay.
            if (!exitedState)
            {
                Collider[] enemies = CollectEnemies(base.transform.position + base.characterDirection.forward * offset, scale);

                // Set before ColliderDamage runs, so the hit sound in ColliderDamage plays for this
                // swing's first hit.
                passiveHandler.SetEnemiesHit(true);
                ColliderDamage(enemies, damageMulti, damageCoef);
            }
           
        }

        /// <summary>
        /// Damages each enemy HurtBoxGroup at most once and returns whether any was hit. A collider
        /// counts only if it has a HurtBox, is not on this body's own health component, belongs to
        /// a group not yet hit in this call, and is on another team, so a body with several
        /// colliders in the sphere is hit once.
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
                    // Each target gets damageStat × damageMulti with its own crit roll; at
                    // damageStat 10 that is 40 normally and 60 when empowered.
                    ServerDamageContainer sdc = new ServerDamageContainer(new DamageInfo
                    {
                        damage = this.damageStat * damageMulti,
                        attacker = base.gameObject,
                        procCoefficient = coeff,
                        position = hurtBox.transform.position,
                        crit = base.RollCrit()
                    }, hurtBox.healthComponent.gameObject);
                    NetRequestDoDamage.Invoke(sdc);

                    // Clearing the flag keeps later targets in this loop from repeating the sound.
                    if (passiveHandler.GetEnemiesHit())
                    {
                        AkSoundEngine.PostEvent(1083202463, base.gameObject);
                        passiveHandler.SetEnemiesHit(false);
                    }
                }
            }

            return alreadyHit != null && alreadyHit.Count() > 0;
        }

        public override void OnExit()
        {
            exitedState = true;

            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (!base.isAuthority) return;

            // The state ends on the first tick where fixedAge reaches attackDuration.
            if (base.fixedAge >= this.attackDuration)
            {
                this.outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }

        /// <summary>
        /// Adds nothing to the base state's network data.
        /// </summary>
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
