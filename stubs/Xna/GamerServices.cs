// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices), Xbox LIVE's sign-in,
// presence and marketplace: nobody is signed in, the marketplace refuses, and the game is a trial
// (unpaid), which only a test's own call may change.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode { AtMenu, EnteringNewMenu, DifficultyEasy, DifficultyMedium, DifficultyHard }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class GamerProfile
    {
        public Texture2D GamerPicture { get; internal set; }
    }

    public class SignedInGamerCollection
    {
        /// <summary>
        /// Every pad gives null here, as if nobody were signed in; XNA gives the gamer signed in on
        /// that pad.
        /// </summary>
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer() { }

        public GamerPresence Presence { get; } = new GamerPresence();

        public GamerProfile GetProfile() { return new GamerProfile(); }
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;
        /// <summary>
        /// Always false here, so the Guide never seems open, unlike XNA while the Guide is shown.
        /// </summary>
        public static bool IsVisible { get { return false; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly) { }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new InvalidOperationException("No signed-in profile can reach the marketplace.");
        }

        /// <summary>Completes at once with the local device.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = Task.CompletedTask;
            callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result) { return new StorageDevice(); }
    }
}
