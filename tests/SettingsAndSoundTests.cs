/*
 * Checks the settings pane, whose toggles are saved as player settings and kept by a restart, the
 * music's turn through its tracks and its silence while muted, and the sounds and vibration of
 * matches in level 1.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SettingsAndSoundTests
{
    /// <summary>
    /// HeldVibrationTap presses and releases at one point over three steps, working the vibration
    /// toggle; Elsewhere clicks outside the pane to close it.
    /// </summary>
    private const string Gear = "click 1000 1840", SoundToggle = "click 540 1500", HeldVibrationTap = "drag 540 1300 540 1300 3", Elsewhere = "click 300 600";

    [Fact]
    public void TheSettingsPaneSavesTheTogglesAndKeepsThemAfterARestart()
    {
        Play.Start();
        Play.Run("frames 2", Gear);
        Assert.NotNull(Play.Line("Settings Pane"));
        Assert.Null(Play.Line("Gear"));

        Assert.Contains("audio: stop", Play.Run(SoundToggle));
        Play.Run(HeldVibrationTap);
        Assert.Equal(0, Play.Saved("Sound"));
        Assert.Equal(1, Play.Saved("Vibration"));
        Assert.NotNull(Play.Line("Settings Pane"));

        Play.Run(Elsewhere);
        Assert.Null(Play.Line("Settings Pane"));
        Assert.NotNull(Play.Line("Gear"));

        Play.Start(keepSettings: true);
        Assert.DoesNotContain("audio:", Play.Run("frames 2", Gear));
        // Sound shows on while its saved value is 0 and the audio is off, so here the toggle's on
        // state goes with muted sound.
        Assert.Contains("toggle on", Play.Line("Sound"));
        Assert.Contains("toggle on", Play.Line("Vibration"));
        Assert.Contains("(off)", Play.Line("Audio"));
    }

    [Fact]
    public void MusicFollowsTrackAfterTrackAndStopsWhileMuted()
    {
        Play.Start(seed: 5);
        int track = int.Parse(Regex.Match(Play.Run("frames 2"), @"audio: music track(\d)").Groups[1].Value);
        Assert.Contains($"audio: music track{(track + 1) % 3}", Play.Run("frames 600"));
        Assert.Contains($"audio: music track{(track + 2) % 3}", Play.Run("frames 600"));

        Play.Run(Gear, SoundToggle);
        Assert.DoesNotContain("audio:", Play.Run("frames 700"));
        // Three tracks turn in order every 600 frames; with track 1 that is 1, 2, 0, and unmuting
        // plays 1, the one after 0.
        Assert.Contains($"audio: music track{track}", Play.Run(SoundToggle));
    }

    [Fact]
    public void MatchesPlayTheirClipsInRowAndVibrate()
    {
        Play.Start();
        PlayerPrefs.SetInt("Vibration", 1);
        string printed = Play.Run(Play.Level1);
        string[] lines = printed.Split('\n').Select(l => l.Trim()).Where(l => l.Contains("one-shot") || l == "vibrate").ToArray();
        Assert.Equal(new[] { "audio: one-shot match0", "vibrate", "audio: one-shot match1", "vibrate", "audio: one-shot levelCompleted" }, lines);
    }
}
