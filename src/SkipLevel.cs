/*
 * Skip-level button that starts hidden and appears when AdManager reports a rewarded ad loaded.
 * Pressing it shows that ad and raises EventOnAutoBuild only if the ad is watched to completion.
 * Each press subscribes to the watched and closed events, and whichever fires first unsubscribes
 * both. The button then hides itself if no further rewarded ad is ready.
 */
using UnityEngine;
using UnityEngine.UI;



public class SkipLevel : Singleton<SkipLevel>
{
    public event System.Action EventOnAutoBuild;

    protected override void Awake()
    {
        Singleton<AdManager>.Instance.EventOnRewardedLoaded += Enable;
    }

    private void Start()
    {
        Disable();
    }

    private void Enable()
    {
        gameObject.SetActive(true);
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SkipButtonHandler()
    {
        Singleton<AdManager>.Instance.EventOnRewardedClosed += AfterRewarded;
        Singleton<AdManager>.Instance.EventOnRewardedWatched += OnRewardedWatched;
        Singleton<AdManager>.Instance.ShowRewarded();
    }

    private void OnRewardedWatched()
    {
        EventOnAutoBuild?.Invoke();
        AfterRewarded();
    }

    private void AfterRewarded()
    {
        Singleton<AdManager>.Instance.EventOnRewardedClosed -= AfterRewarded;
        Singleton<AdManager>.Instance.EventOnRewardedWatched -= OnRewardedWatched;

        if (!Singleton<AdManager>.Instance.HasRewarded)
        {
            Disable();
        }
    }
}
