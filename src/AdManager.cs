/*
 * Wraps the AdinCube SDK: it shows a bottom banner once one loads, shows interstitials on game
 * start with a cooldown, and keeps a rewarded video fetched while the internet manager reports a
 * connection. SDK rewarded callbacks only set flags, and Update turns them into
 * EventOnRewardedWatched or EventOnRewardedClosed, then fetches again. Update also raises
 * EventOnRewardedLoaded when a fetch started here becomes ready. The interstitial cooldown counts
 * from the last interstitial close or the last completed rewarded video.
 */
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
	[Header("SDK Settings")]
    [SerializeField] private string androidAppKey = "YOUR_ANDROID_APP_KEY";
	[SerializeField] private string iosAppKey = "YOUR_IOS_APP_KEY";

	[Header("Settings")]
	[SerializeField] private float showInterstitialInterval = 30f;
	private float lastInterstitialTime = 0f;
	/// <summary>
	/// Frame of the last interstitial Show call, so a second game-start event in that same frame
	/// shows nothing.
	/// </summary>
	private int interstitialWasShownInFrame = 0;
	/// <summary>
	/// Pending rewarded outcome, set by SDK callbacks and consumed in Update; wasVideoWatched marks
	/// it as a completed view rather than a plain close.
	/// </summary>
	private bool resolveVideoResult = false;
	private bool wasVideoWatched = false;
	private bool isFirstStartGame = true;
	private bool isLoadingRewarded = false;

	public bool HasRewarded { get => AdinCube.Rewarded.IsReady (); }

	public event System.Action EventOnRewardedWatched;
	public event System.Action EventOnRewardedClosed;
	public event System.Action EventOnRewardedLoaded;
	public event System.Action EventOnStartRewarded;

	protected override void Awake ()
	{
		base.Awake ();

		Singleton<GameManager>.Instance.EventOnStartGame += ShowInterstitial;
		Singleton<InternetManager>.Instance.EventOnInternetAvaliable += FetchRewarded;
	}

	private void Start ()
	{
		AdinCube.SetAndroidAppKey (androidAppKey);

		// Initialize interstitial ads
		AdinCube.Interstitial.Init ();
		// Subscribe to when the interstitial is closed
		AdinCubeInterstitialEventManager.OnAdHidden += OnInterstitialClosed;


		// Initialize banner ads
		AdinCube.Banner.Load (AdinCube.Banner.Size.AUTO, AdinCube.Banner.Position.BOTTOM);
		// Subscribe to when the banner is loaded
		AdinCubeBannerEventManager.OnAdLoaded += () =>
		{
			// Show the banner
			AdinCube.Banner.Show(AdinCube.Banner.Size.AUTO, AdinCube.Banner.Position.BOTTOM);
		};

		// Initialize rewarded ads
		// Subscribe to whenever a user finishes a rewarded ad and is rewarded
		AdinCubeRewardedEventManager.OnAdCompleted += () => {
			wasVideoWatched = true;
			resolveVideoResult = true;
		};
		// Subscribe to whenever the rewarded ad is hidden
		AdinCubeRewardedEventManager.OnAdHidden += () => {
			resolveVideoResult = true;
		};

		// A failed fetch retries at once only while connected; otherwise FetchRewarded runs later
		// from EventOnInternetAvaliable.
		AdinCubeRewardedEventManager.OnFetchError += str => 
		{
			TryFetchRewarded ();
		};

		TryFetchRewarded ();
	}

	void FetchRewarded ()
	{
		if (!AdinCube.Rewarded.IsReady ()) 
		{
			AdinCube.Rewarded.Fetch ();
			isLoadingRewarded = true;
		}
	}

	void TryFetchRewarded ()
	{
		if (Singleton<InternetManager>.Instance.IsInternetAvaliable) 
		{
			FetchRewarded ();
		}
	}

	void OnRewardedCompleted ()
	{
		EventOnRewardedWatched?.Invoke ();
		TryFetchRewarded ();
	}

	void OnRewardedClosed ()
	{
		EventOnRewardedClosed?.Invoke ();
		TryFetchRewarded ();
	}
		
	public void ShowRewarded()
	{
		EventOnStartRewarded?.Invoke ();
		AdinCube.Rewarded.Show();
	}
		
	void ShowInterstitial ()
	{
		// The first game start never shows an interstitial. Later ones need a new frame, a gap
		// above showInterstitialInterval and a ready ad: with lastInterstitialTime 10 and
		// Time.time 45, 35 > 30 shows it.
		if (!isFirstStartGame) 
		{
			if (Time.frameCount != interstitialWasShownInFrame) {
				if (Time.time - lastInterstitialTime > showInterstitialInterval) {
					if (AdinCube.Interstitial.IsReady ()) {
						interstitialWasShownInFrame = Time.frameCount;
						AdinCube.Interstitial.Show ();
					}
				}
			}
		} 
		else 
		{
			isFirstStartGame = false;
		}
	}

	void OnInterstitialClosed()
	{
		lastInterstitialTime = Time.time;
	}

	private void Update ()
	{
		if (resolveVideoResult) {
			if (wasVideoWatched) {
				OnRewardedCompleted ();
				wasVideoWatched = false;
				// A completed rewarded video also restarts the interstitial cooldown.
				lastInterstitialTime = Time.time;
			} else {
				OnRewardedClosed ();
			}
			resolveVideoResult = false;
		}
		// Raises EventOnRewardedLoaded once per fetch that FetchRewarded started, on the first
		// frame the ad is ready.
		if (isLoadingRewarded && AdinCube.Rewarded.IsReady ()) 
		{
			isLoadingRewarded = false;
			EventOnRewardedLoaded?.Invoke ();
		}
	}
}
