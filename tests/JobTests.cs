/*
 * Tests the start screen's behaviour by building the example scene afresh and driving UIManager
 * handlers frame by frame. Each test checks panels, positions, labels, saved preferences and the
 * lines written to the console. The constructor sends console output into a StringWriter, so Count
 * can tally logged sounds, ads, scene loads and URLs. Scene, Player, Time and PlayerPrefs state is
 * static, and the preferences file sits in the working directory, so tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives UIManager in the example's start scene, one frame at a time, as the example does.
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with an empty log.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    UIManager ui;

    public JobTests() => Console.SetOut(log);

    /// <summary>
    /// With clear false, the preferences of an earlier Begin survive, which stands for relaunching
    /// the game. A positive levelCompleted is saved before the build so the scene starts from that
    /// progress; for example, 4 leaves Level1 to Level5 open.
    /// </summary>
    void Begin(int levelCompleted = 0, bool clear = true)
    {
        if (clear) PlayerPrefs.DeleteAll();
        if (levelCompleted > 0) PlayerPrefs.SetInt("LevelCompleted", levelCompleted);
        ui = Scene.Build();
        // The first frame runs every Start, which applies the saved preferences.
        Player.Frame();
    }

    void Click(string level)
    {
        // Sets UIButton.current before the handler, so the handler can read which level button was
        // pressed.
        UIButton.current = ui.Levels.First(l => l.name == level).GetComponent<UIButton>();
        ui.OnLevelSelect();
        Player.Frame();
    }

    void Play(string level)
    {
        Click(level);
        // Seven seconds of frames is enough, as the load test asserts, for loading to finish and
        // the game to start.
        Scene.Wait(7);
    }

    void Complete(int level, int score)
    {
        // The static current level is set directly, as if the level were being played. The
        // three-second wait lets the score count-up and the stars finish.
        UIManager.currentLevel = level;
        UIManager.currentLevelName = "Level" + level;
        BikeController.score = score;
        ui.OnGameComplete();
        Scene.Wait(3);
    }

    /// <summary>
    /// Checks the object's own flag only, so a child of a hidden panel still counts as shown.
    /// </summary>
    static bool Shown(Component c) => c.gameObject.activeSelf;
    static bool Locked(GameObject level) => level.transform.GetChild(1).gameObject.activeSelf;
    static string Names(params Transform[] objects) => string.Join(" ", objects.Where(Shown).Select(o => o.name));
    /// <summary>
    /// Rounding x to whole numbers lets moves that end just short of a target compare exactly.
    /// </summary>
    static float[] Xs(params Component[] objects) => objects.Select(o => MathF.Round(o.transform.localPosition.x)).ToArray();
    static int Stars() => LevelComplete.instance.stars.Count(s => s.transform.GetChild(0).localScale.x > 0);
    /// <summary>
    /// Splitting on the text gives one more piece than it has matches: "a b a" split on "a" gives 3
    /// pieces, so 2.
    /// </summary>
    int Count(string text) => log.ToString().Split(text).Length - 1;

    [Fact]
    public void StartScreenLocksLevelsAboveTheReachedOneAndSoundDefaultsOn()
    {
        Begin();
        // With no saved progress, only Level1 is open.
        Assert.Equal(Enumerable.Range(1, 30).Select(i => i > 1), ui.Levels.Select(Locked));
        Assert.Equal("ON", PlayerPrefs.GetString("SOUND"));
        Assert.True(ui.soundOnButton.activeSelf);
        Begin(4);
        Assert.Equal(Enumerable.Range(1, 30).Select(i => i > 5), ui.Levels.Select(Locked));
    }

    [Fact]
    public void PlaySlidesToLevelSelectAfterHalfASecondAndEscapeSlidesBack()
    {
        Begin();
        ui.OnPlay();
        Scene.Wait(0.45);
        // The positions are checked twice: unchanged at 0.45 s, and moved at 0.9 s.
        Assert.Equal(new[] { 0f, 1500f }, Xs(ui.homePanel, ui.levelPanel));
        Scene.Wait(0.45);
        Assert.Equal(new[] { -1394f, 0f }, Xs(ui.homePanel, ui.levelPanel));
        Player.Frame(KeyCode.Escape);
        Scene.Wait(0.9);
        Assert.Equal(new[] { 0f, 1500f }, Xs(ui.homePanel, ui.levelPanel));
        // Sliding back keeps the level panel at its starting height of -40.
        Assert.Equal(-40f, ui.levelPanel.transform.localPosition.y);
    }

    [Fact]
    public void LevelPageArrowsScrollByAPageAndShowPerPage()
    {
        Begin();
        ui.OnRightArrow();
        Scene.Wait(1);
        // One right-arrow press moves the page target by 1000.
        Assert.Equal(-1000f, SpringPanel.instance.target.x);
        Assert.Equal(new[] { -1000f }, Xs(ui.levelScrollView));
        Assert.Equal("leftArrow rightArrow", Names(ui.leftArrow, ui.rightArrow, ui.menuArrow));
        ui.OnRightArrow();
        Player.Frame();
        // On the last page only the left arrow remains.
        Assert.Equal("leftArrow", Names(ui.leftArrow, ui.rightArrow, ui.menuArrow));
        ui.OnLeftArrow();
        ui.OnLeftArrow();
        Scene.Wait(1);
        Assert.Equal(new[] { 0f }, Xs(ui.levelScrollView));
        // Back on the first page, the menu arrow shows in place of the left arrow.
        Assert.Equal("rightArrow menuArrow", Names(ui.leftArrow, ui.rightArrow, ui.menuArrow));
    }

    [Fact]
    public void SelectingAnOpenLevelLoadsItAndShowsInstructionsOnlyTheFirstTime()
    {
        Begin();
        Click("Level2");
        // Level2 is locked, so clicking it shows no loading panel.
        Assert.False(Shown(ui.loadingpanel));
        Click("Level1");
        Assert.True(Shown(ui.loadingpanel));
        Assert.Equal("Level 1", ui.levelDisplay.text);
        Scene.Wait(7);
        Assert.Equal(1f, ui.loadingSlider.value);
        Assert.Equal(1, Application.loadedLevel);
        Assert.False(Shown(ui.loadingpanel));
        Assert.True(Shown(ui.inGamePlayPanel) && UIManager.isGameStart);
        // Level 1's coin total is coinsPerLevel[0], which is 5.
        Assert.Equal("0/5", ui.collectedCoins.text);
        Assert.Equal(1, Count("Sound: engine"));
        Assert.True(Shown(ui.instructionPanel));
        // A relaunch keeps the saved preferences, and playing Level1 again skips the instructions.
        Begin(clear: false);
        Play("Level1");
        Assert.False(Shown(ui.instructionPanel));
    }

    [Fact]
    public void ScoreLabelFollowsTheRide()
    {
        Begin();
        BikeController.score = 1234;
        Player.Frame();
        Assert.Equal("1234", ui.scoreDisplay.text);
    }

    [Fact]
    public void PauseSlowsTimeAndEscapeContinuesOnlyAfterAboutASecond()
    {
        Begin();
        Play("Level1");
        ui.OnPause();
        Assert.True(Shown(ui.pausePanel) && !Shown(ui.inGamePlayPanel));
        // Pause sets the time scale to 0.000001 rather than zero, so each frame still moves
        // Time.now by a tiny step.
        Assert.Equal(0.000001f, Time.timeScale);
        ui.OnContinue();
        Assert.True(Shown(ui.inGamePlayPanel) && !Shown(ui.pausePanel));
        Assert.Equal(1f, Time.timeScale);

        Player.Frame(KeyCode.Escape);
        Assert.True(Shown(ui.pausePanel));
        // Scene.Wait counts frames, so these waits are 30 and 36 frames even though the paused
        // time scale keeps Time.now nearly still.
        Scene.Wait(0.5);
        Player.Frame(KeyCode.Escape);
        Assert.True(Shown(ui.pausePanel));
        Scene.Wait(0.6);
        Player.Frame(KeyCode.Escape);
        Assert.True(Shown(ui.inGamePlayPanel) && !Shown(ui.pausePanel));
        Assert.Equal(1f, Time.timeScale);
        // Escape while playing pauses rather than quitting.
        Assert.False(Player.Quit);

        Player.Frame(KeyCode.Escape);
        Scene.Wait(1.1);
        ui.OnContinue();
        Player.Frame(KeyCode.Escape);
        // After a pause ended by OnContinue, Escape pauses again.
        Assert.True(Shown(ui.pausePanel) && !Shown(ui.inGamePlayPanel));
    }

    [Fact]
    public void GameOverShowsAnAdAndPlaysTheMissSoundOnlyWhileSoundIsOn()
    {
        Begin();
        ui.OnGameOver();
        Assert.Equal(1, Count("Nend: interstitial ad shown"));
        Assert.True(Shown(ui.gameOverPanel) && !Shown(ui.inGamePlayPanel));
        Assert.Equal(1, Count("Sound: miss"));
        ui.OnSoundOnOff();
        ui.OnGameOver();
        // With sound switched off, the second game over logs no further miss sound.
        Assert.Equal(1, Count("Sound: miss"));
    }

    [Fact]
    public void RespawnPutsTheBikeBackAndRestartsTheGameAfterAMoment()
    {
        Begin();
        BikeController.instance.characterRagdoll.SetActive(true);
        // The rider is shown and the bike hidden first, so the test can check that respawn
        // reverses both.
        BikeController.instance.gameObject.SetActive(false);
        ui.OnGameOver();
        ui.OnRepos();
        Player.Frame();
        Assert.False(BikeController.instance.characterRagdoll.activeSelf);
        Assert.True(BikeController.instance.gameObject.activeSelf);
        Assert.Equal(Xs(GameManager.instance.respawnPoint), Xs(BikeController.instance));
        Assert.True(Shown(ui.inGamePlayPanel) && !Shown(ui.gameOverPanel));
        Assert.Equal(1, Count("Sound: engine"));
        // The game-start flag turns on only after a delay, checked here at 0.7 s.
        Assert.False(UIManager.isGameStart);
        Scene.Wait(0.7);
        Assert.True(UIManager.isGameStart);
    }

    [Fact]
    public void ReplayResetsTheResultAndFadesThroughASceneReload()
    {
        Begin();
        Play("Level1");
        Complete(1, 2100);
        ui.OnReplay();
        Assert.Equal(0, BikeController.score);
        Assert.Equal(0, Stars());
        Assert.Equal(0f, ui.levelCompletePanel.alpha);
        Scene.Wait(0.5);
        Assert.InRange(ui.fadepanel.alpha, 0.4f, 0.6f);
        // Level1 was loaded once by Play; the reload during the fade makes the second load.
        Assert.Equal(1, Count("Scene loaded: Level1"));
        Scene.Wait(0.6);
        Assert.Equal(2, Count("Scene loaded: Level1"));
        Scene.Wait(2);
        Assert.Equal(0f, ui.fadepanel.alpha);
        Assert.True(Shown(ui.inGamePlayPanel) && UIManager.isGameStart);
    }

    [Fact]
    public void LevelCompleteCountsTheScoreUpShowsStarsAndUnlocksTheNextLevel()
    {
        Begin();
        Play("Level1");
        BikeController.score = 2020;
        ui.OnGameComplete();
        Player.Frame();
        Assert.Equal(1, Count("Nend: interstitial ad shown"));
        Assert.Equal(1f, ui.levelCompletePanel.alpha);
        Assert.True(ui.NextlevelButton.activeSelf);
        // One frame after completion the result label still shows 40 of the 2020 being counted up.
        Assert.Equal("40", LevelComplete.instance.score.text);
        Scene.Wait(2);
        Assert.Equal("2020", LevelComplete.instance.score.text);
        Assert.Equal(3, Stars());
        Assert.Equal(3, Count("Sound: starShowed"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level1"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted"));
        // Levels[1] is Level2, unlocked because Level1 was the reached level.
        Assert.False(Locked(ui.Levels[1]));
    }

    [Fact]
    public void StarsNeedMoreThanEachThresholdAndOnlyTheReachedLevelMovesProgressOn()
    {
        // A score equal to a threshold earns no star for it: 1500 gives 1 star, and 1501 gives 2.
        foreach ((int score, int stars) in new[] { (0, 0), (1500, 1), (1501, 2) })
        {
            Begin();
            Complete(1, score);
            Assert.Equal(stars, Stars());
            Assert.Equal(stars, PlayerPrefs.GetInt("Level1"));
        }
        // Saved progress 4 makes Level5 the reached level. Completing Level2 saves its stars but
        // leaves LevelCompleted at 4 and Level6 (Levels[5]) locked.
        Begin(4);
        Complete(2, 1700);
        Assert.Equal(2, PlayerPrefs.GetInt("Level2"));
        Assert.Equal(4, PlayerPrefs.GetInt("LevelCompleted"));
        Assert.True(Locked(ui.Levels[5]));
        Begin(29);
        Complete(30, 0);
        // After the last level there is no next one, so the next button stays hidden.
        Assert.False(ui.NextlevelButton.activeSelf);
    }

    [Fact]
    public void NextLevelLoadsTheFollowingLevel()
    {
        Begin();
        Play("Level1");
        ui.OnNextLevel();
        Assert.True(Shown(ui.loadingpanel));
        Assert.Equal("Level 2", ui.levelDisplay.text);
        Scene.Wait(7);
        // Index 2 in the scene list is Level2.
        Assert.Equal(2, Application.loadedLevel);
        Assert.True(Shown(ui.inGamePlayPanel));
    }

    [Fact]
    public void MenuAndResetGoBackToTheStartScene()
    {
        Begin();
        Play("Level1");
        ui.OnReset();
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1, Count("Scene loaded: StartScene"));
        ui.OnPause();
        ui.OnMenu();
        // Going to the menu from pause restores the time scale to 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, Count("Scene loaded: StartScene"));
    }

    [Fact]
    public void SettingsToggleAndSaveTheSound()
    {
        Begin();
        ui.OnSetting();
        Assert.True(ui.setting.activeSelf && !ui.home.activeSelf);
        ui.OnSoundOnOff();
        Assert.Equal("OFF", PlayerPrefs.GetString("SOUND"));
        Assert.False(ui.soundOnButton.activeSelf);
        Player.Frame(KeyCode.Escape);
        Assert.True(ui.home.activeSelf && !ui.setting.activeSelf);
        Begin(clear: false);
        // The OFF setting survives a relaunch.
        Assert.False(ui.soundOnButton.activeSelf);
        ui.OnRepos();
        // OnRepos would log the engine sound, but with sound off nothing is logged.
        Assert.Equal(0, Count("Sound:"));
        ui.OnSoundOnOff();
        Assert.Equal("ON", PlayerPrefs.GetString("SOUND"));
        Assert.True(ui.soundOnButton.activeSelf);
    }

    [Fact]
    public void HelpShowsTheHelpPageAndGoesBackHome()
    {
        Begin();
        ui.OnHelp();
        // The help page is child 1 of the instruction panel, hidden when the scene is built.
        Assert.True(Shown(ui.instructionPanel) && ui.instructionPanel.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(Shown(ui.homePanel));
        ui.OnHelpback();
        Assert.True(Shown(ui.homePanel) && !Shown(ui.instructionPanel));
    }

    [Fact]
    public void BikeArrowsSlideTheBikesOneMoveAtATimeAndHideAtTheEnds()
    {
        Begin();
        ui.OnupGrade();
        Player.Frame();
        Assert.True(Shown(ui.bikeSelectionPanel) && !Shown(ui.homePanel));
        Assert.Equal("bikeRightArrow", Names(ui.bikeLeftArrow, ui.bikeRightArrow));
        ui.OnRightArrowBike();
        Scene.Wait(0.5);
        // This second press comes 0.5 s into the first move and is ignored. The bikes, which
        // started at 0, -1000 and -2000, end up only one step to the right.
        ui.OnRightArrowBike();
        Scene.Wait(0.6);
        Assert.Equal(new[] { 1000f, 0f, -1000f }, Xs(ui.Bikes.ToArray()));
        Assert.Equal("bikeLeftArrow bikeRightArrow", Names(ui.bikeLeftArrow, ui.bikeRightArrow));
        ui.OnRightArrowBike();
        Scene.Wait(1.1);
        Assert.Equal(new[] { 2000f, 1000f, 0f }, Xs(ui.Bikes.ToArray()));
        Assert.Equal("bikeLeftArrow", Names(ui.bikeLeftArrow, ui.bikeRightArrow));
        ui.OnSelectBike();
        Assert.True(Shown(ui.homePanel) && Shown(ui.mainPanel) && !Shown(ui.bikeSelectionPanel));
    }

    [Fact]
    public void ShareMenuSlidesInOnADarkBackgroundAndOutAgain()
    {
        Begin();
        ui.ShareCall();
        Assert.True(Shown(ui.twitterButton) && Shown(ui.background));
        // While the share menu is open, the result buttons retry, next and menu are disabled.
        Assert.False(ui.retry.isEnabled || ui.next.isEnabled || ui.menu.isEnabled);
        Scene.Wait(0.1);
        // Calling again 0.1 s in, while the buttons are still sliding, leaves the menu open.
        ui.ShareCall();
        Scene.Wait(0.2);
        Assert.InRange(ui.twitterButton.localPosition.x, -150f, -130f);
        Assert.InRange(ui.background.color.a, 0.5f, 147f / 256f);
        Assert.True(Shown(ui.twitterButton));
        ui.ShareCall();
        Scene.Wait(0.3);
        Assert.False(Shown(ui.twitterButton) || Shown(ui.LINEButton) || Shown(ui.background));
        // The third call closes the menu, hides the buttons and background, and enables the result
        // buttons again.
        Assert.True(ui.retry.isEnabled && ui.next.isEnabled && ui.menu.isEnabled);
    }

    void ShareTo(Action<UIManager> share)
    {
        Begin();
        // Level 3 and score 250 are the values each share message must carry.
        UIManager.currentLevel = 3;
        BikeController.score = 250;
        share(ui);
    }

    [Fact]
    public void TwitterShareHasTheLevelScoreAndImage()
    {
        ShareTo(u => u.ShareTwitter());
        // The image name shareTexture is the asset that Scene's Add named after the field.
        Assert.Matches(@"Twitter share: .*ステージ 3 を 250 点[^\[]*\[image: shareTexture\]", log.ToString());
    }

    [Fact]
    public void LineShareOpensTheEscapedMessageUrl()
    {
        ShareTo(u => u.ShareLINE());
        // EscapeURL encodes with WebUtility.UrlEncode, which turns spaces into '+', so the numbers
        // appear as +3+ and +250+.
        Assert.Matches(@"Open URL: http://line\.me/R/msg/text/\?\S*\+3\+\S*\+250\+\S*\n", log.ToString());
    }

    [Fact]
    public void FacebookShareLogsInAndPostsTheLevelAndScore()
    {
        ShareTo(u => u.ShareFacebook());
        // FB here sets both flags when Init and Login are called.
        Assert.True(FB.IsInitialized && FB.IsLoggedIn);
        Assert.Matches("Facebook feed: .*ステージ 3 を 250 点", log.ToString());
    }

    [Fact]
    public void ReviewAndBannerOpenTheirPages()
    {
        Begin();
        ui.OnReview();
        ui.OnClickAppsBanner();
        // Both pages are opened through Application.OpenURL, which only logs the address.
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.lanrovik.unitychanmt", log.ToString());
        Assert.Contains("Open URL: http://games.example/", log.ToString());
    }

    [Fact]
    public void EscapeInTheStartSceneQuits()
    {
        Begin();
        Player.Frame(KeyCode.Escape);
        // In the start scene, Escape ends the game through Application.Quit.
        Assert.True(Player.Quit);
    }

    [Fact]
    public void LoadingSpinnerTurns200DegreesASecondClockwise()
    {
        Begin();
        Click("Level1");
        float before = Scene.spinner.localEulerAngles.z;
        Scene.Wait(0.5);
        // Clockwise is a negative turn about z: 0.5 s at 200° a second is -100°, which
        // Transform.Rotate's wrap into 0–360 shows as +260.
        Assert.Equal((before + 260f) % 360f, Scene.spinner.localEulerAngles.z, 0.1f);
    }
}
