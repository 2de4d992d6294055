// Stand-in for the game, Unity, BepInEx and R2API: what the plug-in calls, done plainly and printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// This is only a null check, unlike Unity, where a destroyed object also converts to
        /// false.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;
    }

    public class MonoBehaviour : Object;

    public class GameObject : Object
    {
        public List<MonoBehaviour> components = new();
        public Transform transform = new();

        // As Unity does, the new component's Awake() is called if it has one.
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T();
            components.Add(component);
            // Only a non-public Awake is found here, unlike Unity, which calls Awake whatever its
            // access.
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public struct Vector3(float x, float y, float z)
    {
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public float yaw;
        /// <summary>
        /// Only the y angle is kept, unlike Unity, which builds the full rotation.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new() { yaw = y };
    }

    public static class Random
    {
        static readonly System.Random rng = new();
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }
}

namespace BepInEx
{
    public class BepInPlugin(string guid, string name, string version) : Attribute;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency(string guid, BepInDependency.DependencyFlags flags) : Attribute
    {
        public enum DependencyFlags { HardDependency, SoftDependency }
    }

    public class PluginInfo;

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected Logging.ManualLogSource Logger = new();
        public PluginInfo Info = new();
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public void LogInfo(object data) => Console.WriteLine(data);
    }
}

namespace R2API
{
    public class ItemAPI;
    public class ContentAddition;
    public class LanguageAPI;
    public class PrefabAPI;
    public class SoundAPI;
    public class OrbAPI;
    public class DotAPI;
    public class NetworkingAPI;
    public class RecalculateStatsAPI;
}

namespace R2API.Utils
{
    public enum CompatibilityLevel { EveryoneMustHaveMod }
    public enum VersionStrictness { EveryoneNeedSameModVersion }

    public class NetworkCompatibility(CompatibilityLevel level, VersionStrictness strictness) : Attribute;

    public class R2APISubmoduleDependency(params string[] submodules) : Attribute;
}

namespace RoR2
{
    using UnityEngine;

    public enum TeamIndex { Player, Monster }

    public class CharacterMaster
    {
        public static List<CharacterMaster> readOnlyInstancesList = new();
        public TeamIndex teamIndex;
        public GameObject bodyPrefab, bodyInstanceObject;
        public Vector3 deathFootPosition;
        public bool killedByUnsafeArea;

        public CharacterMaster() => readOnlyInstancesList.Add(this);

        public bool IsDeadAndOutOfLivesServer() => bodyInstanceObject == null;
        public CharacterBody GetBody() => bodyInstanceObject.GetComponent<CharacterBody>();

        public void Respawn(Vector3 position, Quaternion rotation)
        {
            bodyInstanceObject = new() { components = bodyPrefab.components, transform = new() { position = position, rotation = rotation } };
            Console.WriteLine($"Respawned at {position}, facing yaw {rotation.yaw:0}");
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        public void AddTimedBuff(BuffDef buffDef, float duration) => Console.WriteLine($"{buffDef.name} for {duration} s");
    }

    public class BuffDef { public string name; }

    public static class RoR2Content
    {
        public static class Buffs
        {
            public static BuffDef Immune = new() { name = "Immune" };
        }
    }

    public class EntityStateMachine : MonoBehaviour
    {
        public string initialStateType, mainStateType;
    }

    public static class TeleportHelper
    {
        // The stage's safe spot, which the host may set; none by default.
        public static Vector3? safeSpot;
        /// <summary>
        /// All three arguments are ignored and the fixed safeSpot is returned, unlike the game,
        /// which searches near the given foot position.
        /// </summary>
        public static Vector3? FindSafeTeleportDestination(Vector3 characterFootPosition, CharacterBody body, System.Random rng) => safeSpot;
    }

    public static class RoR2Application
    {
        public static System.Random rng = new();
    }

    public static class LegacyResourcesAPI
    {
        // Every asset is a blank placeholder.
        public static T Load<T>(string path) where T : new() => new();
    }

    public class EffectData
    {
        public Vector3 origin;
        public Quaternion rotation;
    }

    public static class EffectManager
    {
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit) => Console.WriteLine($"Effect at {effectData.origin}");
    }
}

namespace RoR2.ContentManagement { public class Placeholder; }

namespace IL.RoR2.UI { public class Placeholder; }

namespace EntityStates.Missions.BrotherEncounter
{
    public class PreEncounter
    {
        // Runs what is hooked on OnEnter, handing it the original.
        public void OnEnter() => On.EntityStates.Missions.BrotherEncounter.PreEncounter.Run(this);
        internal void OriginalOnEnter() => Console.WriteLine("The encounter begins");
    }
}

namespace On.EntityStates.Missions.BrotherEncounter
{
    using Self = global::EntityStates.Missions.BrotherEncounter.PreEncounter;

    public static class PreEncounter
    {
        public delegate void orig_OnEnter(Self self);
        public delegate void hook_OnEnter(orig_OnEnter orig, Self self);
        public static event hook_OnEnter OnEnter;

        /// <summary>
        /// With several hooks, each one gets the bare original, unlike MonoMod, where hooks chain
        /// so that orig runs the next hook.
        /// </summary>
        internal static void Run(Self self) => (OnEnter ?? ((orig, s) => orig(s)))(s => s.OriginalOnEnter(), self);
    }
}
