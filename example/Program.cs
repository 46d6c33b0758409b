// The game's part, which cannot be had here: it loads the plug-in as the mod loader does, shows the
// survivor and her character-select display, spawns Riven for the local player and a doppelganger,
// and presses her skills, stepping simulated time after each press.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Host
    {
        public static readonly string[] Slots = { "primary", "secondary", "utility", "special" };
        private static BaseUnityPlugin plugin;

        // Loads the plug-in once, as the mod loader does, then builds the game's catalogs.
        public static BaseUnityPlugin LoadPlugin()
        {
            if (plugin is null)
            {
                // Chainloader.LoadPlugins is taken to return the plug-ins of Riven.dll, and [0]
                // takes the first. The catalogs are built only after this load, because Init reads
                // getAdditionalEntries at the time it is called. Prefabs the plug-in adds after
                // Init would not be found.
                plugin = Chainloader.LoadPlugins(Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "Riven.dll")))[0];
                BodyCatalog.Init();
                MasterCatalog.Init();
            }
            return plugin;
        }

        /// <summary>
        /// First throws if no survivor has this name, so everything below needs the plug-in to have
        /// registered it.
        /// </summary>
        public static SurvivorDef Survivor() => SurvivorCatalog.allSurvivorDefs.First(survivor => survivor.name == "RIVEN_NAME");

        // The character-select screen instantiates the survivor's display.
        public static GameObject ShowCharacterSelect() => Object.Instantiate(Survivor().displayPrefab);

        // A session on this machine: the server runs here, and the local player has a network user.
        public static NetworkUser StartServer()
        {
            // Any state's isAuthority reads NetworkServer.active. With it on, the doppelganger's
            // states also run their authority work on this machine.
            NetworkServer.active = true;
            return AddNetworkUser(true);
        }

        public static NetworkUser AddNetworkUser(bool local)
        {
            GameObject user = new GameObject("NetworkUser");
            user.AddComponent<NetworkIdentity>().hasAuthority = local;
            return user.AddComponent<NetworkUser>();
        }

        public static GameObject Spawn(GameObject bodyPrefab, Vector3 position, float yaw, TeamIndex team)
        {
            GameObject body = Object.Instantiate(bodyPrefab, position, Quaternion.Euler(0f, yaw, 0f));
            body.GetComponent<TeamComponent>().teamIndex = team;
            body.GetComponent<InputBankTest>().aimDirection = body.transform.forward;
            return body;
        }

        // Riven for the local player, at the origin, looking along z.
        public static GameObject SpawnRiven()
        {
            GameObject riven = Spawn(BodyCatalog.FindBodyPrefab("ExampleSurvivorBody"), Vector3.zero, 0f, TeamIndex.Player);
            // The body is only made to have authority after it is instantiated.
            riven.GetComponent<NetworkIdentity>().hasAuthority = true;
            return riven;
        }

        // The doppelganger faces Riven from the distance ahead of her.
        public static GameObject SpawnDoppelganger(float distance)
        {
            // The doppelganger uses the body its master prefab points to, not the body from
            // BodyCatalog.
            GameObject bodyPrefab = MasterCatalog.FindMasterPrefab("RivenMonsterMaster").GetComponent<CharacterMaster>().bodyPrefab;
            return Spawn(bodyPrefab, Vector3.forward * distance, 180f, TeamIndex.Monster);
        }

        public static GenericSkill Skill(GameObject body, string slot)
        {
            SkillLocator skills = body.GetComponent<SkillLocator>();
            // An unknown slot gives index -1 and an out-of-range throw. Main checks every press
            // against Slots before this is reached.
            return new[] { skills.primary, skills.secondary, skills.utility, skills.special }[Array.IndexOf(Slots, slot)];
        }

        public static string Animation(GameObject model)
        {
            Animator animator = model.GetComponentInChildren<Animator>();
            return animator.GetCurrentAnimatorStateInfo(animator.GetLayerIndex("FullBody, Override")).name;
        }

        public static float Health(GameObject body) => body.GetComponent<HealthComponent>().health;

        public static void Main(string[] args)
        {
            float distance = 0f;
            // InvariantCulture makes "1.5" parse the same under every locale. A missing or bad
            // distance, or any unknown press, exits with code 2 before anything loads.
            if (args.Length == 0 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out distance) || args.Skip(1).Any(press => !Slots.Contains(press)))
            {
                Console.Error.WriteLine("usage: Example <distance> [primary|secondary|utility|special]...");
                Environment.Exit(2);
            }
            LoadPlugin();
            SurvivorDef survivor = Survivor();
            Console.WriteLine(Language.GetString(survivor.name));
            Console.WriteLine(Language.GetString(survivor.descriptionToken));
            SkillLocator locator = survivor.bodyPrefab.GetComponent<SkillLocator>();
            Console.WriteLine("passive: " + Language.GetString(locator.passiveSkill.skillNameToken) + ": " + Language.GetString(locator.passiveSkill.skillDescriptionToken));
            foreach (string slot in Slots)
            {
                RoR2.Skills.SkillDef skill = Skill(survivor.bodyPrefab, slot).skillDef;
                Console.WriteLine(slot + ": " + Language.GetString(skill.skillNameToken) + ": " + Language.GetString(skill.skillDescriptionToken));
            }
            GameObject display = ShowCharacterSelect();
            Console.WriteLine("character select: " + Animation(display));
            Object.Destroy(display);

            StartServer();
            GameObject riven = SpawnRiven();
            GameObject enemy = SpawnDoppelganger(distance);
            // This first step happens before any press, so the bodies have run before the first
            // skill is tried.
            Simulation.Step(0.1f);
            foreach (string press in args.Skip(1))
            {
                // The count is taken first so that only the sounds posted during this press are
                // listed, and of those only the ones posted on Riven.
                int posted = AkSoundEngine.postedEvents.Count;
                bool taken = Skill(riven, press).ExecuteIfReady();
                // A state set by the skill takes over on the next tick, so the Weapon state is
                // read after one fixed step.
                Simulation.Step(Time.fixedDeltaTime);
                string state = EntityStateMachine.FindByCustomName(riven, "Weapon").state.GetType().Name;
                // This makes each press last 1 s of simulated time in all. For example, with a
                // fixed step of 0.02 s, 0.98 s more is run here.
                Simulation.Step(1f - Time.fixedDeltaTime);
                CharacterBody body = riven.GetComponent<CharacterBody>();
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "{0}: {1}, state {2}, animation {3}, sounds [{4}], enemy health {5:F1}, position {6}, buffs [{7}], stock {8}",
                    press, taken ? "taken" : "refused", state, Animation(riven),
                    string.Join(" ", AkSoundEngine.postedEvents.Skip(posted).Where(sound => sound.Value == riven).Select(sound => sound.Key)),
                    Health(enemy), riven.transform.position,
                    string.Join(" ", body.timedBuffs.Select(buff => string.Format(CultureInfo.InvariantCulture, "{0} ({1:F1} s)", (int)buff.buffIndex, buff.timer))),
                    string.Join("/", Slots.Select(slot => Skill(riven, slot).stock))));
            }
        }
    }
}
