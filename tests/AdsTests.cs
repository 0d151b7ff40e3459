/*
 * Checks the game's ads: the banner and video button at start, a rewarded video that finishes the
 * level and spares the next interstitial, one closed early, and an interstitial on a later level
 * change, reading printed lines and the screen dump.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Skip presses the button that shows a rewarded video; Tap, given after a win, moves to the
    /// next level.
    /// </summary>
    private const string Skip = "click 540 330", Tap = "click 540 960";

    [Fact]
    public void TheBannerShowsVideosAreFetchedAndALaterStartShowsAnInterstitial()
    {
        Play.Start();
        Assert.Contains("ad: banner shown", Play.Run("frames 5"));
        Assert.Contains("ad banner 150 px at the bottom", Engine.Dump());
        Assert.NotNull(Play.Line("Skip"));

        // Level 1 is played only after these 1800 frames, and the tap into level 2 is then
        // expected to show and close an interstitial.
        Play.Run("frames 1800");
        string printed = Play.Run(Play.Level1) + Play.Run("frames 100", Tap, "frames 5");
        Assert.Contains("\"LEVEL 2\"", Play.Line("Level"));
        Assert.Contains("ad: interstitial shown", printed);
        Assert.Contains("ad: interstitial closed", printed);
    }

    [Fact]
    public void AWatchedVideoPlaysTheLevelOutAndHoldsBackTheInterstitial()
    {
        Play.Start();
        Play.Run("net off", "frames 5");
        Assert.Null(Play.Line("Skip"));
        // Five frames off plus 1795 on make the same 1800 frames the first test waits.
        Play.Run("net on", "frames 1795");
        Assert.NotNull(Play.Line("Skip"));

        string printed = Play.Run(Skip, "frames 5");
        Assert.Contains("ad: rewarded video shown", printed);
        Assert.Contains("paused", Play.Line("Audio"));
        Assert.True(Play.Until("\"LEVEL 1 COMPLETED!\""));
        Assert.Contains("(off)", Play.Line("Input"));
        Assert.Contains("playing", Play.Line("Audio"));
        Assert.NotNull(Play.Line("Skip"));

        Assert.DoesNotContain("ad: interstitial", Play.Run("frames 100", Tap, "frames 5"));
        Assert.Contains("\"LEVEL 2\"", Play.Line("Level"));
    }

    [Fact]
    public void ATargetAutobuildCannotReachMovesOntoARingEdge()
    {
        Play.Start();
        Play.Run("frames 5", Skip, "frames 5");
        // x 2000 puts the lower target out of the build's reach; by the win its position must lie
        // within one pixel of some ring's right edge as projected to the screen.
        ScreenTarget lower = ScreenCollisionDetector.Instance.TargetPool[0];
        lower.transform.position = new Vector3(2000, 700);
        Assert.True(Play.Until("\"LEVEL 1 COMPLETED!\""));
        Camera cam = Camera.main;
        Assert.Contains(Object.FindObjectOfType<MeshDeform>().Loops, l => Vector2.Distance(cam.WorldToScreenPoint(l.RightEdge), lower.transform.position) < 1);
    }

    [Fact]
    public void AVideoClosedEarlyBuildsNothingAndHidesTheButton()
    {
        Play.Start();
        string printed = Play.Run("frames 5", "close-next-video", "net off", Skip, "frames 70");
        Assert.Contains("ad: rewarded video closed early", printed);
        Assert.Contains("audio: unpause", printed);
        Assert.Null(Play.Line("Skip"));
        Assert.Contains("mesh height 1 ", Play.Line("Clay"));
        Assert.Contains("\"LEVEL 1\"", Play.Line("Level"));
    }
}
