/*
 * Registers the plugin with BepInEx and builds its cards. Awake runs before Start, and Awake does
 * three things in order. It binds the developer config switch, attaches the DevTools component,
 * and applies the assembly's Harmony patch classes. Start hooks fight tracking into the game-mode
 * manager and then builds every card. Five of those cards are built with a registration callback.
 */
using System;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;
using BrainrotCards.Cards;
using BrainrotCards.Core;

namespace BrainrotCards
{
    /// <summary>
    /// Guid is used both as the BepInEx plugin id and as the Harmony instance id.
    /// </summary>
    [BepInPlugin(Guid, "Brainrot Cards", Version)]
    [BepInProcess("Rounds.exe")]
    [BepInDependency("com.willis.rounds.unbound", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("pykess.rounds.plugins.moddingutils", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.willuwontu.rounds.managers", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("pykess.rounds.plugins.cardchoicespawnuniquecardpatch", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("zalletor.rounds.friendsfixes", BepInDependency.DependencyFlags.SoftDependency)]
    public class BrainrotPlugin : BaseUnityPlugin
    {
        public const string Guid = "zalletor.rounds.brainrotcards";
        public const string Version = "0.1.0";
        public const string ModInitials = "BRAIN";

        /// <summary>
        /// Assigned at the start of Awake. DevTools.Log and Fight use it for output, so it is null
        /// until Awake runs.
        /// </summary>
        internal static ManualLogSource Log;

        private void Awake()
        {
            Log = Logger;
            // Enabled must be bound before the DevTools component is added. DevTools.Update reads
            // Enabled.Value without a null check.
            DevTools.Enabled = Config.Bind("Dev", "TestKeys", false,
                "Developer test mode: F9/F10 give player 1/2 the next Brainrot card, F11 lists cards, extra logging.");
            gameObject.AddComponent<DevTools>();
            var harmony = new Harmony(Guid);
            // Patch classes are found by their HarmonyPatch attribute and patched one class at a
            // time.
            foreach (var type in AccessTools.GetTypesFromAssembly(typeof(BrainrotPlugin).Assembly))
                if (type.GetCustomAttributes(typeof(HarmonyPatch), false).Length > 0)
                {
                    // Each class has its own try, so one failed patch is logged and the remaining
                    // classes still get patched.
                    try { harmony.CreateClassProcessor(type).Patch(); }
                    catch (Exception ex) { Log.LogError($"Patch {type.Name} failed: {ex}"); }
                }
        }

        private void Start()
        {
            // Attaches the fight hooks that keep Fight.Counter, Elapsed and RoundsLost current for
            // the card logic.
            Fight.Register();
            CustomCard.BuildCard<Skibidi>();
            CustomCard.BuildCard<Gigachad>();
            CustomCard.BuildCard<BigChungus>();
            CustomCard.BuildCard<Doge>();
            CustomCard.BuildCard<SigmaGrindset>();
            CustomCard.BuildCard<LeeroyJenkins>();
            CustomCard.BuildCard<Rickroll>();
            CustomCard.BuildCard<CartoonBonk>();
            CustomCard.BuildCard<VineBoom>();
            CustomCard.BuildCard<EmotionalDamage>();
            CustomCard.BuildCard<Mitochondria>();
            CustomCard.BuildCard<FreeRealEstate>();
            CustomCard.BuildCard<Ligma>();
            CustomCard.BuildCard<EmergencyMeeting>();
            CustomCard.BuildCard<SpeedrunAny>();
            CustomCard.BuildCard<OhioFinalBoss>();
            CustomCard.BuildCard<OnlyInOhio>();
            CustomCard.BuildCard<SkylineChili>();
            CustomCard.BuildCard<CedarPoint>();
            CustomCard.BuildCard<LakeErieFire>();
            CustomCard.BuildCard<ClevelandSportsFan>();
            CustomCard.BuildCard<FloridaMan>();
            CustomCard.BuildCard<GatorBite>();
            CustomCard.BuildCard<HurricaneSeason>();
            CustomCard.BuildCard<BathSalts>();
            CustomCard.BuildCard<PublixSub>();
            CustomCard.BuildCard<RetirementCommunity>();
            CustomCard.BuildCard<Sunburn>();
            // These five cards pass BrainrotCurse.Register to BuildCard as the build callback, so
            // each one is handed to it once built.
            CustomCard.BuildCard<CornMaze>(BrainrotCurse.Register);
            CustomCard.BuildCard<Humidity>(BrainrotCurse.Register);
            CustomCard.BuildCard<WindowsXP>(BrainrotCurse.Register);
            CustomCard.BuildCard<LagSpike>(BrainrotCurse.Register);
            CustomCard.BuildCard<TouchGrass>(BrainrotCurse.Register);
            CustomCard.BuildCard<TeamOhio>();
            CustomCard.BuildCard<TeamFlorida>();
            // The count is a literal that matches the BuildCard calls above, so it must be edited
            // whenever a card is added or removed.
            Log.LogInfo("Brainrot Cards loaded: " + 35 + " cards.");
        }
    }
}
