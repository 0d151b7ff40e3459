// Stand-in for the AdinCube ad SDK: no ad service is reached. Ads "load" and "show" on later
// frames, as the real SDK's results do, and fail while Application.internetReachability is
// NotReachable. AdinCubeUser is the host's side: what the user answers and does.
using System;
using System.Reflection;
using UnityEngine;

public static class AdinCube
{
    private const string NoInternet = "NO_INTERNET";
    private const string NotReady = "NO_AD_READY";

    private static bool Online => Application.internetReachability != NetworkReachability.NotReachable;

    public static void SetAndroidAppKey(string appKey)
    {
    }

    public static void SetIOSAppKey(string appKey)
    {
    }

    public static void NativeLog(string message) => Console.WriteLine("log: " + message);

    /// <summary>
    /// What the SDK shows over the game: printed as it shows, and in the screen dump.
    /// </summary>
    private static void Shows(string ad) => Console.WriteLine("ad: " + ad);

    internal static string Describe() => Banner.shown ? $"ad banner {Banner.GetHeight()} px at the bottom" : null;
    public static void NativeToast(string message) => Console.WriteLine("toast: " + message);

    /// <summary>
    /// Raises the named static event of an event manager, if anything listens.
    /// </summary>
    private static void Raise(Type manager, string name, params object[] args)
    {
        var handlers = (Delegate)manager.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        handlers?.DynamicInvoke(args);
    }

    /// <summary>
    /// On a later frame: then, with whether the network was reachable at the call, and the done
    /// event, or the error event where it was not.
    /// </summary>
    private static void Result(Type manager, string done, string error, Action<bool> then)
    {
        bool online = Online;
        Engine.Later(1, () =>
        {
            then(online);
            Raise(manager, online ? done : error, online ? new object[0] : new object[] { NoInternet });
        });
    }

    /// <summary>
    /// The SDK as at a new start of the program: nothing cached or shown, no listeners.
    /// </summary>
    internal static void Reset()
    {
        foreach (Type manager in new[] { typeof(AdinCubeInterstitialEventManager), typeof(AdinCubeBannerEventManager), typeof(AdinCubeRewardedEventManager), typeof(AdinCubeUserConsentEventManager) })
        {
            foreach (FieldInfo f in manager.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                f.SetValue(null, null);
            }
        }
        Interstitial.cached = Banner.loaded = Banner.shown = Banner.wanted = Rewarded.ready = false;
        AdinCubeUser.ClosesNextVideoEarly = false;
        AdinCubeUser.ConsentAnswer = UserConsent.Answer.Accepted;
    }

    public static class Interstitial
    {
        internal static bool cached;
        private static Type Events => typeof(AdinCubeInterstitialEventManager);

        /// <summary>
        /// Caches an ad.
        /// </summary>
        public static void Init() => Result(Events, "OnAdCached", "OnError", online => cached = online);

        public static bool IsReady() => cached;

        /// <summary>
        /// Shows the cached ad; the user closes it, and the next one is cached.
        /// </summary>
        public static void Show()
        {
            if (!cached)
            {
                Engine.Later(1, () => Raise(Events, "OnError", NotReady));
                return;
            }
            cached = false;
            Engine.Later(1, () =>
            {
                Shows("interstitial shown");
                Raise(Events, "OnAdShown");
            });
            Engine.Later(2, () =>
            {
                Shows("interstitial closed");
                Raise(Events, "OnAdHidden");
                Init();
            });
        }
    }

    public static class Banner
    {
        internal static bool loaded, shown, wanted;
        private static Type Events => typeof(AdinCubeBannerEventManager);

        public enum Size
        {
            AUTO
        }

        public enum Position
        {
            BOTTOM
        }

        public static void Load(Size size, Position position) => Load(null);

        private static void Load(Action then)
        {
            Result(Events, "OnAdLoaded", "OnError", online =>
            {
                loaded = online;
                if (online)
                {
                    then?.Invoke();
                }
            });
        }

        /// <summary>
        /// Loads first where needed.
        /// </summary>
        public static void Show(Size size, Position position)
        {
            wanted = true;
            Action show = () => Engine.Later(1, () =>
            {
                if (wanted)
                {
                    shown = true;
                    Shows("banner shown");
                    Raise(Events, "OnAdShown");
                }
            });
            if (loaded)
            {
                show();
            }
            else
            {
                Load(show);
            }
        }

        public static void Hide()
        {
            if (shown)
            {
                Shows("banner hidden");
            }
            wanted = shown = false;
        }

        /// <summary>
        /// 50 dp at the screen's density (a phone 360 dp wide) while shown; 0 while none shows.
        /// </summary>
        public static int GetHeight() => shown ? Mathf.RoundToInt(50 * Screen.width / 360f) : 0;
    }

    public static class Rewarded
    {
        /// <summary>
        /// Frames a video plays before the user closes it.
        /// </summary>
        private const int VideoFrames = 60;

        internal static bool ready;
        private static Type Events => typeof(AdinCubeRewardedEventManager);

        public static void Fetch() => Result(Events, "OnAdFetched", "OnFetchError", online => ready |= online);

        public static bool IsReady() => ready;

        /// <summary>
        /// The video shows, plays to its end unless the user closes it early, and hides.
        /// </summary>
        public static void Show()
        {
            if (!ready)
            {
                Engine.Later(1, () => Raise(Events, "OnError", NotReady));
                return;
            }
            ready = false;
            bool early = AdinCubeUser.ClosesNextVideoEarly;
            AdinCubeUser.ClosesNextVideoEarly = false;
            Engine.Later(1, () =>
            {
                Shows("rewarded video shown");
                Raise(Events, "OnAdShown");
            });
            Engine.Later(VideoFrames, () =>
            {
                Shows(early ? "rewarded video closed early" : "rewarded video watched to the end");
                if (!early)
                {
                    Raise(Events, "OnAdCompleted");
                }
                Raise(Events, "OnAdHidden");
            });
        }
    }

    public static class UserConsent
    {
        public enum Answer
        {
            Accepted,
            Declined
        }

        public static void Ask() => Complete("OnAskCompleted", "OnAskError");
        public static void Edit() => Complete("OnEditCompleted", "OnEditError");

        private static void Complete(string completed, string error)
        {
            bool online = Online;
            Answer answer = AdinCubeUser.ConsentAnswer;
            Engine.Later(1, () => Raise(typeof(AdinCubeUserConsentEventManager), online ? completed : error, online ? (object)answer : NoInternet));
        }
    }
}

/// <summary>
/// The user's side of the ads, set by the host or a test.
/// </summary>
public static class AdinCubeUser
{
    public static bool ClosesNextVideoEarly { get; set; }
    public static AdinCube.UserConsent.Answer ConsentAnswer { get; set; } = AdinCube.UserConsent.Answer.Accepted;
}

public static class AdinCubeInterstitialEventManager
{
    public static event Action OnAdCached, OnAdShown, OnAdClicked, OnAdHidden;
    public static event Action<string> OnError;
}

public static class AdinCubeBannerEventManager
{
    public static event Action OnAdLoaded, OnAdShown, OnAdClicked;
    public static event Action<string> OnError;
}

public static class AdinCubeRewardedEventManager
{
    public static event Action OnAdFetched, OnAdShown, OnAdCompleted, OnAdClicked, OnAdHidden;
    public static event Action<string> OnFetchError, OnError;
}

public static class AdinCubeUserConsentEventManager
{
    public static event Action<AdinCube.UserConsent.Answer> OnAskCompleted, OnEditCompleted;
    public static event Action<string> OnAskError, OnEditError;
}
