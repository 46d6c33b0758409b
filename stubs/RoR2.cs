// Stand-in for the game (namespaces RoR2 and EntityStates), which no registry serves: a plain replacement
// that lets the plug-in run. It holds the prefabs that the plug-in loads, the components and fields that
// it sets, entity state machines that run skills as states, skills with stock and recharge, timed buffs,
// health, the language table and the catalogs, with no more behaviour than the plug-in's jobs need.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EntityStates;
using KinematicCharacterController;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace RoR2
{
    public enum TeamIndex
    {
        None = -1,
        Neutral,
        Player,
        Monster
    }

    public enum HullClassification
    {
        Human
    }

    public enum BuffIndex
    {
        None = -1
    }

    public enum DamageColorIndex
    {
        Default
    }

    [Flags]
    public enum DamageType
    {
        Generic = 0
    }

    public struct LayerIndex
    {
        public static readonly LayerIndex entityPrecise = new LayerIndex { intVal = 10 };
        public int intVal;

        public int mask => 1 << this.intVal;
    }

    public class DamageInfo
    {
        public GameObject attacker;
        public bool crit;
        public float damage;
        public DamageColorIndex damageColorIndex;
        public DamageType damageType;
        public Vector3 force;
        public float procCoefficient;
        public Vector3 position;
    }

    public static class NetworkExtensions
    {
        public static void Write(this NetworkWriter writer, DamageColorIndex damageColorIndex) => writer.Write((uint)damageColorIndex);

        public static DamageColorIndex ReadDamageColorIndex(this NetworkReader reader) => (DamageColorIndex)reader.ReadUInt32();

        public static void Write(this NetworkWriter writer, DamageType damageType) => writer.Write((uint)damageType);

        public static DamageType ReadDamageType(this NetworkReader reader) => (DamageType)reader.ReadUInt32();
    }

    public class GlobalEventManager
    {
        public static GlobalEventManager instance = new GlobalEventManager();

        // The stand-in runs no item effects; it keeps who was hit, for the host to read.
        public readonly List<GameObject> enemiesHit = new List<GameObject>();
        public readonly List<GameObject> allHit = new List<GameObject>();

        public void OnHitEnemy(DamageInfo damageInfo, GameObject victim) => this.enemiesHit.Add(victim);

        public void OnHitAll(DamageInfo damageInfo, GameObject hitObject) => this.allHit.Add(hitObject);
    }

    public static class Language
    {
        internal static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static string GetString(string token) => strings.TryGetValue(token, out string text) ? text : token;
    }

    public class SurvivorDef
    {
        public string name;
        public string unlockableName;
        public string descriptionToken;
        public Color primaryColor;
        public GameObject bodyPrefab;
        public GameObject displayPrefab;
    }

    public static class SurvivorCatalog
    {
        public static readonly List<SurvivorDef> allSurvivorDefs = new List<SurvivorDef>();
    }

    public static class EntityStateCatalog
    {
        public static readonly List<Type> stateTypes = new List<Type>();
    }

    // A catalog of prefabs; each catalog keeps its own, built from what mods add when the game inits it.
    public abstract class PrefabCatalog<TCatalog> where TCatalog : PrefabCatalog<TCatalog>
    {
        private static GameObject[] prefabs = new GameObject[0];

        public static event Action<List<GameObject>> getAdditionalEntries;

        public static void Init()
        {
            List<GameObject> entries = new List<GameObject>();
            getAdditionalEntries?.Invoke(entries);
            prefabs = entries.ToArray();
        }

        protected static GameObject Find(string prefabName) => Array.Find(prefabs, prefab => prefab.name == prefabName);
    }

    public sealed class BodyCatalog : PrefabCatalog<BodyCatalog>
    {
        public static GameObject FindBodyPrefab(string bodyName) => Find(bodyName);
    }

    public sealed class MasterCatalog : PrefabCatalog<MasterCatalog>
    {
        public static GameObject FindMasterPrefab(string name) => Find(name);
    }

    public static class ViewablesCatalog
    {
        public class Node
        {
            public Node(string name, bool isFolder, Node parent)
            {
            }
        }
    }

    public class NetworkUser : NetworkBehaviour
    {
        private static readonly List<NetworkUser> instancesList = new List<NetworkUser>();
        public static readonly ReadOnlyCollection<NetworkUser> readOnlyInstancesList = instancesList.AsReadOnly();

        private void OnEnable() => instancesList.Add(this);

        private void OnDestroy() => instancesList.Remove(this);
    }

    public class CharacterMaster : MonoBehaviour
    {
        public GameObject bodyPrefab;
    }

    public class VehicleSeat : MonoBehaviour
    {
    }

    public class CharacterCameraParams : ScriptableObject
    {
    }

    public class CharacterBody : MonoBehaviour
    {
        public int bodyIndex;
        public string baseNameToken;
        public string subtitleNameToken;
        public BodyFlags bodyFlags;
        public bool rootMotionInMainState;
        public float mainRootSpeed;
        public float baseMaxHealth;
        public float levelMaxHealth;
        public float baseRegen;
        public float levelRegen;
        public float baseMaxShield;
        public float levelMaxShield;
        public float baseMoveSpeed;
        public float levelMoveSpeed;
        public float baseAcceleration;
        public float baseJumpPower;
        public float levelJumpPower;
        public int baseJumpCount;
        public float baseDamage;
        public float levelDamage;
        public float baseAttackSpeed;
        public float levelAttackSpeed;
        public float baseCrit;
        public float levelCrit;
        public float baseArmor;
        public float levelArmor;
        public float sprintingSpeedMultiplier;
        public bool wasLucky;
        public bool hideCrosshair;
        public Transform aimOriginTransform;
        public HullClassification hullClassification;
        public SerializableEntityStateType preferredInitialStateType;
        public Texture portraitIcon;
        public bool isChampion;
        public VehicleSeat currentVehicle;
        public uint skinIndex;
        public float aimTimer;
        public readonly List<TimedBuff> timedBuffs = new List<TimedBuff>();

        [Flags]
        public enum BodyFlags
        {
            None = 0,
            ImmuneToExecutes = 1
        }

        // The stand-in's bodies stay at level 1, where the stats are the base ones.
        public float damage => this.baseDamage;

        public float attackSpeed => this.baseAttackSpeed;

        public float crit => this.baseCrit;

        public float acceleration => this.baseAcceleration;

        public void AddTimedBuff(BuffIndex buffType, float duration) => this.timedBuffs.Add(new TimedBuff { buffIndex = buffType, timer = duration });

        public bool HasBuff(BuffIndex buffType) => this.timedBuffs.Exists(buff => buff.buffIndex == buffType);

        private void FixedUpdate()
        {
            this.timedBuffs.ForEach(buff => buff.timer -= Time.fixedDeltaTime);
            this.timedBuffs.RemoveAll(buff => buff.timer <= 0f);
        }

        public class TimedBuff
        {
            public BuffIndex buffIndex;
            public float timer;
        }
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health;
        public float shield;
        public float barrier;
        public float magnetiCharge;
        public CharacterBody body;
        public bool dontShowHealthbar;
        public float globalDeathEventChanceCoefficient;

        /// <summary>
        /// This stub only subtracts the damage from health. The game also doubles damage on a crit
        /// and takes it from barrier and shield before health.
        /// </summary>
        public void TakeDamage(DamageInfo damageInfo) => this.health -= damageInfo.damage;
    }

    public class TeamComponent : MonoBehaviour
    {
        public bool hideAllyCardDisplay;
        public TeamIndex teamIndex;
    }

    public class RootMotionAccumulator : MonoBehaviour
    {
    }

    public class CharacterDirection : MonoBehaviour
    {
        public Vector3 moveVector;
        public Transform targetTransform;
        public Transform overrideAnimatorForwardTransform;
        public RootMotionAccumulator rootMotionAccumulator;
        public Animator modelAnimator;
        public bool driveFromRootRotation;
        public float turnSpeed;

        // Turning is about the vertical axis only: the model base faces the direction's level part.
        public Vector3 forward
        {
            get => this.targetTransform.forward;
            set => this.targetTransform.rotation = Quaternion.Euler(0f, (float)(Math.Atan2(value.x, value.z) * 180.0 / Math.PI), 0f);
        }
    }

    public class CharacterMotor : BaseCharacterController
    {
        public float walkSpeedPenaltyCoefficient;
        public CharacterDirection characterDirection;
        public bool muteWalkMotion;
        public float mass;
        public float airControl;
        public bool disableAirControlUntilCollision;
        public bool generateParametersOnAwake;
        public Vector3 velocity;

        // Moves the body by its velocity, then slows it at the body's acceleration, as with no input.
        private void FixedUpdate()
        {
            this.transform.position += this.velocity * Time.fixedDeltaTime;
            this.velocity = Vector3.MoveTowards(this.velocity, Vector3.zero, this.GetComponent<CharacterBody>().acceleration * Time.fixedDeltaTime);
        }
    }

    public class InputBankTest : MonoBehaviour
    {
        public Vector3 moveVector;

        // Set by the host, which stands for the player's camera.
        public Vector3 aimDirection;
    }

    public class CameraTargetParams : MonoBehaviour
    {
        public CharacterCameraParams cameraParams;
        public Transform cameraPivotTransform;
        public AimType aimMode;
        public Vector2 recoil;
        public Vector3 idealLocalCameraPos;
        public bool dontRaycastToPivot;

        public enum AimType
        {
            Standard
        }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
        public Transform modelBaseTransform;
        public bool dontReleaseModelOnDeath;
        public bool autoUpdateModelTransform;
        public bool dontDetatchFromParent;
        public bool noCorpse;
        public bool normalizeToFloor;
        public bool preserveModel;
    }

    public class Interactor : MonoBehaviour
    {
        public float maxInteractionDistance;
    }

    public class InteractionDriver : MonoBehaviour
    {
        public bool highlightInteractor;
    }

    public class CharacterDeathBehavior : MonoBehaviour
    {
        public EntityStateMachine deathStateMachine;
        public SerializableEntityStateType deathState;
    }

    public class SfxLocator : MonoBehaviour
    {
        public string deathSound;
        public string barkSound;
        public string openSound;
        public string landingSound;
        public string fallDamageSound;
        public string aliveLoopStart;
        public string aliveLoopStop;
    }

    public class ChildLocator : MonoBehaviour
    {
    }

    public class TemporaryOverlay : MonoBehaviour
    {
    }

    public class CharacterModel : MonoBehaviour
    {
        public CharacterBody body;
        public RendererInfo[] baseRendererInfos;
        public bool autoPopulateLightInfos;
        public int invisibilityCount;
        public List<TemporaryOverlay> temporaryOverlays;

        public struct RendererInfo
        {
            public Material defaultMaterial;
            public Renderer renderer;
            public UnityEngine.Rendering.ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }
    }

    public class HurtBoxGroup : MonoBehaviour
    {
        public HurtBox[] hurtBoxes;
        public HurtBox mainHurtBox;
        public int bullseyeCount;
    }

    public class HurtBox : MonoBehaviour
    {
        public HealthComponent healthComponent;
        public bool isBullseye;
        public DamageModifier damageModifier;
        public HurtBoxGroup hurtBoxGroup;
        public short indexInGroup;

        public enum DamageModifier
        {
            Normal
        }

        public TeamIndex teamIndex => this.healthComponent.GetComponent<TeamComponent>().teamIndex;
    }

    public class FootstepHandler : MonoBehaviour
    {
        public string baseFootstepString;
        public string sprintFootstepOverrideString;
        public bool enableFootstepDust;
        public GameObject footstepDustPrefab;
    }

    public class RagdollController : MonoBehaviour
    {
        public Transform[] bones;
        public MonoBehaviour[] componentsToDisableOnRagdoll;
    }

    public class AimAnimator : MonoBehaviour
    {
        public InputBankTest inputBank;
        public CharacterDirection directionComponent;
        public float pitchRangeMax;
        public float pitchRangeMin;
        public float yawRangeMin;
        public float yawRangeMax;
        public float pitchGiveupRange;
        public float yawGiveupRange;
        public float giveupDuration;
    }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary;
        public GenericSkill secondary;
        public GenericSkill utility;
        public GenericSkill special;
        public PassiveSkill passiveSkill;

        public struct PassiveSkill
        {
            public bool enabled;
            public string skillNameToken;
            public string skillDescriptionToken;
            public Sprite icon;
        }
    }

    public class GenericSkill : MonoBehaviour
    {
        // Set by mods through reflection, as in the game.
        private SkillFamily _skillFamily;
        private float rechargeStopwatch;
        public int stock;

        public SkillFamily skillFamily => this._skillFamily;

        /// <summary>
        /// This stub always uses the first variant. In the game, the variant chosen in the loadout
        /// is used.
        /// </summary>
        public SkillDef skillDef => this._skillFamily.variants[0].skillDef;

        // Enters the skill's state on its state machine when there is stock and the running state
        // lets the skill's priority interrupt it.
        public bool ExecuteIfReady()
        {
            EntityStateMachine machine = EntityStateMachine.FindByCustomName(this.gameObject, this.skillDef.activationStateMachineName);
            if (this.stock < this.skillDef.requiredStock || !machine.CanInterruptState(this.skillDef.interruptPriority))
            {
                return false;
            }
            machine.SetNextState((EntityState)Activator.CreateInstance(this.skillDef.activationState.stateType));
            this.stock -= this.skillDef.stockToConsume;
            return true;
        }

        public void DeductStock(int count) => this.stock = Math.Max(0, this.stock - count);

        private void Awake() => this.stock = this.skillDef.baseMaxStock;

        private void FixedUpdate()
        {
            if (this.stock >= this.skillDef.baseMaxStock)
            {
                return;
            }
            this.rechargeStopwatch += Time.fixedDeltaTime;
            if (this.rechargeStopwatch >= this.skillDef.baseRechargeInterval)
            {
                this.rechargeStopwatch = 0f;
                this.stock = Math.Min(this.skillDef.baseMaxStock, this.stock + this.skillDef.rechargeStock);
            }
        }
    }

    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType initialStateType;
        public SerializableEntityStateType mainStateType;
        private EntityState nextState;

        public EntityState state { get; private set; }

        public static EntityStateMachine FindByCustomName(GameObject gameObject, string customName) => gameObject.GetComponents<EntityStateMachine>().First(machine => machine.customName == customName);

        // A new state takes over on the next tick.
        public void SetNextState(EntityState newNextState) => this.nextState = newNextState;

        public void SetNextStateToMain() => this.SetNextState(NewState(this.mainStateType));

        internal bool CanInterruptState(InterruptPriority interruptPriority) => (this.nextState ?? this.state).GetMinimumInterruptPriority() <= interruptPriority;

        private static EntityState NewState(SerializableEntityStateType stateType) => (EntityState)Activator.CreateInstance(stateType.stateType);

        private void Start() => this.SetState(NewState(this.initialStateType));

        private void FixedUpdate()
        {
            if (this.nextState != null)
            {
                EntityState newState = this.nextState;
                this.nextState = null;
                this.SetState(newState);
            }
            this.state.FixedUpdate();
        }

        private void SetState(EntityState newState)
        {
            this.state?.OnExit();
            this.state = newState;
            newState.outer = this;
            newState.OnEnter();
        }
    }

    // The game's prefabs that the plug-in loads, made plainly the first time they are asked for.
    internal static class GamePrefabs
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        internal static GameObject Load(string path)
        {
            if (!prefabs.TryGetValue(path, out GameObject prefab))
            {
                prefab = Make(path);
                prefabs[path] = prefab;
            }
            return prefab;
        }

        private static GameObject Make(string path)
        {
            switch (path)
            {
                case "Prefabs/CharacterBodies/CommandoBody":
                    return MakeCommandoBody();
                case "Prefabs/CharacterBodies/MercBody":
                    GameObject merc = Asset("MercBody");
                    merc.AddComponent<CharacterBody>().preferredInitialStateType = new SerializableEntityStateType(typeof(GenericCharacterMain));
                    return merc;
                case "Prefabs/CharacterMasters/CommandoMonsterMaster":
                    GameObject master = Asset("CommandoMonsterMaster");
                    master.AddComponent<NetworkIdentity>();
                    master.AddComponent<CharacterMaster>().bodyPrefab = Load("Prefabs/CharacterBodies/CommandoBody");
                    return master;
                case "Prefabs/GenericFootstepDust":
                    return Asset("GenericFootstepDust");
                default:
                    return null;
            }
        }

        private static GameObject Asset(string name)
        {
            GameObject asset = new GameObject(name);
            asset.transform.parent = Object.assetRoot;
            return asset;
        }

        private static GameObject MakeCommandoBody()
        {
            GameObject body = Asset("CommandoBody");
            foreach (string child in new[] { "ModelBase", "CameraPivot", "AimOrigin" })
            {
                new GameObject(child).transform.parent = body.transform;
            }
            body.AddComponent<NetworkIdentity>();
            foreach (string machineName in new[] { "Body", "Weapon" })
            {
                EntityStateMachine machine = body.AddComponent<EntityStateMachine>();
                machine.customName = machineName;
                machine.mainStateType = new SerializableEntityStateType(machineName == "Body" ? typeof(GenericCharacterMain) : typeof(Idle));
                machine.initialStateType = machine.mainStateType;
            }
            Type[] components =
            {
                typeof(CharacterDirection), typeof(CharacterBody), typeof(CharacterMotor), typeof(InputBankTest),
                typeof(CameraTargetParams), typeof(ModelLocator), typeof(TeamComponent), typeof(HealthComponent),
                typeof(Interactor), typeof(InteractionDriver), typeof(CharacterDeathBehavior), typeof(SfxLocator),
                typeof(Rigidbody), typeof(CapsuleCollider), typeof(KinematicCharacterMotor), typeof(SkillLocator)
            };
            foreach (Type component in components)
            {
                body.AddComponent(component);
            }
            body.GetComponent<CameraTargetParams>().cameraParams = ScriptableObject.CreateInstance<CharacterCameraParams>();
            SkillLocator skillLocator = body.GetComponent<SkillLocator>();
            skillLocator.primary = body.AddComponent<GenericSkill>();
            skillLocator.secondary = body.AddComponent<GenericSkill>();
            skillLocator.utility = body.AddComponent<GenericSkill>();
            skillLocator.special = body.AddComponent<GenericSkill>();
            return body;
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public SerializableEntityStateType activationState;
        public string activationStateMachineName;
        public int baseMaxStock;
        public float baseRechargeInterval;
        public bool beginSkillCooldownOnSkillEnd;
        public bool canceledFromSprinting;
        public bool fullRestockOnAssign;
        public InterruptPriority interruptPriority;
        public bool isBullets;
        public bool isCombatSkill;
        public bool mustKeyPress;
        public bool noSprint;
        public int rechargeStock;
        public int requiredStock;
        public float shootDelay;
        public int stockToConsume;
        public Sprite icon;
        public string skillDescriptionToken;
        public string skillName;
        public string skillNameToken;
    }

    public class SkillFamily : ScriptableObject
    {
        public Variant[] variants;

        public struct Variant
        {
            public SkillDef skillDef;
            public string unlockableName;
            public ViewablesCatalog.Node viewableNode;
        }
    }
}

namespace RoR2.Networking
{
    internal class GameNetworkManager
    {
    }
}

namespace RoR2.Projectile
{
    internal class ProjectileController
    {
    }
}

namespace RoR2.UI
{
    internal class HUD
    {
    }
}

namespace RoR2.Orbs
{
    internal class Orb
    {
    }
}

namespace RoR2.CharacterAI
{
    internal class BaseAI
    {
    }
}

namespace EntityStates
{
    public enum InterruptPriority
    {
        Any,
        Skill,
        PrioritySkill,
        Vehicle
    }

    public struct SerializableEntityStateType
    {
        public SerializableEntityStateType(Type stateType)
        {
            this.stateType = stateType;
        }

        public Type stateType { get; }
    }

    public class EntityState
    {
        public EntityStateMachine outer;
        protected float fixedAge;

        public GameObject gameObject => this.outer.gameObject;

        protected Transform transform => this.outer.transform;

        // Every body runs on this machine: the host's own body, and on an active server the others.
        protected bool isAuthority => NetworkServer.active || this.GetComponent<NetworkIdentity>().hasAuthority;

        protected CharacterBody characterBody => this.GetComponent<CharacterBody>();

        protected CharacterMotor characterMotor => this.GetComponent<CharacterMotor>();

        protected CharacterDirection characterDirection => this.GetComponent<CharacterDirection>();

        protected HealthComponent healthComponent => this.GetComponent<HealthComponent>();

        protected TeamComponent teamComponent => this.GetComponent<TeamComponent>();

        protected SkillLocator skillLocator => this.GetComponent<SkillLocator>();

        protected ModelLocator modelLocator => this.GetComponent<ModelLocator>();

        protected InputBankTest inputBank => this.GetComponent<InputBankTest>();

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void FixedUpdate() => this.fixedAge += Time.fixedDeltaTime;

        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;

        public virtual void OnSerialize(NetworkWriter writer)
        {
        }

        public virtual void OnDeserialize(NetworkReader reader)
        {
        }

        protected T GetComponent<T>() => this.outer.GetComponent<T>();

        protected Transform GetModelTransform() => this.modelLocator ? this.modelLocator.modelTransform : null;

        protected Animator GetModelAnimator()
        {
            Transform modelTransform = this.GetModelTransform();
            return modelTransform ? modelTransform.GetComponent<Animator>() : null;
        }

        // Plays the state on the layer at the rate that makes it last the duration.
        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
            Animator animator = this.GetModelAnimator();
            int layer = animator.GetLayerIndex(layerName);
            animator.PlayInFixedTime(animationStateName, layer, 0f);
            animator.SetFloat(playbackRateParam, animator.GetCurrentAnimatorStateInfo(layer).length / duration);
        }
    }

    public class BaseState : EntityState
    {
        private static readonly System.Random random = new System.Random();
        protected float damageStat;
        protected float attackSpeedStat;
        protected float critStat;

        public override void OnEnter()
        {
            base.OnEnter();
            this.damageStat = this.characterBody.damage;
            this.attackSpeedStat = this.characterBody.attackSpeed;
            this.critStat = this.characterBody.crit;
        }

        protected Ray GetAimRay() => new Ray(this.transform.position, this.inputBank.aimDirection);

        protected void StartAimMode(float duration, bool snap) => this.characterBody.aimTimer = duration;

        /// <summary>
        /// This stub rolls against the crit stat alone. The game's roll also takes in the luck of
        /// the body's master.
        /// </summary>
        protected bool RollCrit() => random.NextDouble() * 100.0 < this.critStat;
    }

    public class BaseSkillState : BaseState
    {
    }

    public class GenericCharacterMain : BaseState
    {
    }

    public class Idle : EntityState
    {
    }

    public class GenericCharacterDeath : BaseState
    {
    }
}

namespace EntityStates.Merc
{
    public class GroundLight : BaseSkillState
    {
        public static float baseComboAttackDuration = 0.5f;
    }
}
