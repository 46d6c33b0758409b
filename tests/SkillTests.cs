/*
 * Plays Riven's spawn state and her four skills against bodies spawned at set distances, checking
 * animations, health lost as a multiple of the damage stat, buffs, stock and cooldown. Every Press
 * steps the simulation, one second unless given, so each test reads as a timeline.
 */
using System.Linq;
using EntityStates;
using EntityStates.RivenAAState;
using EntityStates.RivenEState;
using EntityStates.RivenQState;
using EntityStates.RivenRState;
using EntityStates.RivenStates;
using Example;
using RoR2;
using UnityEngine;
using Xunit;

namespace Riven.Tests
{
    // Riven's jobs as the example plays them.
    public class SkillTests : GameTest
    {
        [Fact]
        public void SpawnStatePlaysIdleThenHandsOverToTheMainState()
        {
            EntityStateMachine machine = this.riven.GetComponent<EntityStateMachine>();
            Assert.IsType<RivenSpawnState>(machine.state);
            Assert.Equal("Idle", Host.Animation(this.riven));

            Simulation.Step(Time.fixedDeltaTime);

            Assert.IsType<GenericCharacterMain>(machine.state);
        }

        [Fact]
        public void PrimarySwingsAlternateAndHitOnlyEnemiesHarderAfterAnAbility()
        {
            GameObject enemy = this.SpawnEnemy(4f);
            // The ally at (1, 0, 3) stands about 3.2 units out, nearer than the enemy, and the end
            // checks show it takes no damage.
            GameObject ally = this.SpawnBody(new Vector3(1f, 0f, 3f), TeamIndex.Player);
            float health = Host.Health(enemy);

            Assert.True(this.Press("primary"));
            Assert.Equal("ExampleSurvivorAutoAttack", Host.Animation(this.riven));
            // Health drops are cumulative: 4 times damage per plain swing, so 8 after two, and the
            // primary after the special's first cast adds 6 more for 14.
            Assert.Equal(health - 4f * this.DamageStat, Host.Health(enemy));
            Assert.True(this.Press("primary"));
            Assert.Equal("ExampleSurvivorAutoAttack2", Host.Animation(this.riven));
            Assert.Equal(health - 8f * this.DamageStat, Host.Health(enemy));
            Assert.True(this.Press("special"));
            Assert.True(this.Press("primary"));
            Assert.Equal(health - 14f * this.DamageStat, Host.Health(enemy));

            // 90 is Riven's base maximum health, so neither she nor the ally lost any.
            Assert.Equal(90f, Host.Health(this.riven));
            Assert.Equal(90f, Host.Health(ally));
        }

        [Fact]
        public void PrimaryStillHitsWhenAttackSpeedMakesTheSwingShorterThanTheBaseHitDelay()
        {
            GameObject enemy = this.SpawnEnemy(4f);
            float health = Host.Health(enemy);
            // An attack speed of 5 shortens the swing, yet exactly one 4x hit must still land.
            this.riven.GetComponent<CharacterBody>().baseAttackSpeed = 5f;

            Assert.True(this.Press("primary"));
            Assert.Equal(health - 4f * this.DamageStat, Host.Health(enemy));
        }

        [Fact]
        public void SecondaryCastsDealRisingDamageAndTheThirdSpendsTheStock()
        {
            GameObject enemy = this.SpawnEnemy(15f);
            float health = Host.Health(enemy);

            // Multipliers rise per cast, 6, 8, then 16, so the enemy loses 30 times the damage
            // stat in total.
            foreach (float multiplier in new[] { 6f, 8f, 16f })
            {
                Assert.True(this.Press("secondary"));
                health -= multiplier * this.DamageStat;
                Assert.Equal(health, Host.Health(enemy));
            }

            // The fourth press, one second after the third, is refused, and the 9.5 s step then
            // lets the stock return before the fifth.
            Assert.False(this.Press("secondary", 9.5f));
            Assert.True(this.Press("secondary"));
        }

        [Fact]
        public void UtilityDashesAlongTheAimBuffsAndEmpowersTheNextPrimary()
        {
            Vector3 aim = new Vector3(1f, 0f, 1f).normalized;
            this.riven.GetComponent<InputBankTest>().aimDirection = aim;
            CharacterBody body = this.riven.GetComponent<CharacterBody>();

            // One fixed step starts the dash; the secondary pressed during the following second is
            // refused.
            Assert.True(this.Press("utility", Time.fixedDeltaTime));
            Assert.False(this.Press("secondary"));

            Vector3 position = this.riven.transform.position;
            // After about one second the dash ends 6.8 to 7.4 units from the origin along the aim,
            // and buff index 43 lasts that long but is gone one second later.
            Assert.InRange(position.magnitude, 6.8f, 7.4f);
            Assert.Equal(0f, Vector3.Distance(aim, position.normalized), 3);
            Assert.True(body.HasBuff((BuffIndex)43));
            Simulation.Step(1f);
            Assert.False(body.HasBuff((BuffIndex)43));

            GameObject enemy = this.SpawnBody(position + aim * 4f, TeamIndex.Monster);
            float health = Host.Health(enemy);
            Assert.True(this.Press("primary"));
            // The next primary on a monster 4 units ahead deals 6 times damage instead of the
            // plain 4.
            Assert.Equal(health - 6f * this.DamageStat, Host.Health(enemy));
        }

        [Fact]
        public void SpecialFirstCastBuffsAndTheSecondSlashesFarAndSpendsTheStock()
        {
            GameObject enemy = this.SpawnEnemy(20f);
            CharacterBody body = this.riven.GetComponent<CharacterBody>();
            float health = Host.Health(enemy);

            Assert.True(this.Press("primary"));
            Assert.Equal(health, Host.Health(enemy));

            Assert.True(this.Press("special", Time.fixedDeltaTime));
            // The first special cast grants buff index 10 for about 5 seconds, checked to one
            // decimal place, and deals no damage.
            Assert.Equal(5f, body.timedBuffs.Single(buff => buff.buffIndex == (BuffIndex)10).timer, 1);
            Simulation.Step(1f);
            Assert.Equal(health, Host.Health(enemy));

            Assert.True(this.Press("special"));
            // The second cast reaches the enemy 20 units away, which the primary could not, for 40
            // times damage and leaves no stock.
            Assert.Equal(health - 40f * this.DamageStat, Host.Health(enemy));
            Assert.Equal(0, Host.Skill(this.riven, "special").stock);
        }

        [Fact]
        public void CharacterSelectDisplayPlaysBufferEmpty()
        {
            GameObject display = this.Track(Host.ShowCharacterSelect());

            Assert.Equal("BufferEmpty", Host.Animation(display));
        }

        [Fact]
        public void DoppelgangerBodySpawnsWithRivensFourSkills()
        {
            GameObject doppelganger = this.SpawnEnemy(10f);
            GenericSkill[] skills = Host.Slots.Select(slot => Host.Skill(doppelganger, slot)).ToArray();

            Assert.All(skills, skill => Assert.Same(doppelganger, skill.gameObject));
            // The doppelganger's skills belong to its own object and carry the same four states in
            // slot order.
            Assert.Equal(new[] { typeof(RivenAA), typeof(RivenQ), typeof(RivenE), typeof(RivenR) }, skills.Select(skill => skill.skillDef.activationState.stateType));
        }
    }
}
