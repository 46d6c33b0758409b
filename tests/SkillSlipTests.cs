/*
 * Pins two skill side effects: each primary swing that lands on an enemy 4 units away posts the
 * hit event once on Riven, and the secondary sets the aim timer to the Merc combo duration divided
 * by attack speed.
 */
using EntityStates.Merc;
using RoR2;
using UnityEngine;
using Xunit;

namespace Riven.Tests
{
    public class SkillSlipTests : GameTest
    {
        [Fact]
        public void EverySwingThatHitsPlaysTheHitSoundOnceFromTheFirst()
        {
            this.SpawnEnemy(4f);

            this.Press("primary");
            Assert.Equal(1, this.SoundCount(1083202463));
            this.Press("primary");
            Assert.Equal(2, this.SoundCount(1083202463));
        }

        [Fact]
        public void BrokenWingsStartsAimModeForTheCastsDuration()
        {
            CharacterBody body = this.riven.GetComponent<CharacterBody>();

            this.Press("secondary", Time.fixedDeltaTime);

            Assert.Equal(GroundLight.baseComboAttackDuration / body.attackSpeed, body.aimTimer);
        }
    }
}
