/*
 * Loads the plug-in the way Host does and checks in one pass what registration leaves behind: the
 * survivor definition, body and master prefabs, model hierarchy, base stats, spawn state, passive
 * and four skills, catalogued entity states, network action fields and the embedded sound bank. It
 * does not derive from GameTest, so no server is started and no Riven is spawned. Everything is
 * read from prefabs, catalogs and statics.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using EntityStates.RivenAAState;
using EntityStates.RivenEState;
using EntityStates.RivenQState;
using EntityStates.RivenRState;
using EntityStates.RivenStates;
using Example;
using MiniRpcLib.Action;
using R2API;
using RoR2;
using UnityEngine;
using Xunit;

namespace Riven.Tests
{
    public class PluginLoadTest
    {
        [Fact]
        public void LoadingThePluginRegistersRivenWithHerBodySkillsAndNetworkActions()
        {
            BaseUnityPlugin plugin = Host.LoadPlugin();
            Riven riven = Assert.IsType<Riven>(plugin);
            GameObject body = BodyCatalog.FindBodyPrefab("ExampleSurvivorBody");

            SurvivorDef survivor = Host.Survivor();
            Assert.Equal("RIVEN_DESCRIPTION", survivor.descriptionToken);
            // Only red, green and blue are compared, so alpha is free; the three values must match
            // exactly.
            Assert.Equal((0.86f, 0.07f, 0.23f), (survivor.primaryColor.r, survivor.primaryColor.g, survivor.primaryColor.b));
            Assert.Same(Riven.rivenPrefab, body);
            Assert.Same(body, survivor.bodyPrefab);
            Assert.Same(riven.characterDisplay, survivor.displayPrefab);
            Assert.Equal("Riven", Language.GetString("RIVEN_NAME"));
            Assert.Same(MasterCatalog.FindMasterPrefab("RivenMonsterMaster").GetComponent<CharacterMaster>().bodyPrefab, body);

            // Assert.Same means the bundle asset's own transform sits under ModelBase, not a copy
            // of it.
            Assert.Same(Assets.MainAssetBundle.LoadAsset<GameObject>("mdlExampleSurvivor").transform, body.transform.Find("ModelBase").Find("mdlExampleSurvivor"));
            CharacterBody stats = body.GetComponent<CharacterBody>();
            Assert.Equal((90f, 7f, 18f, 0.8f, 1f, 1), (stats.baseMaxHealth, stats.baseMoveSpeed, stats.baseDamage, stats.baseAttackSpeed, stats.baseCrit, stats.baseJumpCount));
            Assert.Equal("RIVEN_NAME", stats.baseNameToken);
            Assert.Equal(typeof(RivenSpawnState), body.GetComponent<EntityStateMachine>().initialStateType.stateType);
            Assert.NotNull(body.GetComponent<RivenPassiveHandler>());

            SkillLocator.PassiveSkill passive = body.GetComponent<SkillLocator>().passiveSkill;
            Assert.True(passive.enabled);
            Assert.Equal("RIVEN_PASSIVE_NAME", passive.skillNameToken);
            Assert.Same(Assets.icon1, passive.icon);
            // The query is lazy and is enumerated again by each assertion below; the expected
            // array follows the order of Host.Slots.
            var skills = Host.Slots.Select(slot => Host.Skill(body, slot).skillDef).Select(skill => (skill.activationState.stateType, skill.skillNameToken, skill.icon));
            Assert.Equal(new[]
            {
                (typeof(RivenAA), "RIVEN_PRIMARY_SLASH_NAME", Assets.icon1),
                (typeof(RivenQ), "RIVEN_PRIMARY_NAME", Assets.icon2),
                (typeof(RivenE), "RIVEN_SECONDARY_NAME", Assets.icon3),
                (typeof(RivenR), "RIVEN_UTILITY_NAME", Assets.icon4)
            }, skills);
            // Needed beside the Equal above, which would also pass if an Assets icon and the
            // skill's icon were both null.
            Assert.All(skills, skill => Assert.NotNull(skill.icon));
            Assert.Subset(EntityStateCatalog.stateTypes.ToHashSet(), new[] { typeof(RivenAA), typeof(RivenQ), typeof(RivenE), typeof(RivenR) }.ToHashSet());

            // GetFields returns public fields only, and GetValue(null) then requires each to be
            // static; the count of ten must change whenever an action is added or removed.
            FieldInfo[] actions = typeof(Riven).GetFields().Where(field => field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(IRpcAction<>)).ToArray();
            Assert.Equal(10, actions.Length);
            Assert.All(actions, action => Assert.NotNull(action.GetValue(null)));

            using (Stream bank = typeof(Riven).Assembly.GetManifestResourceStream("Riven.RivenSoundBank.bnk"))
            {
                byte[] bytes = new BinaryReader(bank).ReadBytes((int)bank.Length);
                Assert.NotEmpty(bytes);
                // The bank's bytes must appear unchanged among the banks SoundAPI has loaded.
                Assert.Contains(SoundAPI.SoundBanks.loaded, loaded => loaded.SequenceEqual(bytes));
            }
        }
    }
}
