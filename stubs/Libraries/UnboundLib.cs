// Plain stand-in for UnboundLib (UnboundLib, .Cards, .GameModes, .Networking, .Utils), not that mod
// library: its instance, frame delays, card building and registry, game-mode hooks and RPCs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnboundLib.Utils;
using UnityEngine;

namespace UnboundLib
{
    /// <summary>Lives for the whole run; the host adds it to a GameObject.</summary>
    public class Unbound : MonoBehaviour
    {
        public static Unbound Instance;
        private void Awake() { Instance = this; }
    }

    public static class ExtensionMethods
    {
        /// <summary>Runs the action that many frames later, through a coroutine on the behaviour.</summary>
        public static void ExecuteAfterFrames(this MonoBehaviour behaviour, int frames, Action action)
            => behaviour.StartCoroutine(AfterFrames(frames, action));

        private static IEnumerator AfterFrames(int frames, Action action)
        {
            for (int i = 0; i < frames; i++) yield return null;
            action();
        }

        public static T GetOrAddComponent<T>(this GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}

namespace UnboundLib.Utils
{
    public class Card
    {
        public CardInfo cardInfo;
    }

    public static class CardManager
    {
        /// <summary>Keyed "__MODINITIALS__Card Title".</summary>
        public static readonly Dictionary<string, Card> cards = new Dictionary<string, Card>();
    }
}

namespace UnboundLib.Cards
{
    public abstract class CustomCard : MonoBehaviour
    {
        protected abstract string GetTitle();
        protected abstract string GetDescription();
        protected abstract CardInfo.Rarity GetRarity();
        protected abstract CardThemeColor.CardThemeColorType GetTheme();
        protected abstract CardInfoStat[] GetStats();
        protected abstract GameObject GetCardArt();
        public abstract string GetModName();
        public virtual void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block) { }
        public virtual void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }
        public virtual void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }

        public static void BuildCard<T>() where T : CustomCard => BuildCard<T>(null);

        /// <summary>
        /// Builds the card's (inactive) template GameObject, fills its CardInfo, lets the card set
        /// its template stats, registers it in CardManager, then hands the CardInfo to the callback.
        /// </summary>
        public static void BuildCard<T>(Action<CardInfo> callback) where T : CustomCard
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            CardInfo info = go.AddComponent<CardInfo>();
            Gun gun = go.AddComponent<Gun>();
            ApplyCardStats apply = go.AddComponent<ApplyCardStats>();
            CharacterStatModifiers stats = go.AddComponent<CharacterStatModifiers>();
            Block block = go.AddComponent<Block>();
            T card = go.AddComponent<T>();
            info.cardName = card.GetTitle();
            info.cardDescription = card.GetDescription();
            info.rarity = card.GetRarity();
            info.colorTheme = card.GetTheme();
            info.cardStats = card.GetStats();
            card.SetupCard(info, gun, apply, stats, block);
            CardManager.cards["__" + card.GetModName() + "__" + info.cardName] = new Card { cardInfo = info };
            callback?.Invoke(info);
        }
    }
}

namespace UnboundLib.GameModes
{
    public interface IGameModeHandler
    {
        int[] GetRoundWinners();
    }

    public static class GameModeManager
    {
        private static readonly Dictionary<string, List<Func<IGameModeHandler, IEnumerator>>> hooks = new Dictionary<string, List<Func<IGameModeHandler, IEnumerator>>>();

        public static void AddHook(string key, Func<IGameModeHandler, IEnumerator> hook)
        {
            if (!hooks.TryGetValue(key, out var list)) hooks[key] = list = new List<Func<IGameModeHandler, IEnumerator>>();
            list.Add(hook);
        }

        /// <summary>The game flow's call: runs every hook of the key to its end.</summary>
        public static void RunHooks(string key, IGameModeHandler handler)
        {
            if (!hooks.TryGetValue(key, out var list)) return;
            foreach (var hook in list.ToArray())
                for (IEnumerator run = hook(handler); run.MoveNext();) { }
        }
    }
}

namespace UnboundLib.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UnboundRPC : Attribute { }

    public static class NetworkingManager
    {
        /// <summary>Every peer is this process: the type's static [UnboundRPC] method of that name runs here once.</summary>
        public static void RPC(Type type, string methodName, params object[] data)
        {
            MethodInfo m = type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.IsDefined(typeof(UnboundRPC))) m.Invoke(null, data);
        }
    }
}
