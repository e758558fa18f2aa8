/*
 * Drives the game scene through Play and checks round rules: where the round starts, weather, the
 * clock, losing cargo, landing, game over, pause, moving to the next level and switching controls.
 * Each test starts with Play.Open, which resets the saved level and progress prefs, the tilt and
 * the captured console output before opening the menu and then the game. Play runs 60 frames per
 * simulated second, and the attribute in Play.cs turns off parallel runs because PlayerPrefs,
 * Time.timeScale and the console are shared.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    [Fact]
    public void LevelStartsFromTheSavedLevel()
    {
        Play.Open("game", currentLevel: 3);
        Assert.Equal("Level : 3", Play.Get<Text>("LevelTitle").text);
        Assert.InRange(Play.Manager.TimeRemaining, 149, 150);
        Assert.Equal(new Vector3(0, 1, 0), Play.Aircraft.transform.position);
        // After 1.6 seconds both the aircraft and the cargo box are expected to be free to move.
        Play.Seconds(1.6f);
        Assert.Equal(RigidbodyConstraints.None, Play.Aircraft.rigidbody.constraints);
        Assert.Equal(RigidbodyConstraints.None, Play.Get<Rigidbody>("Box").constraints);
    }

    [Fact]
    public void NightWinsOverSnowAndSnowOverRain()
    {
        Play.Open("game", currentLevel: 3);
        Assert.True(Play.Shown("Rain") && Play.Shown("Snow"));
        Assert.Equal("SkySnow", Play.Get<Skybox>("Camera").material.name);
        Assert.Equal(0.5f, Play.Get<Light>("Sun").intensity);
        // Level 5 is expected to show lightning and a night sky.
        Play.Open("game", currentLevel: 5);
        Assert.True(Play.Shown("FarObjects") && Play.Shown("Lightning"));
        Assert.Equal("SkyNight", Play.Get<Skybox>("Camera").material.name);
        Assert.Equal(0.1f, Play.Get<Light>("Sun").intensity);
    }

    [Fact]
    public void ClockCountsDownAndRunsOut()
    {
        Play.Open("game");
        Play.Seconds(1);
        var time = Play.Get<Text>("TimeValue");
        Assert.Equal("1:29", time.text);
        Assert.Equal(Color.green, time.color);
        // At 65.2 seconds left, one frame later the label shows "1:05", which is one minute and
        // the five whole seconds left over.
        Play.Manager.TimeRemaining = 65.2f;
        Play.Frames(1);
        Assert.Equal("1:05", time.text);
        Play.Manager.TimeRemaining = 59.4f;
        // Below one minute the label turns red. Moving the aircraft to x = 100 should make the
        // ground label read "<sea>".
        Play.Aircraft.transform.position = new Vector3(100, 1, 0);
        Play.Frames(3);
        Assert.Equal("0:59", time.text);
        Assert.Equal(Color.red, time.color);
        Assert.Equal("<sea>", Play.Get<Text>("GroundValue").text);
        Play.Manager.TimeRemaining = 0.01f;
        Play.Frames(2);
        Assert.True(Play.Shown("GameOverWin"));
    }

    [Fact]
    public void CargoMoreThanThreeBelowTheTrayIsLost()
    {
        Play.Open("game");
        Play.Seconds(2);
        var cargo = Play.Get<Rigidbody>("Box").transform;
        // These two heights are 0.2 apart and lie on either side of the point where the cargo
        // counts as lost, so moving that point or the tray can flip either assertion.
        cargo.position = new Vector3(0, -2.4f, 0);
        Play.Frames(2);
        Assert.False(Play.Shown("GameOverWin"));
        cargo.position = new Vector3(0, -2.6f, 0);
        Play.Frames(2);
        Assert.True(Play.Shown("GameOverWin"));
    }

    /// <summary>
    /// Waits one second so the aircraft is free, sets full throttle, puts it at (3, 1, 0) and gives
    /// the landing three frames to register.
    /// </summary>
    static void Land()
    {
        Play.Seconds(1);
        Play.Aircraft.gazSlider.value = 1;
        Play.Aircraft.transform.position = new Vector3(3, 1, 0);
        Play.Frames(3);
    }

    [Fact]
    public void LandingOnThePlatformWinsTheLastLevel()
    {
        Play.Open("game", currentLevel: 5, lastLevelCompleted: 4);
        Land();
        Assert.Equal(5, PlayerPrefs.GetInt("lastLevelCompleted"));
        Assert.True(Play.Shown("WinWin"));
        Assert.False(Play.Shown("NextBtn"));
        Assert.Equal(RigidbodyConstraints.FreezeAll, Play.Aircraft.rigidbody.constraints);
        Assert.Equal(0, Play.Aircraft.gazSlider.value);
        // The video ad is not expected right after the win, but within the next 1.1 seconds.
        Assert.DoesNotContain("[ads] video shown", Play.Output.ToString());
        Play.Seconds(1.1f);
        Assert.Contains("[ads] video shown", Play.Output.ToString());
    }

    [Fact]
    public void WinningAnEarlierLevelKeepsTheHighestProgress()
    {
        Play.Open("game", currentLevel: 1, lastLevelCompleted: 3);
        Land();
        // Winning level 1 while saved progress is 3 should leave the progress at 3, not lower it
        // to 1.
        Assert.Equal(3, PlayerPrefs.GetInt("lastLevelCompleted"));
        Assert.True(Play.Shown("NextBtn"));
    }

    [Fact]
    public void GameOverFreezesTimeSilencesTheRadioAndShowsAnAd()
    {
        Play.Open("game");
        Play.Manager.GameOver = true;
        Play.Frames(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, PilotSound.pilotSoundSource.volume);
        Assert.True(Play.Shown("GameOverWin") && Play.Shown("DarkWin"));
        // Only output after the first "[scene] game" marker is checked, so anything printed in the
        // menu does not count. If the marker is missing, the [1] index fails the test.
        Assert.Contains("[ads] interstitial shown", Play.Output.ToString().Split("[scene] game")[1]);
    }

    [Fact]
    public void PauseStopsTheRoundAndResumeUndoesIt()
    {
        Play.Open("game");
        Play.Manager.PauseClicked();
        float left = Play.Manager.TimeRemaining;
        Play.Seconds(1);
        Assert.Equal(left, Play.Manager.TimeRemaining);
        Assert.Equal(0, PilotSound.pilotSoundSource.volume);
        Assert.True(Play.Shown("PauseWin") && Play.Shown("MoreGamesPanel"));
        Play.Manager.CloseWinClicked();
        Play.Frames(1);
        Assert.Equal(1, Time.timeScale);
        // After resuming, the radio volume should be back at 0.25.
        Assert.Equal(0.25f, PilotSound.pilotSoundSource.volume);
        Assert.False(Play.Shown("PauseWin") || Play.Shown("MoreGamesPanel"));
    }

    [Fact]
    public void NextSavesTheNextLevelAndReplayRestartsTheFrozenRound()
    {
        Play.Open("game");
        Play.Manager.NextLevelClicked();
        Play.Frames(2);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal("Level : 2", Play.Get<Text>("LevelTitle").text);
        Play.Manager.GameOver = true;
        Play.Frames(1);
        // Replay is expected to undo the freeze from game over, setting timeScale back to 1.
        Play.Manager.ReplayGameFnc();
        Play.Frames(2);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Shown("GameOverWin"));
    }

    [Fact]
    public void ControlSwitchInGameIsSavedAndAppliedAtOnce()
    {
        Play.Open("game");
        Play.Seconds(1);
        Play.Manager.TildJoysticClickedFnc(true);
        Assert.Equal(1, PlayerPrefs.GetInt("HeliControl"));
        Assert.False(Play.Shown("JoystickBtn"));
        // A tilt of (1, -0.5, 0) is expected to give aileron input 1 and elevator input 0.5, so
        // the y tilt is inverted. Both are compared to three decimal places.
        Input.acceleration = new Vector3(1, -0.5f, 0);
        Play.Frames(2);
        Assert.Equal(1, Play.Aircraft.inputAilerons_output, 3);
        Assert.Equal(0.5f, Play.Aircraft.inputElevator_output, 3);
        Play.Manager.TildJoysticClickedFnc(false);
        Assert.Equal(0, PlayerPrefs.GetInt("HeliControl"));
        Assert.True(Play.Shown("JoystickBtn"));
    }
}
