/*
 * Builds the main menu canvas before each test, starting from paused time and audio so the test
 * can check that the menu restores both. Tap checks that each button plays the click clip on the
 * canvas's AudioSource; link buttons are checked through captured console output, and level
 * loading through a replaced Host.BuildScene.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    MainMenuUI menu;
    AudioSource click;

    /// <summary>
    /// xUnit constructs the class anew for each test, so each fact gets a fresh menu.
    /// </summary>
    public MenuTests()
    {
        menu = Add<MainMenuUI>("Canvas");
        menu.BtnClickClip = new AudioClip();
        menu.MainMenu = Obj("Main menu");
        menu.panelLevel = Obj("Level panel", active: false);
        menu.helpScreen = Obj("Help", active: false);
        menu.exit_Panel = Obj("Exit panel", active: false);
        Time.timeScale = 0;
        AudioListener.pause = true;
        Host.Run(0.02f);
        click = menu.GetComponent<AudioSource>();
    }

    /// <summary>Taps a button and checks that it played the click sound.</summary>
    void Tap(Action button)
    {
        // Stopping first makes isPlaying prove that this tap started the sound.
        click.Stop();
        button();
        Assert.True(click.isPlaying);
        Assert.Same(menu.BtnClickClip, click.clip);
    }

    [Fact]
    public void MenuOpensItsPanelsAndLoadsTheChosenLevel()
    {
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Tap(menu.btn_help);
        Assert.True(menu.helpScreen.activeSelf);
        Assert.False(menu.MainMenu.activeSelf);
        Tap(menu.btn_help_Back);
        Assert.False(menu.helpScreen.activeSelf);
        Assert.True(menu.MainMenu.activeSelf);
        Tap(menu.btn_Exit);
        Assert.True(menu.exit_Panel.activeSelf);
        Tap(menu.btn_Exit_No);
        Assert.False(menu.exit_Panel.activeSelf);
        Assert.True(menu.MainMenu.activeSelf);

        // The link buttons are expected to print the SDK's URLs; stdout is captured, then restored
        // to the real console.
        var output = new StringWriter();
        Console.SetOut(output);
        Tap(menu.btn_More_Fun);
        Tap(menu.btn_RateUs);
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains(ZalrefenSdk.Instance.MoreFunURL(), output.ToString());
        Assert.Contains(ZalrefenSdk.Instance.RateUsURL(), output.ToString());

        Tap(menu.btn_Play);
        Assert.False(menu.MainMenu.activeSelf);
        Assert.True(menu.panelLevel.activeSelf);
        var built = 0;
        // Choosing level 7 saves it in Preferences, builds scene index 7 and destroys the level
        // panel.
        Host.BuildScene = index => built = index;
        Tap(() => menu.btn_Level(7));
        Assert.Equal(7, Preferences.Instance.Level);
        Assert.Equal(7, built);
        Assert.True(menu.panelLevel == null);
    }
}
