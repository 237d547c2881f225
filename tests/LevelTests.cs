/*
 * Drives the example level through Level's text commands and checks its objects, prefs and log.
 * Each test begins on the base class's freshly built level and its own prefs file; Restart plays a
 * new session on the same prefs, which is how saved PBs, volumes and rebinds are checked. The wait
 * command turns seconds into frames at 60 a second, so the waits below are frame counts.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The death zone, the finish, the timer, pause, volume, rebinds, the LORVAREL button, the safe area and the menu camera.
public class LevelTests : LevelTest
{
    /// <summary>
    /// Null when the mixer holds no masterVolume value, which lets SavedVolumeZeroIsNotApplied tell
    /// an unapplied value from 0.
    /// </summary>
    static float? Volume() => Get<SettingsHandler>("Settings").master.GetFloat("masterVolume", out var value) ? value : null;

    [Fact]
    public void DeathZonePlaysADeathSoundAndRestartsAfterDelay()
    {
        Run("wait 3", "touch TodesTag");
        Assert.Equal(1, Logged("Jetzt: '0'") + Logged("Jetzt: '1'"));
        Assert.True(Playing("Death1") ^ Playing("Death2"));
        // 36.9 s after the touch the countdown is still blank; 0.1 s more, six frames, and it
        // shows 3 again, so the level restarts inside that window.
        Run("wait 36.9");
        Assert.Equal("", Text("Countdown"));
        Run("wait 0.1");
        Assert.Equal("3", Text("Countdown"));
    }

    [Fact]
    public void FinishStopsTheRunAndSavesThePB()
    {
        Run("wait 4.5", "touch Goal");
        Assert.True(Playing("Disco"));
        Assert.False(Playing("Music") || Get<PlayerController>("Player").canMove);
        var time = TimerTime;
        Run("wait 1");
        // The timer stops at the finish: a second later it reads the same, and that exact value
        // was logged as the new PB.
        Assert.Equal(time, TimerTime);
        Assert.Equal(1, Logged("Neuer PB: " + time));
        var pb = Text("Timmah", 1);
        Assert.StartsWith("PB: 00:01:", pb);
        Restart();
        Assert.Equal(pb, Text("Timmah", 1));
    }

    [Fact]
    public void SlowerFinishKeepsThePB()
    {
        Run("wait 4", "touch Goal");
        var pb = Text("Timmah", 1);
        Restart();
        // The second finish comes a second later, so its time is worse and the first PB stays.
        Run("wait 5", "touch Goal");
        Assert.Equal(1, Logged("PB nicht gespeichert."));
        Assert.Equal(pb, Text("Timmah", 1));
    }

    [Fact]
    public void TimerShowsMinutesSecondsMillisecondsAndResets()
    {
        Assert.Equal("PB: --:--:---", Text("Timmah", 1));
        Run("wait 64.5");
        // The run starts after the three-second countdown, so 64.5 s of waiting leaves about 61.5
        // s on the timer: minutes 01, seconds 01, milliseconds between 400 and 599.
        Assert.Matches("^01:01:[45][0-9][0-9]$", Text("Timmah"));
        Run("press escape", "call Timmah ResetTimer");
        Assert.Equal("00:00:000", Text("Timmah"));
    }

    [Fact]
    public void EscapePausesAndEscapeAgainResumes()
    {
        Run("wait 4", "press escape");
        Assert.True(Obj("PauseMenu").activeSelf);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        var (time, position) = (TimerTime, PlayerPosition);
        Run("hold w", "wait 0.5");
        Assert.Equal((time, position), (TimerTime, PlayerPosition));
        Run("press escape", "wait 0.5");
        Assert.False(Obj("PauseMenu").activeSelf);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
        Assert.True(TimerTime > time && PlayerPosition.z > position.z);
    }

    [Fact]
    public void PausingClosesTheOpenSettingsMenu()
    {
        Run("press escape", "call PauseRoot SetActive false", "call SettingsMenu SetActive true", "press escape", "press escape");
        Assert.False(Obj("SettingsMenu").activeSelf);
        Assert.True(Obj("PauseRoot").activeSelf);
    }

    [Fact]
    public void VolumeGoesToTheMixerAndComesBack()
    {
        Run("call Settings ChangeMasterVolume -20");
        Assert.Equal(-20, Volume());
        Restart();
        Assert.Equal(-20, Volume());
        Assert.Equal(-20, Get<Slider>("VolumeSlider").value);
    }

    [Fact]
    public void SavedVolumeZeroIsNotApplied()
    {
        Run("call Settings ChangeMasterVolume 0");
        Restart();
        Assert.Null(Volume());
    }

    [Fact]
    public void RebindsComeFromPrefsRoundTripAndReset()
    {
        Engine.Quit();
        PlayerPrefs.SetString("rebinds", "{\"bindings\":[{\"action\":\"PlayerBase/Reset\",\"binding\":\"<Keyboard>/r\",\"path\":\"<Keyboard>/x\"}]}");
        PlayerPrefs.Save();
        Restart();
        Run("press r");
        Assert.Equal(0, Logged("Total Deaths"));
        Run("press x");
        // Log counts add up across restarts, since the test keeps one log; after ResetAllBindings
        // the saved list is empty and r's death is the second.
        Assert.Equal(1, Logged("Total Deaths: 1"));
        var rebinds = PlayerPrefs.GetString("rebinds");
        Restart();
        Assert.Equal(rebinds, PlayerPrefs.GetString("rebinds"));
        Run("call Settings ResetAllBindings");
        Restart();
        Assert.Equal("{\"bindings\":[]}", PlayerPrefs.GetString("rebinds"));
        Run("press r");
        Assert.Equal(1, Logged("Total Deaths: 2"));
    }

    [Fact]
    public void LorvarelButtonHoversPressesAndReleases()
    {
        string State() => $"{Get<Image>("Resume").sprite.name} {Get<TMPro.TMP_Text>("Resume").color} {Obj("Resume").transform.position.y}";
        Run("hover Resume");
        // The state is sprite name, text colour and height: hover gives black text at 0, a held
        // left button white text 6 units lower.
        Assert.Equal("hover RGBA(0.000, 0.000, 0.000, 1.000) 0", State());
        Run("hold leftButton");
        Assert.Equal("press RGBA(1.000, 1.000, 1.000, 1.000) -6", State());
        Assert.True(Playing("ButtonDown"));
        Run("release leftButton");
        Assert.Equal("hover RGBA(0.000, 0.000, 0.000, 1.000) 0", State());
        Assert.True(Playing("ButtonUp"));
        Run("leave Resume");
        Assert.Equal("default", Get<Image>("Resume").sprite.name);
        Get<LORVARELButton>("Resume").isEnabled = false;
        // wait 0 runs one frame, enough for the button to show the disabled sprite and turn its
        // Button off.
        Run("wait 0");
        Assert.Equal("disabled", Get<Image>("Resume").sprite.name);
        Assert.False(Get<Button>("Resume").interactable);
        var icon = new GameObject("Icon");
        icon.AddComponent<Button>();
        icon.AddComponent<Image>();
        icon.AddComponent<RectTransform>();
        var iconButton = icon.AddComponent<LORVARELButton>();
        (iconButton.isIconButton, iconButton.buttonIcon) = (true, new GameObject("IconImage").AddComponent<Image>());
        Run("wait 0");
        Assert.Equal("RGBA(0.000, 0.000, 0.000, 1.000)", iconButton.buttonIcon.color.ToString());
    }

    [Fact]
    public void SafeAreaFitsTheScreenCut()
    {
        Restart("-screen-width", "960", "-screen-height", "540", "-safe-area", "10,20,940,500");
        var panel = Get<RectTransform>("SafeArea");
        // A 960 by 540 screen against the 1920 by 1080 canvas scales by 2: the 10,20 cut at the
        // bottom left gives offsets 20,40, and the 960-950=10 and 540-520=20 left at the top right
        // give -20,-40.
        Assert.Equal("(20.00, 40.00) (-20.00, -40.00)", $"{panel.offsetMin} {panel.offsetMax}");
        Assert.Equal("(1920.00, 1160.00)", Get<CanvasScaler>("Canvas").referenceResolution.ToString());
    }

    [Fact]
    public void CameraMoverEasesTowardPlayerCamera()
    {
        Obj("PlayerCamera").transform.rotation = Quaternion.Euler(0, 90, 0);
        var start = Obj("MenuCamera").transform.position;
        Run("wait 0");
        var menu = Obj("MenuCamera").transform;
        // One frame moves the camera 5/60 of the way toward the player camera at the origin and
        // turns it about 90 × 5/60 = 7.5 degrees toward its 90 degree yaw.
        Assert.Equal(Vector3.Lerp(start, Vector3.zero, 5f / 60).ToString(), menu.position.ToString());
        Assert.InRange(menu.eulerAngles.y, 6, 8);
    }
}
