/*
 * Drives the ad example scene's menu and screens by clicks on its GUI buttons and checks the log
 * and toast lines each action prints and the GUI the dump shows. Consent is asked at start and
 * again on returning to the menu, and Escape leads back to the menu.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SampleScreensTests
{
    // Screen points inside the sample screens' GUI buttons.
    private const string Interstitial = "click 540 1680", Banner = "click 540 1520", Rewarded = "click 540 1360", EditConsent = "click 540 100";
    /// <summary>
    /// The same spot presses Interstitial on the menu, Show on the interstitial screen and Fetch on
    /// the rewarded one, while Show on the rewarded screen shares Banner's spot.
    /// </summary>
    private const string ShowInterstitial = "click 540 1680", Fetch = "click 540 1680", Show = "click 540 1520", Back = "click 540 170";

    /// <summary>
    /// Counts lines equal to the text as a whole, an optional \r allowed; "log: A\r\nlog: A" gives
    /// 2.
    /// </summary>
    private static int Count(string printed, string line) => Regex.Matches(printed, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    [Fact]
    public void TheMenuAsksForConsentEditsItAndOpensEachScreen()
    {
        string printed = Play.Start("AdinCubeExample") + Play.Run("frames 2");
        Assert.Equal(1, Count(printed, "log: OnCompleteAskEvent: Accepted"));
        Assert.Equal(1, Count(printed, "toast: OnCompleteAskEvent: Accepted"));
        Assert.Equal(1, Count(Play.Run(EditConsent, "frames 2"), "log: OnCompleteEditEvent: Accepted"));

        Play.Run(Interstitial, "frames 1");
        Assert.Contains("gui label \"Interstitial\"", Engine.Dump());
        Play.Run("key Escape", "frames 2", Banner, "frames 1");
        Assert.Contains("gui label \"Banner\"", Engine.Dump());
        Play.Run("key Escape", "frames 2", Rewarded, "frames 1");
        Assert.Contains("gui label \"Rewarded video\"", Engine.Dump());

        // With the net off, going back to the menu asks for consent again and is expected to toast
        // a single NO_INTERNET error.
        printed = Play.Run("net off", "key Escape", "frames 2");
        Assert.Equal(1, Count(printed, "toast: OnErrorAsk: NO_INTERNET"));
        Assert.Equal(1, Count(Play.Run("net on", EditConsent, "frames 2"), "log: OnCompleteEditEvent: Accepted"));
    }

    [Fact]
    public void TheInterstitialScreenShowsTheCachedAdAndLogsItsEvents()
    {
        Play.Start("AdinCubeExample");
        Play.Run("frames 2", Interstitial, "frames 1");
        string printed = Play.Run(ShowInterstitial, "frames 4");
        // (?s) lets . cross line ends, so the pattern checks the order of events across the
        // printed lines.
        Assert.Matches("(?s)log: OnAdShown.*toast: OnAdShown.*log: OnAdHidden.*toast: OnAdHidden.*log: OnAdCached.*toast: OnAdCached", printed);
        Play.Run("key Escape", "frames 1");
        Assert.Contains("gui label \"Select your ad type\"", Engine.Dump());
    }

    [Fact]
    public void TheBannerScreenShowsABannerAndMovesBackAboveIt()
    {
        Play.Start("AdinCubeExample");
        string printed = Play.Run("frames 1", Banner, "frames 3");
        Assert.Matches("(?s)log: OnAdLoaded.*toast: OnAdLoaded.*log: OnAdShown.*toast: OnAdShown", printed);
        Assert.Contains("gui label \"Banner displayed.\"", Engine.Dump());
        // Back is expected to be drawn lower, at GUI y 1690, while the banner shows.
        Assert.Contains("gui button \"Back\" (x:40, y:1690,", Engine.Dump());

        Assert.Contains("ad: banner hidden", Play.Run(Back, "frames 1"));
        Assert.Contains("gui label \"Select your ad type\"", Engine.Dump());
        Assert.DoesNotContain("ad banner", Engine.Dump());
    }

    [Fact]
    public void TheRewardedScreenEnablesShowOnlyAfterAFetch()
    {
        Play.Start("AdinCubeExample");
        Play.Run("frames 1", Rewarded, "frames 1");
        // Rectangles here count y from the top and clicks from the bottom: on a 1920-pixel-high
        // screen the Show click at y 1520 is GUI y 400, inside 340 to 460.
        Assert.Contains("gui button \"Show\" (x:40, y:340, width:1000, height:120) disabled", Engine.Dump());
        // Pressing Show while disabled prints no log line.
        Assert.DoesNotContain("log:", Play.Run(Show, "frames 2"));

        Assert.Contains("toast: OnAdFetched", Play.Run(Fetch, "frames 1"));
        Assert.DoesNotContain("\"Show\" (x:40, y:340, width:1000, height:120) disabled", Engine.Dump());
        string printed = Play.Run(Show, "frames 70");
        Assert.Matches("(?s)toast: OnAdShown.*toast: OnAdCompleted.*toast: OnAdHidden", printed);
        Assert.Contains("\"Show\" (x:40, y:340, width:1000, height:120) disabled", Engine.Dump());

        Assert.Contains("toast: OnFetchError: NO_INTERNET", Play.Run("net off", Fetch, "frames 1"));
        Assert.Contains("\"Show\" (x:40, y:340, width:1000, height:120) disabled", Engine.Dump());
    }
}
