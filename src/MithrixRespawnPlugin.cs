/*
 * Revives dead player characters whenever the Mithrix encounter's pre-encounter state is entered.
 * Awake stores the logger and plugin info in static fields and hooks PreEncounter.OnEnter. Each
 * time that state is entered, the hook revives every player-team master that is dead with no lives
 * left. It places them near where they died, grants brief immunity and plays a revive effect. Only
 * after that does it run the game's original OnEnter.
 */
using System;
using BepInEx;
using RoR2;
using R2API.Utils;
using System.Linq;
using IL.RoR2.UI;
using RoR2.ContentManagement;
using UnityEngine;
using System.Security;
using System.Security.Permissions;

#pragma warning disable CS0618
#pragma warning restore CS0618
#pragma warning restore Publicizer001
[module: UnverifiableCode]


namespace MithrixRespawn
{
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("dev.ontrigger.itemstats", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.xoxfaby.BetterUI", BepInDependency.DependencyFlags.SoftDependency)]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    [BepInPlugin(ModGuid, ModName, ModVer)]
    [R2API.Utils.R2APISubmoduleDependency(nameof(R2API.ItemAPI),
                nameof(R2API.ContentAddition), nameof(R2API.LanguageAPI), nameof(R2API.PrefabAPI), nameof(R2API.SoundAPI), nameof(R2API.OrbAPI),
                nameof(R2API.DotAPI), nameof(R2API.NetworkingAPI), nameof(R2API.RecalculateStatsAPI))]
    public class MithrixRespawnPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Set once in Awake from the plugin's own Info.
        /// </summary>
        public static BepInEx.PluginInfo pluginInfo;

        // BepInEx things
        public const string ModGuid = "com.Normelia.MithrixRespawn";
        public const string ModName = "MithrixRespawn";
        public const string ModVer = "1.0.0";

        /// <summary>
        /// Static so the hook method can log. It stays null until Awake has run.
        /// </summary>
        public static BepInEx.Logging.ManualLogSource ModLogger;

        private void Awake()
        {
            ModLogger = Logger;

            pluginInfo = Info;

            ModLogger.LogInfo("Adding Hook");
            // Subscribing here means RespawnPlayer wraps every PreEncounter.OnEnter call for the
            // rest of the session.
            On.EntityStates.Missions.BrotherEncounter.PreEncounter.OnEnter += RespawnPlayer;

            ModLogger.LogInfo("Mithrix respawn -- loaded");
        }

        private void RespawnPlayer(On.EntityStates.Missions.BrotherEncounter.PreEncounter.orig_OnEnter orig, EntityStates.Missions.BrotherEncounter.PreEncounter self)
        {
            // This LINQ query is deferred and runs only when the foreach enumerates it. It keeps
            // player-team masters whose server-side state says they are dead and out of lives.
            var query = from x in CharacterMaster.readOnlyInstancesList
                        where x.IsDeadAndOutOfLivesServer() && x.teamIndex == TeamIndex.Player
                        select x;

            foreach (CharacterMaster master in query)
            {
                try
                {
                    Vector3 spawnPoint = master.deathFootPosition;
                    if (master.killedByUnsafeArea)
                    {
                        // A death in an unsafe area (such as a fall) makes the death position
                        // unusable. A safe spot near it is searched for using the body prefab's
                        // CharacterBody, falling back to the death position if the search returns
                        // null.
                        spawnPoint = TeleportHelper.FindSafeTeleportDestination(master.deathFootPosition, master.bodyPrefab.GetComponent<CharacterBody>(), RoR2Application.rng) ?? master.deathFootPosition;
                    }

                    // The yaw is random in the range 0 to 360 degrees, with no pitch or roll.
                    master.Respawn(spawnPoint, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f));
                    // Gives the revived body three seconds of the Immune buff.
                    master.GetBody().AddTimedBuff(RoR2Content.Buffs.Immune, 3.0f);

                    GameObject effectPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/HippoRezEffect");

                    if (master.bodyInstanceObject)
                    {
                        foreach (EntityStateMachine entityStateMachine in master.bodyInstanceObject.GetComponents<EntityStateMachine>())
                        {
                            // Points every state machine on the new body at its main state type as
                            // its initial state.
                            entityStateMachine.initialStateType = entityStateMachine.mainStateType;
                        }

                        if (effectPrefab)
                        {
                            // The final true argument makes EffectManager send the effect to
                            // clients as well.
                            EffectManager.SpawnEffect(effectPrefab, new EffectData
                            {
                                origin = spawnPoint,
                                rotation = master.bodyInstanceObject.transform.rotation
                            }, true);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged, and the loop then moves on to the next dead master.
                    ModLogger.LogInfo("Failed to rez");
                    ModLogger.LogInfo(e.Message);
                }
            }

            // The original OnEnter runs only after every revive attempt.
            orig(self);
        }

    }
}
