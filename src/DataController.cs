/*
 * Holds the player's saved progress and settings as a persistent singleton, loading them from
 * ObscuredPrefs in Awake and writing each back through its property setter. Most setters save at
 * once, but BallCount saves only while a run is active. While InGame is true, Score and Coin also
 * refresh GameController texts, so GameController.instance must exist then. Score unlocks score
 * achievements and BestScore submits to the leaderboard, both through GPGS. LoadData writes most
 * fields directly, but BestScore, InGame and Effect go through their setters, so loading already
 * needs GPGS.instance.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DataController : MonoBehaviour
{
    public static DataController instance;

    /// <summary>
    /// One unlock flag per ball, indexed by ball number; LoadBall fills indices 0 to 59.
    /// </summary>
    public bool[] balls = new bool[Value.MAX_BALL];
    public float LineLength = 100f;

    private int coin;
    private int score;
    private int bestScore;
    private int ballCount;
    private int maxBall;

    private bool inGame;
    private bool effect;
    private bool rateCheck;
    private bool noAds;

    private bool oneMore;

    private int selectNumber;

    private int level;

    public int checkCountGoToLobby;
    public bool checkGetCoin;

    /// <summary>
    /// Set to the score on each in-game Score set; GameOver shows an interstitial once it reaches
    /// 2000 and then resets it to 0. It is not saved.
    /// </summary>
    public int countScoreForAd;

    private int boxHitCount;
    private int boxHeightLevel;
    private bool boxDirectionToRight;

    private bool getHiddenBall;

    private int version;

    void Awake()
    {
        DontDestroyOnLoad(this);
        instance = this;
        // Caps rendering at 60 frames per second for the whole app.
        Application.targetFrameRate = 60;

        LoadData();
    }

    void LoadData()
    {
        BestScore = ObscuredPrefs.GetInt("BestScore");
        InGame = ObscuredPrefs.GetBool("InGame");
        // With nothing saved, Effect defaults to on and SelectNumber to 1.
        Effect = ObscuredPrefs.GetBool("Effect", true);
        rateCheck = ObscuredPrefs.GetBool("RateCheck");
        noAds = ObscuredPrefs.GetBool("NoAds");
        oneMore = ObscuredPrefs.GetBool("OneMore");
        coin = ObscuredPrefs.GetInt("Coin");
        selectNumber = ObscuredPrefs.GetInt("SelectNumber", 1);
        getHiddenBall = ObscuredPrefs.GetBool("GetHiddenBall");
        version = ObscuredPrefs.GetInt("Version");

        // With nothing saved, a run starts with 99 balls.
        ballCount = ObscuredPrefs.GetInt("BallCount", 99);
        score = ObscuredPrefs.GetInt("Score");

        // MaxBall is not saved, so it is rebuilt from the loaded ball count on each launch.
        MaxBall = ballCount;

        LoadBall();
        LoadBox();
        // A stored Version of 0 means none was ever saved, so the saved run is dropped and Version
        // is saved as 1, and this happens once. InGame is set false first, so BallCount = 99
        // changes only the in-memory count.
        if (version == 0)
        {
            Version = 1;
            InGame = false;
            BallCount = 99;
            Score = 0;
        }

        // A saved run with no balls left cannot go on, so the next launch opens the lobby.
        if (ballCount == 0)
        {
            InGame = false;
        }
    }

    void LoadBox()
    {
        boxHitCount = ObscuredPrefs.GetInt("BoxHitCount", 0);
        boxHeightLevel = ObscuredPrefs.GetInt("BoxHeightLevel");
        boxDirectionToRight = ObscuredPrefs.GetBool("BoxDirectionToRight", false);
        level = ObscuredPrefs.GetInt("Level");
    }

    public void SaveBall(int i)
    {
        // Records the unlock in memory and in prefs under "Ball" plus the index, for example
        // "Ball7".
        balls[i] = true;
        ObscuredPrefs.SetBool("Ball" + i, true);
    }

    public void LoadBall()
    {
        for (int i = 0; i < 60; i++)
        {
            // Balls 0 and 1 are unlocked whatever the saved data says.
            if(i == 0 || i == 1)
            {
                balls[i] = true;
            }
            else
            {
                balls[i] = ObscuredPrefs.GetBool("Ball" + i);
            }
        }
    }

    void OnApplicationQuit()
    {
    }

    public int Coin
    {
        set
        {
            coin = value;
            ObscuredPrefs.SetInt("Coin", coin);
            // The texts are refreshed only during a run, while GameController exists.
            if (inGame == true)
            {
                GameController.instance.coinText.text = coin.ToString();
                GameController.instance.gameOverCoinText.text = coin.ToString();
            }

        }
        get
        {
            return coin;
        }
    }

    public int Score
    {
        set
        {
            score = value;
            ObscuredPrefs.SetInt("Score", score);
            // Score is saved in every case; achievements, countScoreForAd and the score text are
            // updated only during a run.
            if (InGame == true)
            {
                // The else-if chain checks the highest threshold first and unlocks at most one
                // achievement per set; each is flagged in prefs so it fires once. Example: a jump
                // from 0 to 2500 unlocks only the 2000 one, and the next set at or above 1000
                // unlocks the 1000 one.
                if(score >= 5000 && ObscuredPrefs.GetBool("500_score_tan") == false)
                {
                    ObscuredPrefs.SetBool("500_score_tan", true);
                    GPGS.instance.UpdateAchievement("500_score_tan");
                }
                else if(score >= 4000 && ObscuredPrefs.GetBool("400_score_tan") == false)
                {
                    ObscuredPrefs.SetBool("400_score_tan", true);
                    GPGS.instance.UpdateAchievement("400_score_tan");
                }
                else if(score >= 3000 && ObscuredPrefs.GetBool("300_score_tan") == false)
                {
                    ObscuredPrefs.SetBool("300_score_tan", true);
                    GPGS.instance.UpdateAchievement("300_score_tan");
                }
                else if (score >= 2000 && ObscuredPrefs.GetBool("200_score_tan") == false)
                {
                    ObscuredPrefs.SetBool("200_score_tan", true);
                    GPGS.instance.UpdateAchievement("200_score_tan");
                }
                else if (score >= 1000 && ObscuredPrefs.GetBool("1000_score_tan") == false)
                {
                    ObscuredPrefs.SetBool("1000_score_tan", true);
                    GPGS.instance.UpdateAchievement("1000_score_tan");
                }
                else if (score >= 100 && ObscuredPrefs.GetBool("100_score_tan") == false)
                {
                    ObscuredPrefs.SetBool("100_score_tan", true);
                    GPGS.instance.UpdateAchievement("100_score_tan");
                }
                countScoreForAd = score;
                GameController.instance.UpdateScoreText();
            }
        }
        get
        {
            return score;
        }
    }

    public int BestScore
    {
        set
        {
            bestScore = value;
            ObscuredPrefs.SetInt("BestScore", bestScore);
            // Every set submits to the "BestScore" leaderboard, including the set made in
            // LoadData.
            GPGS.instance.UpdateLeaderBoard("BestScore", instance.BestScore);
        }
        get
        {
            return bestScore;
        }
    }

    public int BallCount
    {
        set
        {
            ballCount = value;
            // Outside a run the count changes only in memory and no text is refreshed.
            if (InGame == true)
            {
                ObscuredPrefs.SetInt("BallCount", ballCount);
                GameController.instance.UpdateBallCountText();
            }
        }
        get
        {
            return ballCount;
        }
    }

    public int MaxBall
    {
        set
        {
            // Held only in memory and never written to prefs.
            maxBall = value;
        }
        get
        {
            return maxBall;
        }
    }

    public bool InGame
    {
        set
        {
            inGame = value;
            // Saved so a relaunch can resume the run; ADController.Start picks the scene from this
            // value.
            ObscuredPrefs.SetBool("InGame", inGame);
        }

        get
        {
            return inGame;
        }
    }

    public bool Effect
    {
        set
        {
            effect = value;
            ObscuredPrefs.SetBool("Effect", effect);
        }

        get
        {
            return effect;
        }
    }

    public bool RateCheck
    {
        set
        {
            rateCheck = value;
            ObscuredPrefs.SetBool("RateCheck", rateCheck);
        }

        get
        {
            return rateCheck;
        }
    }

    public bool NoAds
    {
        set
        {
            noAds = value;
            ObscuredPrefs.SetBool("NoAds", noAds);
        }

        get
        {
            return noAds;
        }
    }

    public bool OneMore
    {
        set
        {
            oneMore = value;
            ObscuredPrefs.SetBool("OneMore", oneMore);
        }

        get
        {
            return oneMore;
        }
    }

    public int SelectNumber
    {
        set
        {
            selectNumber = value;
            ObscuredPrefs.SetInt("SelectNumber", selectNumber);
        }

        get
        {
            return selectNumber;
        }
    }

    public int Level
    {
        set
        {
            level = value;
            ObscuredPrefs.SetInt("Level", level);
        }
        get
        {
            return level;
        }
    }

    public int BoxHitCount
    {
        set
        {
            boxHitCount = value;
            ObscuredPrefs.SetInt("BoxHitCount", boxHitCount);
        }
        get
        {
            return boxHitCount;
        }
    }

    public int BoxHeightLevel
    {
        set
        {
            boxHeightLevel = value;
            ObscuredPrefs.SetInt("BoxHeightLevel", boxHeightLevel);
        }
        get
        {
            return boxHeightLevel;
        }
    }

    public bool BoxDirectionToRight
    {
        set
        {
            boxDirectionToRight = value;
            ObscuredPrefs.SetBool("BoxDirectionToRight", boxDirectionToRight);
        }
        get
        {
            return boxDirectionToRight;
        }
    }

    public bool GetHiddenBall
    {
        set
        {
            getHiddenBall = value;
            ObscuredPrefs.SetBool("GetHiddenBall", getHiddenBall);
        }
        get
        {
            return getHiddenBall;
        }
    }

    public int Version
    {
        set
        {
            version = value;
            ObscuredPrefs.SetInt("Version", version);
        }
        get
        {
            return version;
        }
    }
}
