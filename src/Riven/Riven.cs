/*
 * Builds and registers a playable melee survivor and a set of networked requests for it. At plugin
 * start, Awake loads assets, clones a stock body prefab and rebuilds its model, components and
 * stats. It then registers the entity states, the survivor with its skill slots, the networked
 * actions, an AI master that uses the new body, and an embedded sound bank. The nested MessageBase
 * containers carry damage, buff, effect and animator requests over MiniRpc, and each one writes
 * and reads its fields in one fixed order. Damage and buff requests run on the server. Effect and
 * animator requests reach the server, which relays them to clients. Static fields hold the prefab
 * and the registered actions, so they are shared by every instance.
 */
using BepInEx;
using EntityStates;
using KinematicCharacterController;
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.Networking;
using RoR2.Projectile;
using RoR2.Skills;
using RoR2.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace Riven
{
    using MiniRpcLib;
    using MiniRpcLib.Action;
    /// <summary>
    /// BepInEx loads both listed plugins before this one, so R2API and the MiniRpc library are
    /// ready by the time Awake registers prefabs and actions.
    /// </summary>
    [BepInDependency("com.bepis.r2api")]
    [BepInDependency("dev.wildbook.libminirpc")]
    // This attribute is required, and lists metadata for your plugin.
    [BepInPlugin(MODUID, "Riven", "0.3.3")]
    // This one is to specify what R2API submodules this plugin depends on.
    // Without this, if you use a R2API method and the user doesn't have the needed submodule, the plugin will fail to load.
    [R2APISubmoduleDependency(new string[]
    {
        "PrefabAPI",
        "LanguageAPI",
        "SoundAPI",
        "SurvivorAPI",
        "LoadoutAPI",
        "ItemAPI",
        "BuffAPI",
        "ResourcesAPI"
    })]
    //This is the main declaration of our plugin class. BepInEx searches for all classes inheriting from BaseUnityPlugin to initialize on startup.
    //BaseUnityPlugin itself inherits from MonoBehaviour, so you can use this as a reference for what you can declare and use in your plugin class: https://docs.unity3d.com/ScriptReference/MonoBehaviour.html
    public class Riven : BaseUnityPlugin
    {

        // The Plugin GUID should be a unique ID for this plugin, which is human readable (as it is used in places like the config).
        public const string MODUID = "com.TortaRo.Riven";

        // The ten actions are filled once by RegisterNetworking and are static, so states can
        // invoke them without a plugin reference. Names starting NetRequest or NetServerRequest
        // are registered with Target.Server, except NetRequestSpawnFx. NetRequestSpawnFx and the
        // NetClientRequest actions are registered with Target.Client.
        public static IRpcAction<ServerDamageContainer> NetRequestDoDamage;
        public static IRpcAction<ServerBuffContainer> NetRequestGiveBuff;
        public static IRpcAction<ClientFxContainer> NetRequestSpawnFx;
        public static IRpcAction<ClientFxContainer> NetServerRequestSpawnFx;
        public static IRpcAction<ClientAnimatorBoolContainer> NetServerRequestAnimBool;
        public static IRpcAction<ClientAnimatorBoolContainer> NetClientRequestAnimBool;
        public static IRpcAction<ClientAnimatorFloatContainer> NetServerRequestAnimFloat;
        public static IRpcAction<ClientAnimatorFloatContainer> NetClientRequestAnimFloat;
        public static IRpcAction<ClientAnimatorTriggerContainer> NetServerRequestAnimTrigger;
        public static IRpcAction<ClientAnimatorTriggerContainer> NetClientRequestAnimTrigger;
        // This is the cloned and rebuilt body prefab made by CreatePrefab. RegisterRiven,
        // SkillSetup and CreateDoppelganger all read it, so CreatePrefab must run before them.
        public static GameObject rivenPrefab;
        // This display copy of the model base is made in RegisterRiven and handed to the
        // SurvivorDef as its display prefab.
        public GameObject characterDisplay;

        // This AI master clone has its bodyPrefab pointed at rivenPrefab, so anything spawning
        // this master gets this survivor's body.
        public GameObject doppelganger;

        // Carries a finished DamageInfo and its target to the server, where DealDamage applies it
        // through the target's HealthComponent.
        public class ServerDamageContainer : MessageBase
        {
            public DamageInfo damage;
            public GameObject enemyGO;
            /// <summary>
            /// Overwritten on every DealDamage call, so it holds only the component found for the
            /// most recent hit.
            /// </summary>
            private HealthComponent _healthComponent;
            public ServerDamageContainer(DamageInfo damage, GameObject enemyGO)
            {
                this.damage = damage;
                this.enemyGO = enemyGO;
            }
            public void DealDamage()
            {
                // The search also looks at children, so enemyGO may be a root object whose
                // HealthComponent sits lower in the hierarchy. If none is found, the next line
                // throws and RPCHandleServerDamage swallows the exception.
                _healthComponent = enemyGO.GetComponentInChildren<HealthComponent>();
                _healthComponent.TakeDamage(damage);
                // The on-hit events receive the health component's own GameObject rather than
                // enemyGO, because the two can differ when the component lives on a child.
                GlobalEventManager.instance.OnHitEnemy(damage, _healthComponent.gameObject);
                GlobalEventManager.instance.OnHitAll(damage, _healthComponent.gameObject);
            }
            /// <summary>
            /// This must read fields in exactly the order Serialize writes them: attacker, crit,
            /// damage, colour index, type, force, proc coefficient, position, then target. Any
            /// mismatch shifts every later field. DamageInfo fields not in this list, such as
            /// inflictor, arrive at the defaults of a new DamageInfo.
            /// </summary>
            public override void Deserialize(NetworkReader reader)
            {
                damage = new DamageInfo();
                damage.attacker = reader.ReadGameObject();
                damage.crit = reader.ReadBoolean();
                damage.damage = reader.ReadSingle();
                damage.damageColorIndex = reader.ReadDamageColorIndex();
                damage.damageType = reader.ReadDamageType();
                damage.force = reader.ReadVector3();
                damage.procCoefficient = reader.ReadSingle();
                damage.position = reader.ReadVector3();
                enemyGO = reader.ReadGameObject();
            }
            /// <summary>
            /// Writing a GameObject sends its network identity, not its contents. The receiving
            /// side resolves it back to its own copy of that object through ReadGameObject.
            /// </summary>
            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(damage.attacker);
                writer.Write(damage.crit);
                writer.Write(damage.damage);
                writer.Write(damage.damageColorIndex);
                writer.Write(damage.damageType);
                writer.Write(damage.force);
                writer.Write(damage.procCoefficient);
                writer.Write(damage.position);
                writer.Write(enemyGO);
            }
        }
        // Asks the server to add a timed buff to a body, for example five seconds of some
        // BuffIndex on the caster.
        public class ServerBuffContainer : MessageBase
        {
            public BuffIndex buff;
            public float buffDuration;
            public CharacterBody body;
            public ServerBuffContainer(BuffIndex buff, float buffDuration, CharacterBody body)
            {
                this.buff = buff;
                this.buffDuration = buffDuration;
                this.body = body;
            }
            public void Execute()
            {
                body.AddTimedBuff(buff, buffDuration);
            }
            public override void Deserialize(NetworkReader reader)
            {
                // The buff travels as its enum member name, not its number. For instance, a value
                // whose ToString is "X" is written as the string "X" and parsed back to the same
                // member, so both ends only need to agree on the names.
                buff =  (BuffIndex)Enum.Parse(typeof(BuffIndex), reader.ReadString());
                buffDuration = reader.ReadSingle();
                // The body is sent as its GameObject and looked up again on arrival. If the object
                // does not resolve, this line throws before buffDuration is used.
                body = reader.ReadGameObject().GetComponent<CharacterBody>();
            }
            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(buff.ToString());
                writer.Write(buffDuration);
                writer.Write(body.gameObject);
            }
        }
        // Describes one visual effect: an asset name in Assets.MainAssetBundle, how long its
        // particles keep emitting, when the spawned object is destroyed, and where it is placed.
        // Both lifetimes are in seconds, because RPCPlayFx passes them to WaitForSeconds and
        // Destroy.
        public class ClientFxContainer : MessageBase
        {
            /// <summary>
            /// This is looked up by name with LoadAsset on each client, so it must match an asset
            /// name inside the bundle exactly.
            /// </summary>
            public string prefabName;
            public float emissionLife;
            public float destroyLife;
            public Vector3 position;
            public Quaternion rotation;
            public ClientFxContainer(string prefabName, float emissionLife, float destroyLife, Vector3 pos, Quaternion rot)
            {
                this.prefabName = prefabName;
                this.emissionLife = emissionLife;
                this.destroyLife = destroyLife;
                position = pos;
                rotation = rot;
            }
            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(prefabName);
                writer.Write(emissionLife);
                writer.Write(destroyLife);
                writer.Write(position);
                writer.Write(rotation);
            }
            public override void Deserialize(NetworkReader reader)
            {
                prefabName = reader.ReadString();
                emissionLife = reader.ReadSingle();
                destroyLife = reader.ReadSingle();
                position = reader.ReadVector3();
                rotation = reader.ReadQuaternion();
            }
        }
        public class ServerMagnetContainer : MessageBase
        {
            public float killTime;
            public float orbDuration;
            public Vector3 spawnPoint;
            public float maxDistanceFromOrb;
            public ServerMagnetContainer(float killTime, float orbDuration, Vector3 spawnPos, float maxDistFromOrb)
            {
                this.killTime = killTime;
                this.orbDuration = orbDuration;
                this.spawnPoint = spawnPos;
                this.maxDistanceFromOrb = maxDistFromOrb;
            }
            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(killTime);
                writer.Write(orbDuration);
                writer.Write(spawnPoint);
                writer.Write(maxDistanceFromOrb);
            }
            public override void Deserialize(NetworkReader reader)
            {
                killTime = reader.ReadSingle();
                orbDuration = reader.ReadSingle();
                spawnPoint = reader.ReadVector3();
                maxDistanceFromOrb = reader.ReadSingle();
            }
        }

        // Sets one animator bool on the model that belongs to a character's CharacterDirection.
        // The server relays it to clients, and each client applies it locally in Execute.
        public class ClientAnimatorBoolContainer : MessageBase
        {
            /// <summary>
            /// This must be an object carrying a CharacterDirection whose modelAnimator is set.
            /// CreatePrefab sets that animator for this body.
            /// </summary>
            public GameObject characterDirection;
            public bool animBool;
            public string animName;
            
            /// <summary>
            /// This has no null checks. A missing component or animator throws, and the client
            /// handler swallows the exception.
            /// </summary>
            public void Execute()
            {
                characterDirection.GetComponent<CharacterDirection>().modelAnimator.SetBool(animName, animBool);
            }
            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(characterDirection);
                writer.Write(animBool);
                writer.Write(animName);
            }
            public override void Deserialize(NetworkReader reader)
            {
                characterDirection = reader.ReadGameObject();
                animBool = reader.ReadBoolean();
                animName = reader.ReadString();
            }
        }
        // Works like the bool container but calls SetFloat, so an animator float parameter such as
        // a blend value stays in step across machines.
        public class ClientAnimatorFloatContainer : MessageBase
        {
            public GameObject characterDirection;
            public float animFloat;
            public string animName;
            public void Execute()
            {
                characterDirection.GetComponent<CharacterDirection>().modelAnimator.SetFloat(animName, animFloat);
            }
            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(characterDirection);
                writer.Write(animFloat);
                writer.Write(animName);
            }
            public override void Deserialize(NetworkReader reader)
            {
                characterDirection = reader.ReadGameObject();
                animFloat = reader.ReadSingle();
                animName = reader.ReadString();
            }
        }
        // A trigger has no value, so only the target and the parameter name are serialized.
        public class ClientAnimatorTriggerContainer : MessageBase
        {
            public GameObject characterDirection;
            public string animName;
            public void Execute()
            {
                characterDirection.GetComponent<CharacterDirection>().modelAnimator.SetTrigger(animName);
            }
            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(characterDirection);
                writer.Write(animName);
            }
            public override void Deserialize(NetworkReader reader)
            {
                characterDirection = reader.ReadGameObject();
                animName = reader.ReadString();
            }
        }

        // Runs on the server when a client invokes NetRequestDoDamage. Any exception, such as a
        // target with no HealthComponent, is caught so the RPC handler returns normally with no
        // damage dealt.
        [Server]
        private void RPCHandleServerDamage(NetworkUser sender, ServerDamageContainer container)
        {
            try
            {
                container.DealDamage();
            }
            catch (Exception)
            {
            }
        }
        // Runs on the server when a client invokes NetRequestGiveBuff. Failures while applying the
        // buff are caught in the same way as for damage.
        [Server]
        private void RPCHandleServerBuff(NetworkUser sender, ServerBuffContainer container)
        {
            try
            {
                container.Execute();
            }
            catch (Exception)
            {
            }
        }
        // This is the relay half of the effect path. A client invokes NetServerRequestSpawnFx,
        // this runs on the server, and it re-sends the same container to every connected
        // NetworkUser, the sender included, through the client-targeted NetRequestSpawnFx.
        [Server]
        private void RPCHandleServerToClientFx(NetworkUser sender, ClientFxContainer container)
        {
            foreach (NetworkUser networkUser in NetworkUser.readOnlyInstancesList)
            {
                // The try sits inside the loop, so a failed send to one user does not stop
                // delivery to the rest.
                try
                {
                    NetRequestSpawnFx.Invoke(container, networkUser);
                }
                catch (Exception)
                {
                }
            }
        }
        // Runs on each client that receives NetRequestSpawnFx. It loads the named prefab from the
        // asset bundle and starts RPCPlayFx as a coroutine on this plugin object.
        [Client]
        private void RPCHandleClientFx(NetworkUser sender, ClientFxContainer container)
        {
            try
            {
                StartCoroutine(RPCPlayFx(Assets.MainAssetBundle.LoadAsset<GameObject>(container.prefabName),
                       container.position, container.rotation, 
                       container.emissionLife, container.destroyLife));
            }
            catch (Exception)
            {
            }
        }

        // Spawns the effect, schedules its destruction, and stops emission after a delay. For
        // emissionLife 0.5 and destroyLife 2, new particles stop at 0.5 s and the remaining ones
        // can finish until the object is removed at 2 s.
        private IEnumerator RPCPlayFx(GameObject particle, Vector3 pos, Quaternion rot, 
            float emissionLife, float destroyLife)
        {
            var go = Instantiate(particle, pos, rot);
            // The particle systems are collected right away, so the list still exists after the
            // wait even if the object is gone.
            var particles = go.GetComponentsInChildren<ParticleSystem>();

            // Destroy is scheduled before the wait, so the destroy timer and the emission timer
            // both start at spawn time rather than one after the other.
            Destroy(go, destroyLife);
            yield return new WaitForSeconds(emissionLife);
            foreach (ParticleSystem ps in particles)
            {
                // If destroyLife is shorter than emissionLife, for example 1 s against 3 s, the
                // object is already destroyed when the wait ends. A destroyed ParticleSystem
                // compares equal to null, so Stop is skipped.
                if (ps != null)
                    ps.Stop();
            }
        }
        // Relays an animator bool from the sending client to every other user. The sender already
        // applied the change locally, so it is left out by matching netId. When sender is null,
        // every user receives it.
        [Server]
        private void RPCHandleServerAnimBool(NetworkUser sender, ClientAnimatorBoolContainer container)
        {
            try
            {
                foreach (NetworkUser networkUser in NetworkUser.readOnlyInstancesList)
                {
                    if (sender == null || sender.netId != networkUser.netId)
                        NetClientRequestAnimBool.Invoke(container, networkUser);
                }
            }
            catch (Exception)
            {
            }
        }
        [Client]
        private void RPCHandleClientAnimBool(NetworkUser sender, ClientAnimatorBoolContainer container)
        {
            try
            {
                container.Execute();
            }
            catch (Exception)
            {
            }
        }
        // This relay works the same way as the bool relay: every user except the sender, or all
        // users when sender is null.
        [Server]
        private void RPCHandleServerAnimFloat(NetworkUser sender, ClientAnimatorFloatContainer container)
        {
            try
            {
                foreach (NetworkUser networkUser in NetworkUser.readOnlyInstancesList)
                {
                    if (sender == null || sender.netId != networkUser.netId)
                        NetClientRequestAnimFloat.Invoke(container, networkUser);
                }
            }
            catch (Exception)
            {
            }
        }
        [Client]
        private void RPCHandleClientAnimFloat(NetworkUser sender, ClientAnimatorFloatContainer container)
        {
            try
            {
                container.Execute();
            }
            catch (Exception)
            {
            }
        }
        // This relay works the same way as the other two, for trigger parameters.
        [Server]
        private void RPCHandleServerAnimTrigger(NetworkUser sender, ClientAnimatorTriggerContainer container)
        {
            try
            {
                foreach (NetworkUser networkUser in NetworkUser.readOnlyInstancesList)
                {
                    if (sender == null || sender.netId != networkUser.netId)
                        NetClientRequestAnimTrigger.Invoke(container, networkUser);
                }
            }
            catch (Exception)
            {
            }
        }
        [Client]
        private void RPCHandleClientAnimTrigger(NetworkUser sender, ClientAnimatorTriggerContainer container)
        {
            try
            {
                container.Execute();
            }
            catch (Exception)
            {
            }
        }

        // The Awake() method is run at the very start when the game is initialized.
        private void Awake()
        {
            // Assets must be loaded first, because CreatePrefab reads the model, portrait and
            // icons from them. CreatePrefab must come before RegisterRiven and CreateDoppelganger,
            // which both use rivenPrefab.
            Assets.PopulateAssets();
            CreatePrefab();
            RegisterStates();
            RegisterRiven();
            RegisterNetworking();
            CreateDoppelganger();
            ReadConfig();

            // The bank is read from a resource embedded in this assembly. The name must be the
            // resource's full namespace-qualified name, or the stream is null and reading Length
            // throws.
            using (var bankStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Riven.RivenSoundBank.bnk"))
            {
                // The whole bank is copied into one byte array sized from the stream length, and
                // SoundAPI is given the raw bytes.
                var bytes = new byte[bankStream.Length];
                bankStream.Read(bytes, 0, bytes.Length);
                SoundAPI.SoundBanks.Add(bytes);
            }
        }
        // Creates a MiniRpc instance keyed by this plugin's GUID and binds each static action to
        // its handler on this plugin object. Each field is filled only while it is still null, so
        // a second call keeps the first registrations.
        private void RegisterNetworking()
        {
            var netInstance = MiniRpc.CreateInstance(MODUID);

            if (NetRequestDoDamage == null)
                NetRequestDoDamage = netInstance.RegisterAction(Target.Server, (NetworkUser sender, ServerDamageContainer container) => RPCHandleServerDamage(sender, container));
            if (NetRequestGiveBuff == null)
                NetRequestGiveBuff = netInstance.RegisterAction(Target.Server, (NetworkUser sender, ServerBuffContainer container) => RPCHandleServerBuff(sender, container));
            if (NetRequestSpawnFx == null)
                NetRequestSpawnFx = netInstance.RegisterAction(Target.Client, (NetworkUser sender, ClientFxContainer container) => RPCHandleClientFx(sender, container));
            if (NetServerRequestSpawnFx == null)
                NetServerRequestSpawnFx = netInstance.RegisterAction(Target.Server, (NetworkUser sender, ClientFxContainer container) => RPCHandleServerToClientFx(sender, container));
            if (NetServerRequestAnimBool == null)
                NetServerRequestAnimBool = netInstance.RegisterAction(Target.Server, (NetworkUser sender, ClientAnimatorBoolContainer container) => RPCHandleServerAnimBool(sender, container));
            if (NetClientRequestAnimBool == null)
                NetClientRequestAnimBool = netInstance.RegisterAction(Target.Client, (NetworkUser sender, ClientAnimatorBoolContainer container) => RPCHandleClientAnimBool(sender, container));
            if (NetServerRequestAnimFloat == null)
                NetServerRequestAnimFloat = netInstance.RegisterAction(Target.Server, (NetworkUser sender, ClientAnimatorFloatContainer container) => RPCHandleServerAnimFloat(sender, container));
            if (NetClientRequestAnimFloat == null)
                NetClientRequestAnimFloat = netInstance.RegisterAction(Target.Client, (NetworkUser sender, ClientAnimatorFloatContainer container) => RPCHandleClientAnimFloat(sender, container));
            if (NetServerRequestAnimTrigger == null)
                NetServerRequestAnimTrigger = netInstance.RegisterAction(Target.Server, (NetworkUser sender, ClientAnimatorTriggerContainer container) => RPCHandleServerAnimTrigger(sender, container));
            if (NetClientRequestAnimTrigger == null)
                NetClientRequestAnimTrigger = netInstance.RegisterAction(Target.Client, (NetworkUser sender, ClientAnimatorTriggerContainer container) => RPCHandleClientAnimTrigger(sender, container));
        }

        // Removes three named children from the cloned body and returns the bundle's survivor
        // model. CreatePrefab then builds new children with the same names in their place.
        private static GameObject CreateModel(GameObject main)
        {
            Destroy(main.transform.Find("ModelBase").gameObject);
            Destroy(main.transform.Find("CameraPivot").gameObject);
            Destroy(main.transform.Find("AimOrigin").gameObject);
            GameObject model = Assets.MainAssetBundle.LoadAsset<GameObject>("mdlExampleSurvivor");
            return model;
        }

        // An RGB colour of about (220, 18, 59) out of 255. It is used as the survivor's primary
        // colour in the SurvivorDef.
        private static readonly Color rivenColor = new Color(0.86f, 0.07f, 0.23f);
        internal static void CreatePrefab()
        {
            // The trailing true tells PrefabAPI to register the clone for networking, so the body
            // can be spawned over the network.
            rivenPrefab = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody"), "ExampleSurvivorBody", true);
            // Local player authority lets the owning client drive this body's networked state.
            rivenPrefab.GetComponent<NetworkIdentity>().localPlayerAuthority = true;

            GameObject model = CreateModel(rivenPrefab);

            GameObject modelBase = new GameObject("ModelBase");
            modelBase.transform.parent = rivenPrefab.transform;
            // Everything visual hangs off this node. It sits 0.81 below the body origin, so the
            // camera pivot at 1.6 ends up 0.79 above the origin, and the aim origin at 1.4 ends up
            // 0.59 above it.
            modelBase.transform.localPosition = new Vector3(0f, -0.81f, 0f);
            modelBase.transform.localRotation = Quaternion.identity;
            modelBase.transform.localScale = new Vector3(1f, 1f, 1f);

            GameObject cameraPivot = new GameObject("CameraPivot");
            cameraPivot.transform.parent = modelBase.transform;
            cameraPivot.transform.localPosition = new Vector3(0, 1.6f, 0);
            cameraPivot.transform.localRotation = Quaternion.identity;
            cameraPivot.transform.localScale = Vector3.one;

            GameObject AimOrigin = new GameObject("AimOrigin");
            AimOrigin.transform.parent = modelBase.transform;
            AimOrigin.transform.localPosition = new Vector3(0, 1.4f, 0);
            AimOrigin.transform.localRotation = Quaternion.identity;
            AimOrigin.transform.localScale = Vector3.one;

            Transform modelTransform = model.transform;
            modelTransform.parent = modelBase.transform;
            modelTransform.localPosition = Vector3.zero;
            // The bundle model is scaled uniformly by 0.016 to fit the body.
            modelTransform.localScale = new Vector3(0.016f, 0.016f, 0.016f);
            modelTransform.localRotation = Quaternion.identity;

            CharacterDirection CharDir = rivenPrefab.GetComponent<CharacterDirection>();
            CharDir.moveVector = Vector3.zero;
            CharDir.targetTransform = modelBase.transform;
            CharDir.overrideAnimatorForwardTransform = null;
            CharDir.rootMotionAccumulator = null;
            // The animator stored here is the same one the animator containers reach through
            // CharacterDirection.modelAnimator, so remote animation calls land on this model.
            CharDir.modelAnimator = model.GetComponentInChildren<Animator>();
            CharDir.driveFromRootRotation = false;
            CharDir.turnSpeed = 720;

            CharacterBody CharBod = rivenPrefab.GetComponent<CharacterBody>();
            // Left at -1 here. The prefab is added to the body catalog through the
            // getAdditionalEntries hook in RegisterRiven.
            CharBod.bodyIndex = -1;
            // These tokens get their text in RegisterRiven through LanguageAPI.Add, so the two
            // places must keep the same strings.
            CharBod.baseNameToken = "RIVEN_NAME";
            CharBod.subtitleNameToken = "RIVEN_SUBTITLE";
            CharBod.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            CharBod.rootMotionInMainState = false;
            CharBod.mainRootSpeed = 0f;

            // Health grows per level on top of the base value. If level-based stats add once for
            // each level past the first, level 5 gives 90 + 4 × 21 = 174 maximum health.
            CharBod.baseMaxHealth = 90f;
            CharBod.levelMaxHealth = 21f;
            CharBod.baseRegen = 2.0f;
            CharBod.levelRegen = 1f;
            CharBod.baseMaxShield = 0f;
            CharBod.levelMaxShield = 0f;
            CharBod.baseMoveSpeed = 7;
            CharBod.levelMoveSpeed = 0f;
            CharBod.baseAcceleration = 80f;
            CharBod.baseJumpPower = 18f;
            CharBod.levelJumpPower = 0f;
            CharBod.baseJumpCount = 2;
            CharBod.baseDamage = 18f;
            CharBod.levelDamage = 2f;
            CharBod.baseAttackSpeed = 0.8f;
            CharBod.levelAttackSpeed = 0.02f;
            CharBod.baseCrit = 1f;
            CharBod.levelCrit = 0f;
            CharBod.baseArmor = 5f;
            CharBod.levelArmor = 2;
            // This later assignment replaces the earlier value of 2, so the prefab ends with a
            // base jump count of 1.
            CharBod.baseJumpCount = 1;

            CharBod.sprintingSpeedMultiplier = 1.45f;
            CharBod.wasLucky = false;
            CharBod.hideCrosshair = false;
            CharBod.aimOriginTransform = AimOrigin.transform;
            CharBod.hullClassification = HullClassification.Human;
            // The initial state type is borrowed from the stock MercBody prefab instead of being
            // named directly.
            CharBod.preferredInitialStateType = Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponent<CharacterBody>().preferredInitialStateType;
            CharBod.portraitIcon = Assets.charPortrait;
            CharBod.isChampion = false;
            CharBod.currentVehicle = null;
            CharBod.skinIndex = 0u;

            CharacterMotor CharMot = rivenPrefab.GetComponent<CharacterMotor>();
            CharMot.walkSpeedPenaltyCoefficient = 1f;
            CharMot.characterDirection = CharDir;
            CharMot.muteWalkMotion = false;
            CharMot.mass = 100;
            CharMot.airControl = 0.25f;
            CharMot.disableAirControlUntilCollision = false;
            CharMot.generateParametersOnAwake = true;

            InputBankTest InputBnk = rivenPrefab.GetComponent<InputBankTest>();
            InputBnk.moveVector = Vector3.zero;

            CameraTargetParams CamTP = rivenPrefab.GetComponent<CameraTargetParams>();
            // Camera settings are copied from the stock CommandoBody prefab.
            CamTP.cameraParams = Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponent<CameraTargetParams>().cameraParams;
            CamTP.cameraPivotTransform = null;
            CamTP.aimMode = CameraTargetParams.AimType.Standard;
            CamTP.recoil = Vector2.zero;
            CamTP.idealLocalCameraPos = Vector3.zero;
            CamTP.dontRaycastToPivot = false;

            ModelLocator modLoc = rivenPrefab.GetComponent<ModelLocator>();
            modLoc.modelTransform = modelTransform;
            modLoc.modelBaseTransform = modelBase.transform;
            modLoc.dontReleaseModelOnDeath = false;
            modLoc.autoUpdateModelTransform = true;
            modLoc.dontDetatchFromParent = false;
            modLoc.noCorpse = false;
            modLoc.normalizeToFloor = false;
            modLoc.preserveModel = false;


            ChildLocator childLoc = model.GetComponent<ChildLocator>();

            CharacterModel charMdl = model.AddComponent<CharacterModel>();
            charMdl.body = CharBod;
            charMdl.baseRendererInfos = new CharacterModel.RendererInfo[]
            {
                new CharacterModel.RendererInfo
                {
                    // Only the first SkinnedMeshRenderer found in the model is listed. It is used
                    // both for the renderer and for its default material.
                    defaultMaterial = model.GetComponentInChildren<SkinnedMeshRenderer>().material,
                    renderer = model.GetComponentInChildren<SkinnedMeshRenderer>(),
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false
                }
            };
            charMdl.autoPopulateLightInfos = true;
            charMdl.invisibilityCount = 0;
            charMdl.temporaryOverlays = new List<TemporaryOverlay>();

            TeamComponent teamComp = rivenPrefab.GetComponent<TeamComponent>();
            teamComp.hideAllyCardDisplay = false;
            teamComp.teamIndex = TeamIndex.None;

            HealthComponent healthComp = rivenPrefab.GetComponent<HealthComponent>();
            // This starts equal to baseMaxHealth, 90.
            healthComp.health = 90f;
            healthComp.shield = 0f;
            healthComp.barrier = 0f;
            healthComp.magnetiCharge = 0f;
            healthComp.body = null;
            healthComp.dontShowHealthbar = false;
            healthComp.globalDeathEventChanceCoefficient = 1f;

            Interactor interactor = rivenPrefab.GetComponent<Interactor>();
            interactor.maxInteractionDistance = 3f;

            InteractionDriver interDriver = rivenPrefab.GetComponent<InteractionDriver>();
            interDriver.highlightInteractor = true;

            CharacterDeathBehavior charDeathBehav = rivenPrefab.GetComponent<CharacterDeathBehavior>();
            // GetComponent returns the first EntityStateMachine on the prefab. That machine
            // handles the death state.
            charDeathBehav.deathStateMachine = rivenPrefab.GetComponent<EntityStateMachine>();
            charDeathBehav.deathState = new SerializableEntityStateType(typeof(EntityStates.GenericCharacterDeath));

            SfxLocator sfxLocator = rivenPrefab.GetComponent<SfxLocator>();
            sfxLocator.deathSound = "Play_ui_player_death";
            sfxLocator.barkSound = "";
            sfxLocator.openSound = "";
            sfxLocator.landingSound = "Play_char_land";
            sfxLocator.fallDamageSound = "Play_char_land_fall_damage";
            sfxLocator.aliveLoopStart = "";
            sfxLocator.aliveLoopStop = "";

            Rigidbody rb = rivenPrefab.GetComponent<Rigidbody>();
            rb.mass = 100f;
            rb.drag = 0f;
            rb.angularDrag = 0f;
            rb.useGravity = false;
            // The body is kinematic with gravity off, so the KinematicCharacterMotor set up below
            // moves it instead of the physics engine.
            rb.isKinematic = true;
            rb.interpolation = RigidbodyInterpolation.None;
            rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
            rb.constraints = RigidbodyConstraints.None;

            CapsuleCollider cc = rivenPrefab.GetComponent<CapsuleCollider>();
            cc.isTrigger = false;
            cc.material = null;
            cc.center = new Vector3(0f, 0f, 0f);
            cc.radius = 0.5f;
            cc.height = 1.82f;
            cc.direction = 1;

            KinematicCharacterMotor kcm = rivenPrefab.GetComponent<KinematicCharacterMotor>();
            // The motor is tied to this body's CharacterMotor, capsule and rigidbody, so all three
            // must be the components configured above.
            kcm.CharacterController = CharMot;
            kcm.Capsule = cc;
            kcm.Rigidbody = rb;
            cc.radius = 0.5f;
            cc.height = 1.82f;
            cc.center = new Vector3(0f, 0f, 0f);
            cc.material = null;

            kcm.DetectDiscreteCollisions = false;
            kcm.GroundDetectionExtraDistance = 0f;
            kcm.MaxStepHeight = 0.2f;
            kcm.MinRequiredStepDepth = 0.1f;
            kcm.MaxStableSlopeAngle = 55f;
            kcm.MaxStableDistanceFromLedge = 0.5f;
            kcm.PreventSnappingOnLedges = false;
            kcm.MaxStableDenivelationAngle = 55f;
            kcm.RigidbodyInteractionType = RigidbodyInteractionType.None;
            kcm.PreserveAttachedRigidbodyMomentum = true;
            kcm.HasPlanarConstraint = false;
            kcm.PlanarConstraintAxis = Vector3.up;
            kcm.StepHandling = StepHandlingMethod.None;
            kcm.LedgeHandling = true;
            kcm.InteractiveRigidbodyHandling = true;
            kcm.SafeMovement = false;

            HurtBoxGroup hurtGroup = model.AddComponent<HurtBoxGroup>();
            // The hurtbox goes on whatever object holds the first CapsuleCollider inside the
            // model, and it moves to the entityPrecise layer. The model therefore needs at least
            // one CapsuleCollider, or this line throws.
            HurtBox mainHurtbox = model.GetComponentInChildren<CapsuleCollider>().gameObject.AddComponent<HurtBox>();
            mainHurtbox.gameObject.layer = LayerIndex.entityPrecise.intVal;
            mainHurtbox.healthComponent = healthComp;
            mainHurtbox.isBullseye = true;
            mainHurtbox.damageModifier = HurtBox.DamageModifier.Normal;
            mainHurtbox.hurtBoxGroup = hurtGroup;
            mainHurtbox.indexInGroup = 0;

            // The group holds this one box. That matches indexInGroup 0, and bullseyeCount 1
            // matches the single box flagged isBullseye.
            hurtGroup.hurtBoxes = new HurtBox[]
            {
                mainHurtbox
            };
            hurtGroup.mainHurtBox = mainHurtbox;
            hurtGroup.bullseyeCount = 1;

            FootstepHandler footstepHandler = model.AddComponent<FootstepHandler>();
            footstepHandler.baseFootstepString = "Play_player_footstep";
            footstepHandler.sprintFootstepOverrideString = "";
            footstepHandler.enableFootstepDust = true;
            footstepHandler.footstepDustPrefab = Resources.Load<GameObject>("Prefabs/GenericFootstepDust");

            RagdollController ragdollController = model.AddComponent<RagdollController>();
            ragdollController.bones = null;
            ragdollController.componentsToDisableOnRagdoll = null;

            AimAnimator aimAnimator = model.AddComponent<AimAnimator>();
            aimAnimator.inputBank = InputBnk;
            aimAnimator.directionComponent = CharDir;
            aimAnimator.pitchRangeMax = 55f;
            aimAnimator.pitchRangeMin = -50f;
            aimAnimator.yawRangeMin = -44f;
            aimAnimator.yawRangeMax = 44f;
            aimAnimator.pitchGiveupRange = 30f;
            aimAnimator.yawGiveupRange = 10f;
            aimAnimator.giveupDuration = 8f;

            // The first state machine on the prefab starts in RivenSpawnState instead of the state
            // it had from the clone.
            rivenPrefab.GetComponent<EntityStateMachine>().initialStateType = new SerializableEntityStateType(typeof(EntityStates.RivenStates.RivenSpawnState));

            model.AddComponent<RivenPassiveHandler>();
            rivenPrefab.AddComponent<RivenPassiveHandler>();

        }
        private void RegisterRiven()
        {
            // The display prefab is cloned from the body's model base, so the menu shows the same
            // model, scale and offset as the playable body.
            characterDisplay = PrefabAPI.InstantiateClone(rivenPrefab.GetComponent<ModelLocator>().modelBaseTransform.gameObject, "ExampleSurvivorDisplay");
            characterDisplay.AddComponent<NetworkIdentity>();
            characterDisplay.AddComponent<MenuAnim>();

            string desc = "Riven is here from League.<color=#CCD3E0>" + Environment.NewLine + Environment.NewLine;
            desc += "< ! > Attack Speed allows you to cancel abilities out of primary attacks faster." + Environment.NewLine + Environment.NewLine;
            desc += "< ! > Other abilities can be cancelled, like third Q into the windslash." + Environment.NewLine + Environment.NewLine;
            desc += "< ! > Riven is a melee Survivor. She needs her abilities to fight ranged enemeis." + Environment.NewLine + Environment.NewLine;
            desc += "< ! > Riven's first special cast grants her full crit chance for a couple of seconds; use that time well." + Environment.NewLine + Environment.NewLine;

            LanguageAPI.Add("RIVEN_NAME", "Riven");
            LanguageAPI.Add("RIVEN_DESCRIPTION", desc);
            LanguageAPI.Add("RIVEN_SUBTITLE", "WIP");

            // The empty unlockableName makes the survivor available without an unlock. The name
            // and description fields use the tokens registered just above.
            SurvivorDef survivorDef = new SurvivorDef
            {
                name = "RIVEN_NAME",
                unlockableName = "",
                descriptionToken = "RIVEN_DESCRIPTION",
                primaryColor = rivenColor,
                bodyPrefab = rivenPrefab,
                displayPrefab = characterDisplay
            };
            SurvivorAPI.AddSurvivor(survivorDef);

            // This runs after AddSurvivor, but it changes the same rivenPrefab object the
            // SurvivorDef points to, so the skill setup still reaches that body.
            this.SkillSetup();

            // This adds the body to the catalog's extra entries each time the hook fires, so the
            // catalog includes it when it is built.
            BodyCatalog.getAdditionalEntries += delegate (List<GameObject> list)
            {
                list.Add(rivenPrefab);
            };
        }
        private void SkillSetup()
        {
            // The cloned body keeps the stock prefab's GenericSkill components. They are removed
            // with DestroyImmediate because plain Destroy waits until the end of the frame, and
            // the old skills would then still be present while the new slots are added.
            foreach (GenericSkill skill in rivenPrefab.GetComponentsInChildren<GenericSkill>())
            {
                DestroyImmediate(skill);
            }

            // The passive is set first, then primary, secondary, utility and special. Each slot
            // method adds its own GenericSkill.
            this.PassiveSetup();
            this.PrimarySetup();
            this.SecondarySetup();
            this.UtilitySetup();
            this.SpecialSetup();
        }
        private void PrimarySetup()
        {
            SkillLocator component = rivenPrefab.GetComponent<SkillLocator>();

            // The primary has one stock, a zero recharge interval, and spends one stock per use.
            // The stock is refilled with no wait, so the attack can repeat as fast as its state
            // allows.
            SkillDef mySkillDef1 = ScriptableObject.CreateInstance<SkillDef>();

            LanguageAPI.Add("RIVEN_PRIMARY_SLASH_NAME", "Runic Blade");
            LanguageAPI.Add("RIVEN_PRIMARY_SLASH_DESCRIPTION", "Riven swings her sword, dealing <style=cIsDamage>200% damage</style>, increased to<style=cIsDamage> 300% damage</style> if her passive is active.");

            mySkillDef1.activationState = new SerializableEntityStateType(typeof(EntityStates.RivenAAState.RivenAA));
            mySkillDef1.activationStateMachineName = "Weapon";
            mySkillDef1.baseMaxStock = 1;
            mySkillDef1.baseRechargeInterval = 0f;
            mySkillDef1.beginSkillCooldownOnSkillEnd = false;
            mySkillDef1.canceledFromSprinting = false;
            mySkillDef1.fullRestockOnAssign = true;
            mySkillDef1.interruptPriority = InterruptPriority.Any;
            mySkillDef1.isBullets = false;
            mySkillDef1.isCombatSkill = true;
            mySkillDef1.mustKeyPress = false;
            mySkillDef1.noSprint = true;
            mySkillDef1.rechargeStock = 1;
            mySkillDef1.requiredStock = 1;
            mySkillDef1.shootDelay = 0f;
            mySkillDef1.stockToConsume = 1;
            mySkillDef1.icon = Assets.icon1;
            mySkillDef1.skillDescriptionToken = "RIVEN_PRIMARY_SLASH_DESCRIPTION";
            mySkillDef1.skillName = "RIVEN_PRIMARY_SLASH_NAME";
            mySkillDef1.skillNameToken = "RIVEN_PRIMARY_SLASH_NAME";

            // Each SkillDef and SkillFamily is registered with LoadoutAPI before use, so it
            // appears in the game's catalogs.
            LoadoutAPI.AddSkillDef(mySkillDef1);

            component.primary = rivenPrefab.AddComponent<GenericSkill>();

            SkillFamily primaryFamily = ScriptableObject.CreateInstance<SkillFamily>();
            // The family gets a single variant slot, which is filled at the end of this method.
            // The array must exist before variants[0] is assigned.
            primaryFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(primaryFamily);
            // GenericSkill keeps its family in a private _skillFamily field, so it is set through
            // reflection. After this write, component.primary.skillFamily is the same
            // primaryFamily object, which is why the next statement can fill its variant through
            // it.
            Reflection.SetFieldValue(component.primary, "_skillFamily", primaryFamily);

            component.primary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = mySkillDef1,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(mySkillDef1.skillNameToken, false, null)
            };
        }
        private void SpecialSetup()
        {
            LanguageAPI.Add("RIVEN_UTILITY_NAME", "Blade of the Exile");
            LanguageAPI.Add("RIVEN_UTILITY_DESCRIPTION", "Riven mends her broken blade and gains<style=cIsDamage> 100% critical strike chance</style> for <style=cIsUtility>5 seconds </style>. It can be recast for a wind slash, dealing <style=cIsDamage>1000% attack damage </style>to all enemies hit.");

            SkillLocator component = rivenPrefab.GetComponent<SkillLocator>();

            SkillDef mySkillDef2 = ScriptableObject.CreateInstance<SkillDef>();
            mySkillDef2.activationStateMachineName = "Weapon";
            mySkillDef2.activationState = new SerializableEntityStateType(typeof(EntityStates.RivenRState.RivenR));
            // The Skill priority, unlike Any on the other slots, controls which running states
            // this activation may interrupt.
            mySkillDef2.interruptPriority = InterruptPriority.Skill;
            mySkillDef2.isCombatSkill = true;
            mySkillDef2.noSprint = true;
            mySkillDef2.skillDescriptionToken = "RIVEN_UTILITY_DESCRIPTION";
            mySkillDef2.skillName = "RIVEN_UTILITY_NAME";
            mySkillDef2.skillNameToken = "RIVEN_UTILITY_NAME";
            mySkillDef2.baseMaxStock = 1;
            // With stockToConsume 0 and requiredStock 1, activation needs one stock but does not
            // spend it. Stock handling is left to whatever else changes the skill after
            // activation.
            mySkillDef2.stockToConsume = 0;
            // This sets a 23-second recharge for the single stock.
            mySkillDef2.baseRechargeInterval = 23f;
            mySkillDef2.requiredStock = 1;
            mySkillDef2.rechargeStock = 1;
            mySkillDef2.icon = Assets.icon4;

            LoadoutAPI.AddSkillDef(mySkillDef2);

            component.special = rivenPrefab.AddComponent<GenericSkill>();

            SkillFamily specialFamily = ScriptableObject.CreateInstance<SkillFamily>();
            specialFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(specialFamily);
            Reflection.SetFieldValue(component.special, "_skillFamily", specialFamily);

            component.special.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = mySkillDef2,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(mySkillDef2.skillNameToken, false, null)
            };
        }

        private void RegisterStates()
        {
            // The four skill state types are registered with LoadoutAPI so the
            // SerializableEntityStateType references in the SkillDefs can be resolved.
            LoadoutAPI.AddSkill(typeof(EntityStates.RivenQState.RivenQ));
            LoadoutAPI.AddSkill(typeof(EntityStates.RivenEState.RivenE));
            LoadoutAPI.AddSkill(typeof(EntityStates.RivenAAState.RivenAA));
            LoadoutAPI.AddSkill(typeof(EntityStates.RivenRState.RivenR));
        }

        private void ReadConfig()
        {
        }
        private void PassiveSetup()
        {
            SkillLocator component = rivenPrefab.GetComponent<SkillLocator>();

            LanguageAPI.Add("RIVEN_PASSIVE_NAME", "Passive");
            LanguageAPI.Add("RIVEN_PASSIVE_DESCRIPTION", "Grants an empowered primary attack after every ability cast.");

            // The passive is shown through the SkillLocator's passiveSkill entry instead of a
            // GenericSkill, so it has text and an icon but no activation state.
            component.passiveSkill.enabled = true;
            component.passiveSkill.skillNameToken = "RIVEN_PASSIVE_NAME";
            component.passiveSkill.skillDescriptionToken = "RIVEN_PASSIVE_DESCRIPTION";
            // This reuses the primary's icon.
            component.passiveSkill.icon = Assets.icon1;
        }
        private void SecondarySetup()
        {
            SkillLocator component = rivenPrefab.GetComponent<SkillLocator>();

            LanguageAPI.Add("RIVEN_PRIMARY_NAME", "Broken Wings");
            LanguageAPI.Add("RIVEN_PRIMARY_DESCRIPTION", "Riven can activate<style=cIsDamage> Broken Wings</style> three times before the ability goes on cooldown. Each of the three casts has Riven slash with her sword, dealing<style=cIsUtility> increasing damage</style> to all enemies struck.");

            SkillDef mySkillDef2 = ScriptableObject.CreateInstance<SkillDef>();

            // The secondary uses the same registration pattern as PrimarySetup, with a 10-second
            // recharge. Its stockToConsume is 0, so activation itself does not spend the single
            // stock.
            mySkillDef2.activationState = new SerializableEntityStateType(typeof(EntityStates.RivenQState.RivenQ));
            mySkillDef2.activationStateMachineName = "Weapon";
            mySkillDef2.baseMaxStock = 1;
            mySkillDef2.baseRechargeInterval = 10f;
            mySkillDef2.beginSkillCooldownOnSkillEnd = false;
            mySkillDef2.canceledFromSprinting = false;
            mySkillDef2.fullRestockOnAssign = true;
            mySkillDef2.interruptPriority = InterruptPriority.Any;
            mySkillDef2.isBullets = false;
            mySkillDef2.isCombatSkill = true;
            mySkillDef2.mustKeyPress = false;
            mySkillDef2.noSprint = true;
            mySkillDef2.rechargeStock = 1;
            mySkillDef2.requiredStock = 1;
            mySkillDef2.shootDelay = 0f;
            mySkillDef2.stockToConsume = 0;
            mySkillDef2.icon = Assets.icon2;

            mySkillDef2.skillDescriptionToken = "RIVEN_PRIMARY_DESCRIPTION";
            mySkillDef2.skillName = "RIVEN_PRIMARY_NAME";
            mySkillDef2.skillNameToken = "RIVEN_PRIMARY_NAME";

            LoadoutAPI.AddSkillDef(mySkillDef2);

            component.secondary = rivenPrefab.AddComponent<GenericSkill>();

            SkillFamily secondaryFamily = ScriptableObject.CreateInstance<SkillFamily>();
            secondaryFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(secondaryFamily);
            Reflection.SetFieldValue(component.secondary, "_skillFamily", secondaryFamily);

            component.secondary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = mySkillDef2,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(mySkillDef2.skillNameToken, false, null)
            };
        }
        private void UtilitySetup()
        {
            SkillLocator component = rivenPrefab.GetComponent<SkillLocator>();

            LanguageAPI.Add("RIVEN_SECONDARY_NAME", "Valor");
            LanguageAPI.Add("RIVEN_SECONDARY_DESCRIPTION", "Riven dashes in the direction of the cursor while<style=cIsUtility> gaining massive armor</style> for 2 seconds.");

            SkillDef mySkillDef3 = ScriptableObject.CreateInstance<SkillDef>();
            mySkillDef3.activationState = new SerializableEntityStateType(typeof(EntityStates.RivenEState.RivenE));
            mySkillDef3.activationStateMachineName = "Weapon";
            mySkillDef3.baseMaxStock = 1;
            mySkillDef3.baseRechargeInterval = 8f;
            // The 8-second cooldown starts only when the skill's state ends, not when it begins.
            mySkillDef3.beginSkillCooldownOnSkillEnd = true;
            mySkillDef3.canceledFromSprinting = false;
            mySkillDef3.fullRestockOnAssign = true;
            mySkillDef3.interruptPriority = InterruptPriority.Any;
            mySkillDef3.isBullets = false;
            mySkillDef3.isCombatSkill = true;
            mySkillDef3.mustKeyPress = false;
            mySkillDef3.noSprint = true;
            mySkillDef3.rechargeStock = 1;
            mySkillDef3.requiredStock = 1;
            mySkillDef3.shootDelay = 0f;
            mySkillDef3.stockToConsume = 1;
            mySkillDef3.icon = Assets.icon3;
            mySkillDef3.skillDescriptionToken = "RIVEN_SECONDARY_DESCRIPTION";
            mySkillDef3.skillName = "RIVEN_SECONDARY_NAME";
            mySkillDef3.skillNameToken = "RIVEN_SECONDARY_NAME";
            LoadoutAPI.AddSkillDef(mySkillDef3);
            // The utility slot repeats the family pattern: register, attach a new GenericSkill,
            // set _skillFamily through reflection, then fill variant 0.
            component.utility = rivenPrefab.AddComponent<GenericSkill>();

            SkillFamily utilityFamily = ScriptableObject.CreateInstance<SkillFamily>();
            utilityFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(utilityFamily);
            Reflection.SetFieldValue(component.utility, "_skillFamily", utilityFamily);

            component.utility.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = mySkillDef3,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(mySkillDef3.skillNameToken, false, null)
            };
        }

        private void CreateDoppelganger()
        {
            // The stock CommandoMonsterMaster is cloned under a new name. It keeps the stock AI
            // behaviour, and the body is swapped below.
            doppelganger = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterMasters/CommandoMonsterMaster"), "RivenMonsterMaster");

            // This adds the master to the master catalog's extra entries, the same way the body is
            // added in RegisterRiven.
            MasterCatalog.getAdditionalEntries += delegate (List<GameObject> list)
            {
                list.Add(doppelganger);
            };


            // This line needs rivenPrefab to exist already, which is why Awake calls CreatePrefab
            // before CreateDoppelganger.
            doppelganger.GetComponent<CharacterMaster>().bodyPrefab = rivenPrefab;
        }

        private void RegisterBuff()
        {
        }

        private void RegisterStats(CharacterBody Body)
        {
            Body.baseJumpPower = 20f;
            Body.baseJumpCount = 2;
            Body.baseMaxHealth = 145f;
            Body.levelMaxHealth = 45f;
            Body.baseRegen = 4f;
            Body.levelRegen = 0.7f;
            Body.baseArmor = 18f;
        }

        private static Dictionary<string, GameObject> itemDisplayPrefabs = new Dictionary<string, GameObject>();
    }
}
