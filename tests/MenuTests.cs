/*
 * xUnit tests that drive the main menu through its public handlers and check the results in
 * PlayerPrefs, in window and label state, in recorded sounds, and in the Advertisement and Play
 * Games platform objects. Calling Menu() again stands for a fresh menu load, so several tests use
 * it to check what the earlier instance stored. Other tests go on into the Levels scene or a level
 * to check that later scenes read the stored choices. Tests set Advertisement.ready and
 * Advertisement.outcome before the ad paths run.
 */
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuTests : Fresh
{
    [Fact]
    public void FirstRunSeedsDefaultsAndWelcomesInEnglish()
    {
        var menu = Menu();
        // These are the first-run defaults: colour 0 and stickman 0 are both selected and owned,
        // score is 0, language is "EN" and sound is on.
        Assert.Equal((0, 1, 0, 1, 0, "EN", 1), (PlayerPrefs.GetInt("Color"), PlayerPrefs.GetInt("Color_0"), PlayerPrefs.GetInt("Stickman"),
            PlayerPrefs.GetInt("Stickman_0"), PlayerPrefs.GetInt("Score"), PlayerPrefs.GetString("Language"), PlayerPrefs.GetInt("Sound")));
        // HasKey shows the score was actually written, not just read back through GetInt's zero
        // fallback.
        Assert.True(PlayerPrefs.HasKey("Score") && menu.welcomeWin.activeSelf);
        Assert.Equal(("Skip", "Settings"), (menu.skip.text, menu.settings.text));
        menu.SkipWelcome();
        Assert.False(menu.welcomeWin.activeSelf);
        // Once the welcome window has been skipped, a later menu load must not show it again.
        Assert.False(Menu().welcomeWin.activeSelf);
    }

    [Fact]
    public void SwitchLanguageRelabelsTheMenuAndTheLevelsLabelFollows()
    {
        var menu = Menu();
        menu.SwitchLanguage();
        // SwitchLanguage toggles EN to RUS, and the Levels scene reads the stored language, so its
        // label follows.
        Assert.Equal(("RUS", "Пропустить", "Рус"), (PlayerPrefs.GetString("Language"), menu.skip.text, menu.enRus.text));
        Host.Load("Levels");
        Assert.Equal("Уровни", Find<LevelsManager>("LevelsManager").levels.text);
        menu = Menu();
        // A second call on a new menu switches back, so the toggle works in both directions.
        menu.SwitchLanguage();
        Assert.Equal(("EN", "Skip", "EN"), (PlayerPrefs.GetString("Language"), menu.skip.text, menu.enRus.text));
    }

    [Fact]
    public void AnUnknownStoredLanguageLeavesTheLabels()
    {
        PlayerPrefs.SetString("Language", "DE");
        var menu = Menu();
        menu.SwitchLanguage();
        // With an unrecognised code, the stored "DE" stays as it is and the labels stay empty,
        // both here and in the Levels scene.
        Assert.Equal(("DE", ""), (PlayerPrefs.GetString("Language"), menu.skip.text));
        Host.Load("Levels");
        Assert.Equal("", Find<LevelsManager>("LevelsManager").levels.text);
    }

    [Fact]
    public void SoundToggleSilencesClicksAndMenuMusicAndSettingsOpenAndClose()
    {
        var menu = Menu();
        var music = Find<AudioSource>("BackGroundMusic");
        // isOn is set before the handler is called, because SwitchSoundSettings reads the toggle
        // to decide the stored Sound value.
        menu.soundToggle.isOn = false;
        menu.SwitchSoundSettings();
        menu.OpenSettingsWin(true);
        Assert.Equal((0, false, false, true), (PlayerPrefs.GetInt("Sound"), menu.fastSounds.enabled, music.enabled, menu.settingsWin.activeSelf));
        // While sound is off, opening settings records no click.
        Assert.Empty(menu.fastSounds.played);
        menu = Menu();
        // A reload restores the toggle from the stored 0 and keeps the music disabled.
        Assert.False(menu.soundToggle.isOn || music.enabled);
        menu.soundToggle.isOn = true;
        menu.SwitchSoundSettings();
        menu.OpenSettingsWin(false);
        Assert.Equal((1, true, true, false), (PlayerPrefs.GetInt("Sound"), menu.fastSounds.enabled, music.enabled, menu.settingsWin.activeSelf));
        // With sound back on, two button sounds are expected from the two handlers called after
        // re-enabling it.
        Assert.Equal(new[] { menu.buttonSound, menu.buttonSound }, menu.fastSounds.played);
    }

    [Fact]
    public void ColourShopPreviewsBuysChoosesAndResetsOnBack()
    {
        PlayerPrefs.SetInt("Crystal", 30);
        var menu = Menu();
        menu.MenuToColors(true);
        Assert.True(menu.windowsAnim.GetCurrentAnimatorStateInfo(0).IsName("MenuToColors"));
        menu.ScrollColors(true);
        // Scrolling forward from colour 0 previews palette[1] on both the icon and the background.
        // Colour 1 is not owned, so the buy window shows and the choose button hides.
        Assert.Equal((Scenes.palette[1], Scenes.palette[1], true, false),
            (menu.colorIcone.color, menu.backGroundTestColors[1].color, menu.colorsBuyWin.activeSelf, menu.colorChoiceButton.activeSelf));
        menu.BuyNewColor();
        // Worked numbers: 30 crystals minus the colour price leaves 5, so the price is 25. The
        // purchase also selects colour 1 and marks Color_1 as owned.
        Assert.Equal((5, 1, 1, "5", false, false), (PlayerPrefs.GetInt("Crystal"), PlayerPrefs.GetInt("Color"), PlayerPrefs.GetInt("Color_1"),
            menu.crystalCountColors.text, menu.colorsBuyWin.activeSelf, menu.colorChoiceButton.activeSelf));
        menu.ScrollColors(false);
        // Colour 0 is owned but no longer selected, so the choose button appears.
        Assert.True(menu.colorChoiceButton.activeSelf && !menu.colorsBuyWin.activeSelf);
        menu.ChoiceColor();
        // After choosing, colour 0 is current, so the button hides again.
        Assert.Equal((0, false), (PlayerPrefs.GetInt("Color"), menu.colorChoiceButton.activeSelf));
        menu.ScrollColors(true);
        menu.ScrollColors(true);
        menu.MenuToColors(false);
        // Leaving the shop while an unowned colour 2 is previewed restores the selected colour 0
        // and buys nothing.
        Assert.Equal((Scenes.palette[0], Scenes.palette[0], 0), (menu.colorIcone.color, menu.backGroundTestColors[0].color, PlayerPrefs.GetInt("Color_2")));
    }

    [Fact]
    public void StickmanShopBuysAndChooses()
    {
        PlayerPrefs.SetInt("Crystal", 120);
        var menu = Menu();
        menu.MenuToStickMan(true);
        menu.ScrollStickmans(true);
        Assert.Equal((menu.stickmans[1], true), (menu.stickman.sprite, menu.stickmansBuyWin.activeSelf));
        menu.BuyNewStickman();
        // 120 minus the stickman price leaves 20, so a stickman costs 100.
        Assert.Equal((20, 1, 1, "20", false), (PlayerPrefs.GetInt("Crystal"), PlayerPrefs.GetInt("Stickman"), PlayerPrefs.GetInt("Stickman_1"),
            menu.crystalCountStickman.text, menu.stickmansBuyWin.activeSelf));
        menu.ScrollStickmans(false);
        Assert.True(menu.stickmanChoiceButton.activeSelf);
        menu.ChoiceStickman();
        Assert.Equal((0, false), (PlayerPrefs.GetInt("Stickman"), menu.stickmanChoiceButton.activeSelf));
    }

    [Fact]
    public void TooFewCrystalsOpenTheOfferOnlyWhenAnAdIsReady()
    {
        // 24 is one crystal short of the 25 colour price, so both purchases fail.
        PlayerPrefs.SetInt("Crystal", 24);
        var menu = Menu();
        menu.ScrollColors(true);
        menu.ScrollStickmans(true);
        Advertisement.ready = false;
        menu.BuyNewColor();
        menu.BuyNewStickman();
        // When no ad is ready, the failed purchases open no offer.
        Assert.False(menu.dontHaveCrystalColors.activeSelf || menu.dontHaveCrystalStickmans.activeSelf);
        Advertisement.ready = true;
        menu.BuyNewColor();
        menu.BuyNewStickman();
        Assert.True(menu.dontHaveCrystalColors.activeSelf && menu.dontHaveCrystalStickmans.activeSelf);
        // Failed purchases leave the crystals and ownership flags unchanged.
        Assert.Equal((24, 0, 0), (PlayerPrefs.GetInt("Crystal"), PlayerPrefs.GetInt("Color_1"), PlayerPrefs.GetInt("Stickman_1")));
        // Each offer that opens plays the ads sound once.
        Assert.Equal(new[] { menu.adsSound, menu.adsSound }, menu.fastSounds.played);
    }

    [Fact]
    public void AFinishedVideoPays20AndHoldsTheOfferBackUntilTheThirdMenuLoad()
    {
        var menu = Menu();
        menu.BuyNewColor();
        // Starting from zero crystals, the offer window is open before the video is shown.
        menu.ShowVideo(menu.dontHaveCrystalColors);
        // A finished video pays 20 crystals, updates the counter and closes the offer.
        Assert.Equal((20, "20", false), (PlayerPrefs.GetInt("Crystal"), menu.crystalCountColors.text, menu.dontHaveCrystalColors.activeSelf));
        for (int load = 1; load <= 3; load++) {
            menu = Menu();
            menu.BuyNewColor();
            // After a paid video, the offer stays hidden on the first two menu loads and reappears
            // only on the third.
            Assert.Equal(load == 3, menu.dontHaveCrystalColors.activeSelf);
        }
        menu.CloseAdsButton(menu.dontHaveCrystalColors);
        Assert.False(menu.dontHaveCrystalColors.activeSelf);
    }

    [Theory]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void AVideoNotWatchedToTheEndPaysNothing(ShowResult outcome)
    {
        // Any outcome other than a finished video is checked here.
        Advertisement.outcome = outcome;
        var menu = Menu();
        menu.ShowVideo(menu.dontHaveCrystalColors);
        Assert.Equal((0, "0"), (PlayerPrefs.GetInt("Crystal"), menu.crystalCountColors.text));
        menu = Menu();
        menu.BuyNewColor();
        // An unpaid video sets no hold-back, so the next load offers again at once.
        Assert.True(menu.dontHaveCrystalColors.activeSelf);
    }

    [Fact]
    public void RandomColourIsStoredAndLevelsDrawFromOwnedColours()
    {
        var menu = Menu();
        menu.useRandomColorToggle.isOn = true;
        menu.UseRandomColor();
        Assert.Equal(1, PlayerPrefs.GetInt("RandomColor"));
        // The stored flag is read back into the toggle on reload.
        Assert.True(Menu().useRandomColorToggle.isOn);
        // Colour 3 is then the only owned colour, so a random pick must land on palette[3].
        PlayerPrefs.SetInt("Color_0", 0);
        PlayerPrefs.SetInt("Color_3", 1);
        Level();
        Landings(4);
        // The level runs through four landings and three seconds before the background colour is
        // read.
        Host.Seconds(3);
        Assert.True(Scenes.palette[3] == Find<CameraMovement>("Main Camera").backGrounds.color);
    }

    [Fact]
    public void StartGameOpensTheTutorialFirstThenTheLevelList()
    {
        Menu().StartGame();
        Host.Frames(1);
        // With no Level_0 key, StartGame opens Level_0 in tutorial mode and the menu music object
        // is gone.
        Assert.Equal(("Level_0", null, true), (Scene, Obj("BackGroundMusic"), stickman.tutorial));
        // Once Level_0 has a stored value, the Levels list opens instead and the music object
        // remains.
        PlayerPrefs.SetInt("Level_0", 20);
        Menu().StartGame();
        Host.Frames(1);
        Assert.Equal("Levels", Scene);
        Assert.NotNull(Obj("BackGroundMusic"));
    }

    [Fact]
    public void SignInReportsAchievementsOfLevelsAlreadyPlayed()
    {
        // Only the key's presence matters; a stored 0 still counts as played, so sign-in reports
        // the achievement.
        PlayerPrefs.SetInt("Level_5", 0);
        var log = new StringWriter();
        Console.SetOut(log);
        Menu();
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(new[] { "ACHIEVEMENT_LEVEL_5_ID" }, ((PlayGamesPlatform)Social.Active).achievements);
        Find<LeaderBoard>("LeaderBoard").OpenAchievementsUI();
        // The achievements UI writes the reported ids to the console, which the test captures.
        Assert.Contains("ACHIEVEMENT_LEVEL_5_ID", log.ToString());
    }

    [Fact]
    public void FinishingLevel10SignedInReportsItsAchievementAndTheRunningScore()
    {
        // The running score starts at 300 and the test expects 400 after level 10, which shows the
        // crystal and finish added 100.
        PlayerPrefs.SetInt("Score", 300);
        Menu();
        Level(10);
        Host.Trigger(Obj("Legs"), Obj("Crystal"));
        Host.Trigger(Obj("Legs"), Obj("Portal"));
        // The extra 1.1 seconds lets the portal finish the level before the reports are checked.
        Host.Seconds(1.1f);
        var platform = (PlayGamesPlatform)Social.Active;
        Assert.Equal(new[] { "ACHIEVEMENT_LEVEL_10_ID" }, platform.achievements);
        Assert.Equal(400, platform.scores["LEADERBOARD_SCORE_ID"]);
        var log = new StringWriter();
        Console.SetOut(log);
        Menu();
        Find<LeaderBoard>("LeaderBoard").OpenLeaderBoard();
        // The leaderboard UI logs each entry as "id: score".
        Assert.Contains("LEADERBOARD_SCORE_ID: 400", log.ToString());
    }
}
