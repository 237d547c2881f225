/*
 * Checks the player's side of the level through the same commands: countdown and run start,
 * movement, noclip, the HUD, training slots, the ghost, reset and the input handler's flags.
 * Positions and times are checked as ranges or prefixes, the slot tests read the prefs the game
 * writes, and SavedSlotComesBackInANewSession uses Restart to cross a session.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The run's start, movement, noclip, the HUD, training slots, the ghost, the reset key and the input handler.
public class PlayerTests : LevelTest
{
    [Fact]
    public void RunStartsAfterCountdownWithMusicMovementAndTimer()
    {
        // Each second of the countdown shows its number and colour, 3 green, 2 yellow, 1 red;
        // music and movement begin only at GO.
        string Countdown() => Text("Countdown") + " " + Get<TMPro.TMP_Text>("Countdown").color;
        Assert.Equal("3 RGBA(0.412, 1.000, 0.000, 1.000)", Countdown());
        Assert.True(Playing("GameStart"));
        Run("wait 1");
        Assert.Equal("2 RGBA(1.000, 1.000, 0.000, 1.000)", Countdown());
        Run("wait 1");
        Assert.Equal("1 RGBA(1.000, 0.000, 0.000, 1.000)", Countdown());
        Assert.False(Playing("Music") || Get<PlayerController>("Player").canMove);
        Run("wait 1");
        Assert.Equal("GO", Text("Countdown"));
        Assert.True(Playing("Music") && Get<PlayerController>("Player").canMove);
        Run("wait 1");
        Assert.Equal("", Text("Countdown"));
        Assert.InRange(TimerTime, 0.95f, 1.05f);
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        (comma.NumberFormat.NumberDecimalSeparator, comma.NumberFormat.NumberGroupSeparator) = (",", ".");
        // Under a culture with a comma decimal the wait is still read as half a second, since
        // Number uses the invariant culture, and the timer moves on by 0.5.
        CultureInfo.CurrentCulture = comma;
        Run("wait 0.5");
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.InRange(TimerTime, 1.45f, 1.55f);
    }

    [Fact]
    public void PlayerWalksSprintsJumpsFallsAndLooks()
    {
        Run("wait 3", "hold w", "wait 1");
        // One second of walking after the countdown reaches z between 10 and 10.5; the jump sound
        // and a height of 4 to 6 show a jump during it.
        Assert.InRange(PlayerPosition.z, 10, 10.5);
        Assert.True(Playing("Jump"));
        Assert.InRange(PlayerPosition.y, 4, 6);
        Run("hold leftShift", "wait 1");
        Assert.InRange(PlayerPosition.z, 25, 26);
        Run("mouse 10 100");
        // A mouse delta of (10, 100) is expected to read as pitch -45 and yaw 20.
        Assert.Equal("ang: -45.00, 20.00, 0.00", Text("ShowPos", 1));
    }

    [Fact]
    public void NoclipFliesAtScrolledSpeedUntilToggledBack()
    {
        Run("press v", "scroll 0.5", "hold space", "wait 1", "release space");
        // A scroll of 0.5 is expected to set speed 15, so a second of rising gives 15 units and
        // half a second down takes off 7.5.
        Assert.Equal(1, Logged("Noclip Speed: 15.0"));
        Assert.InRange(PlayerPosition.y, 15, 15.5);
        Run("hold leftCtrl", "wait 0.5", "release leftCtrl");
        Assert.InRange(PlayerPosition.y, 7.5, 8);
        Run("press v", "wait 0.5");
        Assert.True(Get<CharacterController>("Player").enabled);
        Assert.InRange(PlayerPosition.y, 4, 7);
    }

    [Fact]
    public void NoclipSpeedStaysWithinOneToHundred()
    {
        Run("press v", "scroll 100", "scroll -100");
        Assert.Equal(1, Logged("Noclip Speed: 100.0"));
        Assert.Equal(1, Logged("Noclip Speed: 1.0"));
    }

    [Fact]
    public void HudShowsPositionVelocityAndDeathsUntilHidden()
    {
        Run("wait 3", "hold d", "wait 0.5");
        Assert.StartsWith("pos: 5.17, ", Text("ShowPos"));
        Assert.StartsWith("vel: 10.00 (10.00, ", Text("ShowPos", 2));
        Assert.Equal("Tode: 0", Text("DeathText"));
        Run("call Player SetShowPos false");
        Assert.False(Obj("ShowPos").activeSelf);
        Run("call Player SetShowPos true");
        Assert.True(Obj("ShowPos").activeSelf);
    }

    [Fact]
    public void TrainingSlotSavesAndRespawnsWithSegmentTime()
    {
        Run("wait 3", "press 2", "press f");
        Assert.Equal(1, Logged("Saved to Slot 2"));
        // Slot 2 is stored under slot1_ keys, so slot numbers are one higher than the index in the
        // key.
        var saved = new Vector3(PlayerPrefs.GetFloat("slot1_x"), PlayerPrefs.GetFloat("slot1_y"), PlayerPrefs.GetFloat("slot1_z"));
        Run("hold w", "mouse 0 10", "wait 1", "release w");
        Assert.EndsWith("\nSegment: 1.067", Text("ShowPos", 2));
        Run("press e");
        // Respawn puts the player back on the saved position exactly, with pitch 0, and the timer
        // then stands still.
        Assert.Equal(saved.ToString(), PlayerPosition.ToString());
        Assert.StartsWith("ang: 0.00,", Text("ShowPos", 1));
        var time = TimerTime;
        Run("wait 0.1");
        Assert.Equal(time, TimerTime);
        Assert.True(PlayerPosition.y > saved.y);
    }

    [Fact]
    public void RespawnNeedsAUsedSlotAndTrainingOn()
    {
        Run("wait 3", "press e");
        Assert.Equal(1, Logged("Slot empty!"));
        Run("press f", "press c", "press e");
        Assert.Equal(1, Logged("Cleared Slot 1"));
        Assert.Equal(2, Logged("Slot empty!"));
        // With training toggled off by t, f saves nothing and e logs nothing: both counts stay as
        // they were.
        Run("press t", "press f", "press e");
        Assert.Equal(1, Logged("Saved to Slot"));
        Assert.Equal(2, Logged("Slot empty!"));
    }

    [Fact]
    public void SavedSlotComesBackInANewSession()
    {
        Run("wait 3", "press 3", "press f");
        var y = PlayerPrefs.GetFloat("slot2_y");
        Restart();
        Run("wait 3", "press 3", "press e");
        Assert.Equal(0, Logged("Slot empty!"));
        Assert.Equal(y, PlayerPosition.y);
    }

    [Fact]
    public void GhostRecordsThenReplaysUntilReset()
    {
        Run("wait 3", "press g", "hold w", "wait 0.5", "press g");
        Assert.Equal(1, Logged("Ghost Recording ON"));
        var ghost = Obj("Capsule");
        Assert.Equal(Color.cyan.ToString(), ghost.GetComponent<Renderer>().material.color.ToString());
        // The replay object named Capsule is cyan, has its collider off and starts behind the
        // player.
        Assert.False(ghost.GetComponent<Collider>().enabled);
        var z = ghost.transform.position.z;
        Assert.True(z < PlayerPosition.z);
        Run("wait 0.1");
        // At a walking speed of about 10 a second, 0.1 s of replay moves it about 1 unit.
        Assert.InRange(ghost.transform.position.z - z, 0.9, 1.1);
        Run("press g", "release w", "hold d", "wait 0.5", "press g", "wait 0.1");
        Assert.True(ghost.transform.position.x > 0);
        Run("press r");
        Assert.Equal(1, Logged("Ghost cleared."));
        Assert.True(ghost == null);
    }

    [Fact]
    public void ResetCountsADeathAndRestartsTheLevel()
    {
        var handler = PlayerInputHandler.Instance;
        Run("wait 4", "press r");
        Assert.Equal(1, Logged("Total Deaths: 1"));
        Assert.Contains("\"Deaths\":1", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS")));
        Run("wait 0.1");
        Assert.Equal("3", Text("Countdown"));
        Assert.Equal(0, TimerTime);
        Assert.Equal("Tode: 1", Text("DeathText"));
        Assert.Same(handler, PlayerInputHandler.Instance);
        Assert.Same(handler.gameObject, Obj("InputHandler"));
        Run("press r");
        Assert.Equal(1, Logged("Total Deaths: 2"));
    }

    [Fact]
    public void OneFrameFlagsClearWhileHeldActionsStay()
    {
        Run("wait 3", "hold leftShift", "hold f", "wait 0.1");
        var input = PlayerInputHandler.Instance;
        // Sprint holds while the key is down, but the save flag is set for one frame only, so
        // holding f over several frames saves once.
        Assert.True(input.SprintTriggered);
        Assert.False(input.SaveCheckpointTriggered);
        Assert.Equal(1, Logged("Saved to Slot"));
        Run("release leftShift");
        Assert.False(input.SprintTriggered);
    }
}
