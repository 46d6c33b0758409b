/*
 * Performs one step of a three-step dash attack, chosen by the RivenPassiveHandler's Q count. On
 * the authority, OnEnter sets the animation, sounds, hit delay and damage coefficient for the
 * step, advances the count, and starts two coroutines on the character body. One damages enemies
 * inside a sphere ahead and plays a step-specific hit sound; the other spawns an effect.
 * FixedUpdate drives the body along the stored aim direction until dashTime passes, and OnExit
 * releases the motor, damps the speed and raises exitedState so a pending damage check does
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
using KinematicCharacterController;
using System;

namespace EntityStates.RivenQState
{
    public class RivenQ : BaseSkillState
    {
        private float attackDuration;
        /// <summary>
        /// Multiplied by attackCoef per step: 4 × 1.5 = 6, 4 × 2 = 8 and 4 × 4 = 16 times
        /// damageStat.
        /// </summary>
        private float attackDamage = 4f;
        private float attackCoef;

        /// <summary>
        /// Diameter 20, so CollectEnemies searches a radius of 10 around a point 3 units ahead.
        /// </summary>
        private Vector3 hitSphereScale = new Vector3(20, 20, 20);

        private NetworkIdentity thisInstance = null;
        private NetworkUser thisUser = null;

        private float dashSpeed = 35f;
        /// <summary>
        /// The dash lasts 0.2 s at 35 units/s, about 7 units, so the damage check at 0.15 s falls
        /// within the dash unless the state is left early.
        /// </summary>
        private float dashTime = 0.2f;

        private Animator animator;
        private RivenPassiveHandler passiveHandler;

        private ClientAnimatorFloatContainer netFloatContainer;
        private ClientAnimatorTriggerContainer netTriggerContainer;
        private Vector3 aimDir;
        private KinematicCharacterMotor kineMotor;
        private GameObject Q1_FX;
        private GameObject Q2_FX;
        private GameObject Q3_FX;

        /// <summary>
        /// Delay before both the damage check and the effect spawn: 0.15 s in each step.
        /// </summary>
        private float dmgCheckDelay;
        
        private bool exitedState = false;

        public override void OnEnter()
        {
            base.OnEnter();

            // Assigned before the authority check, so every copy holds the effect prefabs.
            Q1_FX = Assets.q1FX;
            Q2_FX = Assets.q2FX;
            Q3_FX = Assets.q3FX;
            
            if (!base.isAuthority) return;

            thisInstance = GetComponent<NetworkIdentity>();
            thisUser = NetworkUser.readOnlyInstancesList.Where(x => x.netId == thisInstance.netId).FirstOrDefault();

            //sets animation container
            this.netFloatContainer = new ClientAnimatorFloatContainer();

            netFloatContainer.animName = "attackSpeed";
            netFloatContainer.animFloat = 1f;

            this.netTriggerContainer = new ClientAnimatorTriggerContainer();
            this.netTriggerContainer.characterDirection = base.characterDirection.gameObject;

            aimDir = GetAimRay().direction.normalized;

            kineMotor = GetComponent<KinematicCharacterMotor>();
            this.animator = base.GetModelAnimator();
            passiveHandler = GetComponent<RivenPassiveHandler>();

            // attackDuration only sets animation playback and aim time here; the state itself ends
            // after dashTime. With a count outside 1 to 3, dmgCheckDelay and attackCoef stay 0, so
            // the check runs at once and deals 0 damage.
            switch (passiveHandler.GetCurrentQCount())
            {
                case 1:
                    this.attackDuration = GroundLight.baseComboAttackDuration / attackSpeedStat;
                    base.PlayAnimation("FullBody, Override", "ExampleSurvivorQ1", "ExampleSurvivorQ.playbackRate", this.attackDuration);
                    AkSoundEngine.PostEvent(1618416667, base.gameObject);
                    AkSoundEngine.PostEvent(2371235202, base.gameObject);
                    dmgCheckDelay = 0.15f;
                    attackCoef = 1.5f;
                    break;
                case 2:
                    this.attackDuration = GroundLight.baseComboAttackDuration / attackSpeedStat;
                    base.PlayAnimation("FullBody, Override", "ExampleSurvivorQ2", "ExampleSurvivorQ.playbackRate", this.attackDuration);
                    AkSoundEngine.PostEvent(1618416664, base.gameObject);
                    AkSoundEngine.PostEvent(2371235202, base.gameObject);
                    dmgCheckDelay = 0.15f;
                    attackCoef = 2;
                    break;
                case 3:
                    this.attackDuration = GroundLight.baseComboAttackDuration / attackSpeedStat;
                    base.PlayAnimation("FullBody, Override", "ExampleSurvivorQ3", "ExampleSurvivorQ.playbackRate", this.attackDuration);
                    AkSoundEngine.PostEvent(1618416665, base.gameObject);
                    AkSoundEngine.PostEvent(2371235202, base.gameObject);
                    dmgCheckDelay = 0.15f;
                    attackCoef = 4;

                    // The third step also takes one stock from the secondary skill slot.
                    if (this.skillLocator != null)
                    {
                        base.skillLocator.secondary.DeductStock(1);
                    }
                    break;
            }

            base.StartAimMode(this.attackDuration, true);

            // Incremented before the coroutines start, so after their delay both read the count as
            // IncrementQCount left it, not the value the switch above used.
            passiveHandler.IncrementQCount();
            base.characterBody.StartCoroutine(SphereDamageHandler(dmgCheckDelay, attackDamage * attackCoef, 3f, hitSphereScale, 1f));
            base.characterBody.StartCoroutine(SpawnQParticle(dmgCheckDelay));
        }

        private Collider[] CollectEnemies(Vector3 position, Vector3 scale)
        {
            float radius = scale.x / 2;
            return Physics.OverlapSphere(position, radius, LayerIndex.entityPrecise.mask);
        }

        /// <summary>
        /// Spawns one effect 1 unit in front of the model base, chosen by the count as it stands
        /// after the delay: 1 uses q3FX, 2 uses q1FX and 3 uses q2FX; any other value spawns
        /// nothing.
        /// </summary>
        private IEnumerator SpawnQParticle(float delay)
        {
            yield return new WaitForSeconds(delay);

            switch (passiveHandler.GetCurrentQCount())
            {
                case 1:
                    {
                        Transform modelTransform = this.modelLocator.modelBaseTransform;
                        GameObject newEffect = GameObject.Instantiate(Q3_FX, modelTransform.position + modelTransform.forward, modelTransform.rotation);
                        newEffect.transform.Rotate(newEffect.transform.rotation.x - 90, newEffect.transform.rotation.y, newEffect.transform.rotation.z);
                        break;
                    }
                case 2:
                    {
                        Transform modelTransform = this.modelLocator.modelBaseTransform;
                        GameObject newEffect = GameObject.Instantiate(Q1_FX, modelTransform.position + modelTransform.forward, modelTransform.rotation);
                        newEffect.transform.Rotate(newEffect.transform.rotation.x - 90, newEffect.transform.rotation.y, newEffect.transform.rotation.z);
                        break;
                    }
                case 3:
                    {
                        Transform modelTransform = this.modelLocator.modelBaseTransform;
                        GameObject newEffect = GameObject.Instantiate(Q2_FX, modelTransform.position + modelTransform.forward, modelTransform.rotation);
                        newEffect.transform.Rotate(newEffect.transform.rotation.x - 90, newEffect.transform.rotation.y, newEffect.transform.rotation.z);
                        break;
                    }
            }

          
        }

        /// <summary>
        /// Waits delay, then damages what is in the sphere offset units ahead of the body's current
        /// facing, and picks the hit sound by the Q count as read at that moment.
        /// </summary>
        private IEnumerator SphereDamageHandler(float delay, float damageMulti, float offset, Vector3 scale, float damageCoef)
        {
            yield return new WaitForSeconds(delay);
            if (!exitedState)
            {
                Collider[] enemies = CollectEnemies(base.transform.position + base.characterDirection.forward * offset, scale);
                bool enemiesHit = ColliderDamage(enemies, damageMulti, damageCoef);
                // The flag is set just before the switch, so one hit sound plays per check that
                // hit something, and none on a miss.
                passiveHandler.SetEnemiesHit(enemiesHit);

                switch (passiveHandler.GetCurrentQCount())
                {
                    case 1:
                        if (passiveHandler.GetEnemiesHit())
                        {
                            AkSoundEngine.PostEvent(2298674452, base.gameObject);
                            passiveHandler.SetEnemiesHit(false);
                        }
                        break;
                    case 2:
                        if (passiveHandler.GetEnemiesHit())
                        {
                            AkSoundEngine.PostEvent(1748320114, base.gameObject);
                            passiveHandler.SetEnemiesHit(false);
                        }
                        break;
                    case 3:
                        if (passiveHandler.GetEnemiesHit())
                        {
                            AkSoundEngine.PostEvent(471597535, base.gameObject);
                            passiveHandler.SetEnemiesHit(false);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Hits each enemy HurtBoxGroup at most once, skipping this body's own health component and
        /// its own team, and reports whether any group was hit; SphereDamageHandler stores that
        /// result in the passive handler.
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
                    // damageStat 10 a third step deals 160 before crits.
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
            // The motor fields are set only on the authority, so the Unity null checks keep other
            // copies from touching them; a velocity of 35 becomes 1.75.
            if (kineMotor) kineMotor.MustUnground = false;
            if (characterMotor) characterMotor.velocity *= 0.05f; //slow the user down after ability. some animations clip to look goofy

            // A damage check still waiting on dmgCheckDelay sees this and does nothing.
            exitedState = true;
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (!base.isAuthority) return;

            // Velocity and facing are overwritten each tick from the aim direction captured in
            // OnEnter, so aiming elsewhere mid-dash does not change the path.
            base.characterMotor.velocity = aimDir * dashSpeed;
            base.characterDirection.forward = aimDir;

            kineMotor.MustUnground = true;

            // Leaves on the first tick where fixedAge reaches 0.2 s, whatever attackDuration is.
            if (fixedAge < dashTime)
                return;
            else
                outer.SetNextStateToMain();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // PrioritySkill or higher is needed to interrupt a step.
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
