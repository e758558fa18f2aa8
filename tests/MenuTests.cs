/*
 * Opens the menu and level-select scenes and checks their actions: ads and auto animation on
 * start, play and exit, the options windows with the saved control mode, and level locks and
 * clicks. Results are read from Play.Output, Application.loadedLevelName, Host.quit and
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuStartsTheAdsAndPlayOpensLevelSelect()
    {
        Play.Open("menu");
        Assert.True(GEAnimSystem.Instance.m_AutoAnimation);
        Assert.Contains("[ads] started", Play.Output.ToString());
        Assert.Contains("[ads] interstitial shown", Play.Output.ToString());
        Play.Get<menu>("Menu").GameStart();
        Play.Frames(1);
        Assert.Equal("level", Application.loadedLevelName);
        // GameStart left the level scene loaded, so the menu is opened again before ExitGame.
        Play.Open("menu");
        Play.Get<menu>("Menu").ExitGame();
        Assert.True(Host.quit);
    }

    [Fact]
    public void OptionsSaveJoystickFirstThenTheChosenModeAndClose()
    {
        Play.Open("menu");
        var options = Play.Get<Options>("Options");
        options.OptionWinFnc(true);
        options.KaranlikWinFnc(true);
        // The -1 default tells a missing key from 0, so this proves one of the two window calls
        // saved joystick mode 0 before OK.
        Assert.Equal(0, PlayerPrefs.GetInt("HeliControl", -1));
        Assert.True(Play.Get<Toggle>("JoystickToggle").isOn);
        Play.Get<Toggle>("JoystickToggle").isOn = false;
        Play.Get<Toggle>("TiltToggle").isOn = true;
        options.OkBtnClicked();
        Assert.Equal(1, PlayerPrefs.GetInt("HeliControl"));
        Assert.False(Play.Shown("OptionsWin"));
        Assert.False(Play.Shown("DarkWin"));
        options.HowtoPlayWinFnc(true);
        Assert.True(Play.Shown("HowToPlayWin"));
        options.HowtoPlayWinFnc(false);
        Assert.False(Play.Shown("HowToPlayWin"));
    }

    [Fact]
    public void LevelButtonUnlocksOnceThePreviousLevelIsDone()
    {
        // With level 2 completed, button 3 is open and unlocked, while button 4 stays locked.
        Play.Open("level", lastLevelCompleted: 2);
        Assert.True(Play.Get<Button>("3").interactable);
        Assert.False(Play.Shown("Lock3"));
        Assert.False(Play.Get<Button>("4").interactable);
        Assert.True(Play.Shown("Lock4"));
    }

    [Fact]
    public void LevelClickSavesTheLevelAndOpensTheGame()
    {
        Play.Open("level", lastLevelCompleted: 1);
        Play.Get<LockLevel>("2").LevelClicked();
        Play.Frames(1);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal("game", Application.loadedLevelName);
    }
}
