// Each test starts the game as the example does, in its own saved-data folder, drives frames and reads what the
// game shows, saves and logs.
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Percent;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test reads and writes static singletons, the console and process-wide settings, which is
/// why test parallelization is turned off for the assembly; xUnit builds a new instance per test,
/// so each test gets its own log and data folder.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects all console output from the constructor on, including the boot itself, so Logged
    /// can also match lines written before the test body ran.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// These read the singleton on every access, so after Program.Boot or a scene load they point
    /// at the new instances; Game is null whenever the Lobby is the scene that was loaded.
    /// </summary>
    static DataController Data => DataController.instance;
    static GameController Game => GameController.instance;
    static UM_GameServiceManager Service => UM_GameServiceManager.Instance;

    /// <summary>
    /// Order matters: the data path and console redirect must be in place before Program.Boot, or
    /// the boot would load saved data from a shared folder and its "Scene: Lobby" line would be
    /// lost.
    /// </summary>
    public GameTests()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Console.SetOut(log);
        Program.Boot();
    }

    /// <summary>
    /// Commands run in the given order, for example "scene Game" then "wait 0.3", so frames advance
    /// only through these calls.
    /// </summary>
    static void Run(params string[] commands) => Array.ForEach(commands, Program.Run);

    /// <summary>
    /// One second is enough for the pipe to come in and the balls to appear; GameSceneStarts...
    /// shows they arrive between 0.3 and 0.5 seconds.
    /// </summary>
    static void Play() => Run("scene Game", "wait 1");

    /// <summary>
    /// Substring search over the whole log, so it cannot tell whether a line appeared once or many
    /// times.
    /// </summary>
    bool Logged(string text) => log.ToString().Contains(text);

    [Fact]
    public void BootLoadsAFreshInstallAndResumesARoundInProgress()
    {
        Assert.True(Logged("Scene: Lobby") && Service.IsConnected && GoogleMobileAd.IsInterstitialReady && IronSource.Agent.isRewardedVideoAvailable());
        // Fresh install defaults: 99 balls, effects on, ball type 1, data version 1.
        Assert.Equal((99, true, 1, 1), (Data.BallCount, Data.Effect, Data.SelectNumber, Data.Version));
        Play();
        // Booting again while a round is saved as in progress goes straight back to the Game scene
        // instead of the Lobby.
        Program.Boot();
        Assert.NotNull(Game);
    }

    [Fact]
    public void LoadDataResetsAnUnversionedRoundAndSendsARoundWithNoBallsToTheLobby()
    {
        // Version 0 marks data as unversioned; boot then clears the round, so Score reads 0,
        // Version becomes 1 and InGame becomes false.
        ObscuredPrefs.SetInt("Version", 0);
        ObscuredPrefs.SetBool("InGame", true);
        ObscuredPrefs.SetInt("Score", 300);
        Program.Boot();
        Assert.Equal((0, 1, false), (ObscuredPrefs.GetInt("Score"), Data.Version, Data.InGame));
        Play();
        // A round saved with zero balls is not resumed: the next boot stays in the Lobby.
        Data.BallCount = 0;
        Program.Boot();
        Assert.Null(Game);
    }

    [Fact]
    public void EveryPropertyIsReadBackByTheNextLaunchAndBallCountOnlyFromARound()
    {
        Data.Coin = 7;
        Data.Effect = false;
        Data.RateCheck = true;
        Data.NoAds = true;
        Data.SelectNumber = 9;
        Data.OneMore = true;
        Data.BoxHitCount = 3;
        Data.BoxHeightLevel = 2;
        Data.BoxDirectionToRight = true;
        Data.Level = 4;
        Data.GetHiddenBall = true;
        // Score and BallCount are set only after Play so they are written during a round.
        Play();
        Data.Score = 42;
        Data.BallCount = 12;
        Program.Boot();
        Assert.Equal((7, false, true, true, 9, true, 3, 2, true, 4, true, 42, 12, true),
            (Data.Coin, Data.Effect, Data.RateCheck, Data.NoAds, Data.SelectNumber, Data.OneMore, Data.BoxHitCount, Data.BoxHeightLevel,
             Data.BoxDirectionToRight, Data.Level, Data.GetHiddenBall, Data.Score, Data.BallCount, Data.InGame));
        // After GameOver InGame is false, so the BallCount of 3 set afterwards is not what the
        // next launch reads; the value saved during the round, 12, comes back.
        Game.GameOver();
        Data.BallCount = 3;
        Program.Boot();
        Assert.Equal(12, Data.BallCount);
    }

    [Fact]
    public void SavedBallsAreUnlockedAtLaunchUpToTheSixtieth()
    {
        // Balls 0 and 1 are unlocked without being saved, ball 2 stays locked, and saving ball 60
        // unlocks nothing at launch.
        Data.SaveBall(5);
        Data.SaveBall(60);
        Program.Boot();
        Assert.True(Data.balls[0] && Data.balls[1] && Data.balls[5]);
        Assert.False(Data.balls[2] || Data.balls[60]);
    }

    [Fact]
    public void GameSceneStartsARoundAndBringsTheBallsOutOnceThePipeIsIn()
    {
        Data.BestScore = 100;
        // At 0.3 seconds the pipe is still moving and no ball is active yet; by 0.5 seconds all 99
        // balls are active, the state is Wait and the pipe rests at y -1054.
        Run("scene Game", "wait 0.3");
        Assert.Empty(Game.activeBall);
        Run("wait 0.2");
        Assert.Equal((99, Enum.Game.Wait, -1054f), (Game.activeBall.Count, Game.gameState, Game.pipe.GetComponent<RectTransform>().anchoredPosition.y));
        Assert.Equal((1500f, 1008f), (Game.buy1200.anchoredPosition.x, Game.back.anchoredPosition.x));
        Assert.Equal(("0", "x 99", "0", "0"), (Game.scoreText.text, Game.ballCountText.text, Game.coinText.text, Game.gameOverCoinText.text));
        // A new round with BestScore 100 shows the tutorial and the banner but no cross promotion.
        Assert.True(Data.InGame && Logged("banner shown") && Game.tutorial.activeSelf && !CrossMarketingManager.DidShowed);
        Assert.Equal((0f, -8f), (Game.bottomCollider.transform.position.y, Game.balls.transform.position.y));
    }

    [Fact]
    public void AResumedRoundShowsCrossPromotionOncePerSessionAndNoAdsHidesTheAds()
    {
        Data.SelectNumber = 46;
        Data.BestScore = 101;
        // Three scene loads in one session show cross promotion only once.
        Run("scene Game", "scene Game", "scene Game");
        Assert.Equal(1, CrossMarketingManager.Instance.Shown);
        // With this ball type and BestScore the balls sit at y -7 and the floor collider at y -11,
        // against -8 and 0 in a new round.
        Assert.Equal((-7f, -11f), (Game.balls.transform.position.y, Game.bottomCollider.transform.position.y));
        Assert.False(Game.tutorial.activeSelf);
        // Turning NoAds on and relaunching resumes the round, skips cross promotion and leaves
        // "banner hidden" as the last line logged.
        Data.NoAds = true;
        Program.Boot();
        Assert.True(Game != null && !CrossMarketingManager.DidShowed && log.ToString().TrimEnd().EndsWith("banner hidden"));
    }

    [Fact]
    public void AimingSweepsTheLineFromTheOldTargetToTheNewOne()
    {
        Play();
        var aim = Game.balls.GetComponent<_2D_Reflection>();
        // Aiming at (0,2) then (4,2) starts a sweep: a quarter second in, current_dir.x lies
        // between 1.5 and 2.5 while y stays 10, and moveCanon is true.
        Game.UpdateLineRenderer(new Vector3(0, 2, 0));
        Game.UpdateLineRenderer(new Vector3(4, 2, 0));
        Run("wait 0.25");
        Assert.True(Game.moveCanon && aim.current_dir.y == 10f);
        Assert.InRange(aim.current_dir.x, 1.5f, 2.5f);
        // After another 0.3 seconds the sweep has finished, moveCanon is false, x is near 4 and
        // the line still has points.
        Run("wait 0.3");
        Assert.False(Game.moveCanon || Game.balls.GetComponent<LineRenderer>().positionCount == 0);
        Assert.InRange(aim.current_dir.x, 3.5f, 4f);
        // Retargeting mid-sweep from a -4 aim back to 4 starts the new sweep from wherever the
        // line was, so after 0.3 seconds it is still moving and x is only between 1.5 and 3.5.
        Game.UpdateLineRenderer(new Vector3(-4, 2, 0));
        Run("wait 0.25");
        Game.UpdateLineRenderer(new Vector3(4, 2, 0));
        Run("wait 0.3");
        Assert.True(Game.moveCanon);
        Assert.InRange(aim.current_dir.x, 1.5f, 3.5f);
    }

    [Fact]
    public void ScoreAndCoinsUpdateTheRound()
    {
        Play();
        Data.Score = 150;
        Data.BestScore = 150;
        Data.Coin = 30;
        // countScoreForAd follows Score; the game-over coin text mirrors the coin count.
        Assert.Equal(("150", "30", "30", 150), (Game.scoreText.text, Game.coinText.text, Game.gameOverCoinText.text, Data.countScoreForAd));
        Assert.Equal(new[] { "100_score_tan" }, Service.Achievements);
        Assert.Equal(150, Service.Scores["BestScore"]);
    }

    [Fact]
    public void ScoreUnlocksOneAchievementPerChangeHighestFirstAndOnlyInARound()
    {
        // Outside a round the score is saved and countScoreForAd stays 0, but no achievement is
        // unlocked.
        Data.Score = 2500;
        Assert.Equal((2500, 0), (ObscuredPrefs.GetInt("Score"), Data.countScoreForAd));
        Assert.Empty(Service.Achievements);
        Play();
        Data.Score = 2500;
        // At 2500 only "200_score_tan" is unlocked; the next change to 2600 adds "1000_score_tan",
        // one achievement per change.
        Assert.Equal(new[] { "200_score_tan" }, Service.Achievements);
        Data.Score = 2600;
        Assert.Equal(new[] { "200_score_tan", "1000_score_tan" }, Service.Achievements);
    }

    [Fact]
    public void ContinueEndsTheRoundAndOffersAnotherGo()
    {
        Play();
        Data.Score = 50;
        Game.Continue();
        // Continue ends the round at once, raises BestScore from 0 to 50 and opens the continue
        // panel over a dark overlay.
        Assert.True(!Data.InGame && Data.BestScore == 50 && Logged("PlayOneShot gameEnd") && Game.black.activeSelf && Game.continueObject.activeSelf);
        var yes = Game.yes.GetComponent<RectTransform>();
        Run("wait 1");
        // After one second the yes button is still at -254.5, during the next second it rises
        // toward 0, and by 3.1 seconds the continue line has emptied to 0.
        Assert.Equal(-254.5f, yes.anchoredPosition.y);
        Run("wait 1");
        Assert.InRange(yes.anchoredPosition.y, -185f, 0f);
        Run("wait 1.1");
        Assert.Equal(0f, Game.continueLine.fillAmount);
    }

    [Fact]
    public void GameOverShowsTheResultPanels()
    {
        Play();
        Data.Score = 2000;
        Game.GameOver();
        Assert.True(!Data.InGame && Logged("PlayOneShot gameOver") && UI.instance.alphaImage.activeSelf && Game.gameOver.activeSelf);
        // A score of 2000 shows an interstitial and resets countScoreForAd to 0.
        Assert.Equal((2000, 1, 0), (Data.BestScore, GoogleMobileAd.InterstitialsShown, Data.countScoreForAd));
        Assert.Equal(("2000", "2000"), (Game.score.text, Game.bestScore.text));
        Run("wait 2");
        // Two seconds later the hold panel has slid to x 0 and the second cross image is scaled to
        // 1.7.
        Assert.Equal((0f, 1.7f), (Game.hold.GetComponent<RectTransform>().anchoredPosition.x, UI.instance.crossImage[1].transform.localScale.x));
    }

    [Fact]
    public void GameOverAndContinueKeepTheAdOverlayAndBestScoreRules()
    {
        Data.BestScore = 5000;
        Data.Coin = 100;
        Play();
        // 1999 is below the score that showed an interstitial above, so none is shown, the overlay
        // stays off and countScoreForAd keeps 1999; BestScore 5000 is not lowered.
        Data.Score = 1999;
        Game.GameOver();
        Assert.Equal((0, 1999, 5000, false), (GoogleMobileAd.InterstitialsShown, Data.countScoreForAd, Data.BestScore, UI.instance.alphaImage.activeSelf));
        Play();
        Data.Score = 2000;
        // With NoAds set, a 2000 round that is continued and then ended shows no interstitial, yet
        // countScoreForAd still resets to 0.
        Data.NoAds = true;
        Game.Continue();
        Game.GameOver();
        Assert.Equal((0, 0, 5000), (GoogleMobileAd.InterstitialsShown, Data.countScoreForAd, Data.BestScore));
    }

    [Fact]
    public void BoxesDropPooledCoinsAndBallsThatGoBackLater()
    {
        Data.BallCount = 0;
        Play();
        // Both drops leave the box moving upward; the ball is a trigger with gravity scale 2.
        Game.MakeCoin(Game.emptyBox);
        Game.MakeBall(Game.emptyBox);
        GameObject coin = GameObject.Find("Coin"), ball = GameObject.Find("Ball");
        Assert.True(coin.GetComponent<Rigidbody2D>().velocity.y > 0 && ball.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.True(ball.GetComponent<CircleCollider2D>().isTrigger && ball.GetComponent<Rigidbody2D>().gravityScale == 2f);
        // The coin returns to the pool within 1.1 seconds and the ball within 2.8 seconds.
        Run("wait 1.1");
        Assert.False(coin.activeSelf);
        Run("wait 1.7");
        Assert.False(ball.activeSelf);
        // The same pooled ball is reused and within 0.1 seconds is fully opaque again.
        Game.MakeBall(Game.emptyBox);
        Run("wait 0.1");
        Assert.Equal(1f, ball.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void MakeBallTriggersTheCollidersOfTheBallTypeAndAFullPoolGivesNothing()
    {
        Data.BallCount = 0;
        // Each tuple is a ball type, whether its polygon collider is a trigger and how many
        // enabled circle colliders are triggers.
        foreach (var (type, polygon, circles) in new[] { (53, true, 0), (50, false, 2), (7, false, 1) })
        {
            Data.SelectNumber = type;
            Run("scene Game");
            Game.MakeBall(Game.emptyBox);
            var ball = GameObject.Find("Ball");
            Assert.Equal((polygon, circles), (ball.GetComponent<PolygonCollider2D>().isTrigger, ball.GetComponents<CircleCollider2D>().Count(c => c.enabled && c.isTrigger)));
        }
        // 150 more requests overfill the pool; the test passes as long as none of them throws.
        for (int i = 0; i < 150; i++)
            Game.MakeBall(Game.emptyBox);
    }

    [Fact]
    public void InitPutsTheRoundBackToANewGame()
    {
        Play();
        Data.Score = 300;
        Data.BallCount = 20;
        Data.Level = 3;
        Data.BoxHitCount = 2;
        Data.BoxHeightLevel = 1;
        Data.BoxDirectionToRight = true;
        Data.OneMore = true;
        // Init resets score, balls to 99, level and box state, and clears InGame, so the next boot
        // stays in the Lobby.
        Game.Init();
        Program.Boot();
        Assert.Equal((false, 0, 99, 0, 0, 0, false, false), (Game != null, Data.Score, Data.BallCount, Data.Level, Data.BoxHitCount, Data.BoxHeightLevel, Data.BoxDirectionToRight, Data.OneMore));
    }

    [Fact]
    public void PauseStopsTimeTweensAndTheAimSweep()
    {
        Run("scene Game", "wait 0.1");
        Game.UpdateLineRenderer(new Vector3(0, 2, 0));
        Game.UpdateLineRenderer(new Vector3(4, 2, 0));
        Run("wait 0.1");
        Game.Pause();
        Run("wait 0.1");
        var pipe = Game.pipe.GetComponent<RectTransform>();
        // Values captured a tenth of a second after pausing must be unchanged one second later,
        // since time scale is 0.
        var (dir, y) = (Game.balls.GetComponent<_2D_Reflection>().current_dir, pipe.anchoredPosition.y);
        Run("wait 1");
        Assert.Equal((0f, Enum.Game.End, dir, y), (Time.timeScale, Game.gameState, Game.balls.GetComponent<_2D_Reflection>().current_dir, pipe.anchoredPosition.y));
        Assert.True(Game.moveCanon && Game.pause.activeSelf && Logged("PlayOneShot button"));
        Assert.Empty(Game.activeBall);
    }

    [Fact]
    public void RewardedVideoGivesWhatTheAdStateAsksFor()
    {
        Play();
        Data.BallCount = 10;
        Game.Continue();
        ADController.instance.ShowRewardedVideo();
        Run("wait 0.3");
        // The rewarded video in the default ad state neither resumes the round nor gives coins.
        Assert.Equal((false, 0), (Data.InGame, Data.Coin));
        Game.adSate = Enum.AD.ONEMORE;
        ADController.instance.ShowRewardedVideo();
        // In the ONEMORE state the video restores 99 balls, resumes the round in Wait and closes
        // the continue panel and overlay.
        Assert.Equal((true, true, 99, Enum.Game.Wait, false, false),
            (Data.OneMore, Data.InGame, Data.BallCount, Game.gameState, Game.continueObject.activeSelf, Game.black.activeSelf));
        Data.Coin = 60;
        Game.GameOver();
        Game.adSate = Enum.AD.GETCOIN;
        ADController.instance.ShowRewardedVideo();
        Run("wait 0.3");
        // GETCOIN adds Value.REWARD_COIN; the text "110" from 60 coins implies a reward of 50.
        Assert.Equal((60 + Value.REWARD_COIN, "110", false), (Data.Coin, Game.gameOverCoinText.text, UI.instance.alphaImage.activeSelf));
    }

    [Fact]
    public void InterstitialRestoresTimeAndTheNextIsLoadedAndTheBannerToggles()
    {
        // Showing an interstitial sets time scale back to 1 and loads the next one.
        Time.timeScale = 0f;
        ADController.instance.ShowInterstitialAd();
        Assert.Equal((1f, 1, true), (Time.timeScale, GoogleMobileAd.InterstitialsShown, GoogleMobileAd.IsInterstitialReady));
        ADController.instance.ShowBanner();
        Assert.True(Logged("banner shown"));
        ADController.instance.HideBanner();
        Assert.EndsWith("banner hidden", log.ToString().TrimEnd());
    }

    [Fact]
    public void GameServicesReceiveAchievementsScoresAndPause()
    {
        GPGS.instance.UpdateAchievement("100_score_tan");
        GPGS.instance.UpdateLeaderBoard("BestScore", 70);
        GPGS.instance.ShowLeaderBoard();
        GPGS.instance.ShowAchievement();
        // The pause command line reaches ADController, which pauses the rewarded-video agent.
        Run("ADController.OnApplicationPause true");
        Assert.True(Logged("leaderboards: BestScore 70") && Logged("achievements: 100_score_tan") && IronSource.Agent.paused);
    }
}
