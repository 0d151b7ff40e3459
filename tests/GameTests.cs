/*
 * Plays the main game scene end to end: a level won by drags, the saved level across a restart,
 * the theme colours and clay tiling, the table's spin, the screenshot key and the touch marker.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void PlayALevelWithDragsThenTapForTheNext()
    {
        Play.Start();
        // Level1 without its last 200 frames; the wait below then finds the connector animation
        // and the target turned green.
        Play.Run(Play.Level1.Take(4).ToArray());
        Assert.Contains("\"LEVEL 1\"", Play.Line("Level"));
        Assert.Equal(2, Engine.Dump().Split('\n').Count(l => l.Contains("Target(Clone)")));
        Assert.True(Play.Until("animation connectorEnable", 300));
        Assert.Contains("color RGBA(0, 1, 0, 1)", Play.Line("Target(Clone)"));

        Assert.True(Play.Until("\"LEVEL 1 COMPLETED!\""));
        Assert.NotNull(Play.Line("HUD"));
        Assert.Contains("particles playing", Play.Line("VFX"));
        Assert.Equal(2, Play.Saved("Level"));
        // A tap right as the completion text shows and a later drag leave the level text as it was
        // and the clay's height at 1.59; the same tap after 100 frames moves on.
        Play.Run("click 540 960", "drag 540 500 540 1700 20", "frames 100");
        Assert.Contains("\"LEVEL 1 COMPLETED!\"", Play.Line("Level"));
        Assert.Contains("mesh height 1.59", Play.Line("Clay"));

        Play.Run("click 540 960", "frames 1");
        Assert.Contains("\"LEVEL 2\"", Play.Line("Level"));
        Assert.Null(Play.Line("HUD"));
        Assert.Equal(3, Engine.Dump().Split('\n').Count(l => l.Contains("Target(Clone)")));

        // A restart on the same settings file opens at the saved level 2.
        Play.Start(keepSettings: true);
        Play.Run("frames 1");
        Assert.Contains("\"LEVEL 2\"", Play.Line("Level"));
    }

    [Fact]
    public void EachStartTakesAThemeAndTheTilingFollowsTheHeight()
    {
        Play.Start(seed: 3);
        Play.Run("frames 1");
        // The private themes array is read by reflection so that one theme must match all three
        // materials at once.
        var themes = (Theme[])typeof(ThemeController).GetField("themes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UnityEngine.Object.FindObjectOfType<ThemeController>());
        Assert.Contains(themes, t => Play.Line("Clay").Contains($"_TopColor {t.clayTop} _BottomColor {t.clayBottom}")
            && Play.Line("Background").Contains($"_TopColor {t.bgTop} _BottomColor {t.bgBottom}")
            && Play.Line("Table").Contains($"_Color {t.table0} _Color1 {t.table1}"));

        Play.Run("drag 540 500 540 1700 20", "frames 200");
        Assert.Contains("mesh height 1.59", Play.Line("Clay"));
        Assert.Contains("_BumpMap scale (1, 1.59)", Play.Line("Clay"));
    }

    [Fact]
    public void TheTableTurnsAroundYAtItsSpeed()
    {
        Play.Start();
        Play.Run("frames 1");
        Transform table = UnityEngine.Object.FindObjectOfType<Table>().transform;
        float y = table.eulerAngles.y;
        Play.Run("frames 15");
        // 15 frames turn the table 90 degrees about y, 6 per frame here; the modulo keeps the
        // expected angle within 0 to 360.
        Assert.Equal((y + 90) % 360, table.eulerAngles.y, 2);
        Assert.Equal(0, table.eulerAngles.x, 2);
    }

    [Fact]
    public void KeySWritesAScreenshotNamedFromTheDateAndTime()
    {
        Play.Start();
        string folder = Directory.CreateTempSubdirectory().FullName, start = Directory.GetCurrentDirectory();
        // The screenshot goes to the current folder, so a fresh temporary folder is made current
        // and the old one restored even if the run throws.
        Directory.SetCurrentDirectory(folder);
        try
        {
            Play.Run("frames 1", "key S");
        }
        finally
        {
            Directory.SetCurrentDirectory(start);
        }
        DateTime now = DateTime.Now;
        string shot = Directory.GetFiles(folder).Single();
        Assert.Matches($@"^{now.Year}_{now.Month}_{now.Day}_\d+_\d+_\d+_\d+\.png$", Path.GetFileName(shot));
        byte[] png = File.ReadAllBytes(shot);
        Assert.Equal(new byte[] { 137, 80, 78, 71, 0, 0, 4, 56, 0, 0, 7, 128 }, png.Take(4).Concat(png.Skip(16).Take(8)));
    }

    [Fact]
    public void TheTouchMarkerGoesToTheTouchedPoint()
    {
        Play.Start();
        Play.Run("frames 2");
        Engine.SetPointer(new Vector2(800, 700), true);
        Engine.Frame();
        Engine.SetPointer(new Vector2(820, 700), true);
        Engine.Frame();
        // The pointer positions are pixels, so the marker is expected within 20 pixels of the
        // stretch from 800 to 820 on x and of 700 on y.
        Vector3 touch = UnityEngine.Object.FindObjectOfType<TouchPoint>().transform.position;
        Assert.InRange(touch.x, 780, 840);
        Assert.InRange(touch.y, 680, 720);
    }
}
