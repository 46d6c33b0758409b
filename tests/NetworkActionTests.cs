/*
 * Calls four of the network actions straight through Invoke inside a GameTest session and reads
 * their effects back from the scene. It checks health and the global hit lists for damage, a
 * spawned particle effect's name, pose and lifetime, an animator bool, and a body's timed buffs.
 * Each test builds one message container, invokes it once or twice, then asserts right away or
 * after Simulation steps.
 */
using System.Linq;
using Example;
using RoR2;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Riven.Tests
{
    // The network actions as Riven.Awake registers them, each message carried by its own Serialize and Deserialize.
    public class NetworkActionTests : GameTest
    {
        [Fact]
        public void DamageRequestLowersTheEnemysHealthAndTellsTheGame()
        {
            GameObject enemy = this.SpawnEnemy(30f);
            float health = Host.Health(enemy);

            // The exact health - 25 check below means the 25 set in DamageInfo must come off the
            // enemy unchanged.
            Riven.NetRequestDoDamage.Invoke(new Riven.ServerDamageContainer(new DamageInfo { damage = 25f, attacker = this.riven }, enemy));

            Assert.Equal(health - 25f, Host.Health(enemy));
            Assert.Same(enemy, GlobalEventManager.instance.enemiesHit.Last());
            Assert.Same(enemy, GlobalEventManager.instance.allHit.Last());
        }

        [Fact]
        public void EffectRequestSpawnsTheEffectForEachUserThenStopsAndDestroysItOnTime()
        {
            // Snapshot taken before the request so Except leaves only the new effect; Single then
            // fails if none or several appear.
            ParticleSystem[] before = Object.FindObjectsOfType<ParticleSystem>();

            Riven.NetServerRequestSpawnFx.Invoke(new Riven.ClientFxContainer("PS_Q1", 0.5f, 1f, new Vector3(3f, 0f, 4f), Quaternion.Euler(0f, 90f, 0f)));

            ParticleSystem effect = Object.FindObjectsOfType<ParticleSystem>().Except(before).Single();
            Assert.Equal("PS_Q1(Clone)", effect.gameObject.name);
            Assert.Equal(0f, Vector3.Distance(new Vector3(3f, 0f, 4f), effect.transform.position), 3);
            // Euler(0, 90, 0) turns forward (0, 0, 1) into (1, 0, 0); both pose checks allow three
            // decimal places.
            Assert.Equal(0f, Vector3.Distance(new Vector3(1f, 0f, 0f), effect.transform.forward), 3);
            // The steps bracket the 0.5 and 1 passed above: the effect still plays at 0.4 s, is
            // stopped but alive at 0.6 s, and is destroyed by 1.1 s.
            Simulation.Step(0.4f);
            Assert.False(effect.isStopped);
            Simulation.Step(0.2f);
            Assert.True(effect.isStopped);
            Assert.True(effect.gameObject);
            Simulation.Step(0.5f);
            Assert.False(effect.gameObject);
        }

        [Fact]
        public void AnimatorRequestReachesEveryUserButTheSender()
        {
            Animator animator = this.riven.GetComponent<CharacterDirection>().modelAnimator;
            Riven.ClientAnimatorBoolContainer message = new Riven.ClientAnimatorBoolContainer { characterDirection = this.riven, animBool = true, animName = "isGrounded" };

            // With only the local user, who sends, the bool must stay false; once a second user
            // exists the same message sets it.
            Riven.NetServerRequestAnimBool.Invoke(message);
            Assert.False(animator.GetBool("isGrounded"));

            this.Track(Host.AddNetworkUser(false).gameObject);
            Riven.NetServerRequestAnimBool.Invoke(message);
            Assert.True(animator.GetBool("isGrounded"));
        }

        [Fact]
        public void BuffRequestGivesTheBodyTheTimedBuff()
        {
            CharacterBody body = this.riven.GetComponent<CharacterBody>();

            Riven.NetRequestGiveBuff.Invoke(new Riven.ServerBuffContainer((BuffIndex)43, 2f, body));

            Assert.Equal(2f, body.timedBuffs.Single(buff => buff.buffIndex == (BuffIndex)43).timer);
        }
    }
}
