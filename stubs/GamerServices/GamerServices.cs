// Stand-in for XNA's GamerServices (Xbox LIVE sign-in, marketplace and trial licence), written
// from this game's calls. Sign-in and billing services are not rebuilt: nobody is ever signed in,
// the guide never opens, and the game is always a trial, whatever SimulateTrialMode says.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class GamerServicesDispatcher
    {
        public static bool IsInitialized { get; private set; }
        public static IntPtr WindowHandle { get; set; }

        public static void Initialize(IServiceProvider serviceProvider)
        {
            IsInitialized = true;
        }

        public static void Update()
        {
        }
    }

    public class GamerServicesNotAvailableException : Exception
    {
    }

    public static class Guide
    {
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>Unpaid: no purchase can be made here.</summary>
        public static bool IsTrialMode
        {
            get { return true; }
        }

        public static bool SimulateTrialMode { get; set; }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
        }
    }

    public enum GamerPrivilegeSetting
    {
        Blocked,
        FriendsOnly,
        Everyone
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
        public GamerPrivilegeSetting AllowCommunication { get; internal set; }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        private SignedInGamer()
        {
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get; private set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    /// <summary>No one signs in, so it stays empty.</summary>
    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        private readonly List<SignedInGamer> gamers = new List<SignedInGamer>();

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers.Find(gamer => gamer.PlayerIndex == index); }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return gamers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
