/*
 * Runs one play session in the game scene. Awake marks the run active, shows or hides the banner
 * by NoAds and slides the pipe in. When that tween ends, it draws BallCount balls from the ball
 * pool into activeBall and moves gameState to Wait. While the player aims, UpdateLineRenderer and
 * UpdateBallLine ease the aim direction of the _2D_Reflection on the Balls object toward each new
 * target. A run ends through Continue or GameOver, which set InGame false and record a new best
 * score; Init resets the saved run values and Pause freezes time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EZObjectPools;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    public Enum.Game gameState;
    public Enum.AD adSate;
    public GameObject gameOver;
    [System.NonSerialized]
    public GameObject balls;
    public GameObject emptyBox;
    public GameObject pause;
    public GameObject continueObject;
    public GameObject hold;
    public GameObject yes;
    public GameObject balls40;
    public GameObject pipe;

    [System.NonSerialized]
    public bool moveCanon;
    public Text score;
    public Text bestScore;
    public Image continueLine;
    public List<GameObject> activeBall = new List<GameObject>();
    public EZObjectPool objectPool;
    public Text coinText;
    public Text gameOverCoinText;
    public Text ballCountText;
    public GameObject bottomCollider;
    public Text scoreText;
    public GameObject black;
    public bool type;

    private Vector3 currentTargetPosition;
    private float time;
    private int sweep;

    public RectTransform scoreObj;
    public RectTransform bestScoreObj;

    public RectTransform getCoin;
    public RectTransform getBall;
    public RectTransform buy100;
    public RectTransform buy220;
    public RectTransform buy500;
    public RectTransform buy1200;
    public RectTransform back;

    public GameObject tutorial;

    void Awake()
    {
        instance = this;
        // Looks the object up by name, so the scene must contain one named "Balls".
        balls = GameObject.Find("Balls");
        // InGame still holds the loaded value here, so this branch runs only when resuming a saved
        // run.
        if (DataController.instance.InGame == true)
        {
            if(Percent.CrossMarketingManager.DidShowed == false && DataController.instance.NoAds == false)
            {
                Percent.CrossMarketingManager.Instance.show();
            }
            balls.GetComponent<Balls>().GoToGameScene();
        }

        if(DataController.instance.NoAds == true)
            ADController.instance.HideBanner();
        else
            ADController.instance.ShowBanner();

        gameState = Enum.Game.Move;
        // From here the Score, Coin and BallCount setters refresh this scene's texts, and
        // BallCount is saved.
        DataController.instance.InGame = true;
        ballCountText.gameObject.SetActive(false);

        // For these ball selections the bottom collider is placed lower, at y = -11.
        if (DataController.instance.SelectNumber == 14 || DataController.instance.SelectNumber == 50 || DataController.instance.SelectNumber == 15 || DataController.instance.SelectNumber == 46 || DataController.instance.SelectNumber == 60)
        {
            bottomCollider.transform.position = new Vector2(0, -11f);
        }
        
        // Zero-duration tweens place the shop panels off-screen at once.
        buy100.DOAnchorPosX(1500f, 0);
        buy220.DOAnchorPosX(1500f, 0);
        buy500.DOAnchorPosX(1500f, 0);
        buy1200.DOAnchorPosX(1500f, 0);

        buy100.DOAnchorPosX(1500f, 0);
        back.DOAnchorPosX(1008f, 0);

        // The 0.4 s pipe tween gates play: balls are spawned and the state leaves Move only when
        // it completes.
        pipe.GetComponent<RectTransform>().DOAnchorPosY(-1054f, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ballCountText.gameObject.SetActive(true);
            gameState = Enum.Game.Wait;
            // InGame is true here unless something set it false during the 0.4 s tween.
            if(DataController.instance.InGame == true)
            {
                for (int i = 0; i < DataController.instance.BallCount; i++)
                {
                    GameObject ball;
                    // If the pool has no free ball, that pass adds nothing, so activeBall can end
                    // up shorter than BallCount.
                    if (balls.GetComponent<Balls>().ballPools.TryGetNextObject(balls.transform.position, balls.transform.rotation, out ball))
                    {
                        activeBall.Add(ball);
                    }
                }
            }
        });

        // The tutorial is hidden once the best score is over 100.
        if(DataController.instance.BestScore > 100)
        {
            tutorial.SetActive(false);
        }
    }

    void Start()
    {
        Time.timeScale = 1f;
        UpdateScoreText();
        UpdateBallCountText();
        coinText.text = DataController.instance.Coin.ToString();
        gameOverCoinText.text = DataController.instance.Coin.ToString();
    }

    public void UpdateLineRenderer(Vector3 targetPosition)
    {
        // Vector3.zero means no target yet, so the first call only stores the target and starts no
        // sweep.
        if (currentTargetPosition == Vector3.zero)
            currentTargetPosition = targetPosition;
        else
        {
            StartCoroutine(UpdateBallLine(targetPosition));
        }
    }

    IEnumerator UpdateBallLine(Vector3 newTargetPosition)
    {
        // A new sweep started mid-way takes over from where the running one has brought the aim.
        if (moveCanon)
        {
            currentTargetPosition = balls.GetComponent<_2D_Reflection>().current_dir + balls.transform.position;
            time = 0f;
        }
        // Each call takes a new sweep id. An older coroutine sees id != sweep on its next frame
        // and leaves its loop, so only the newest sweep moves the aim.
        int id = ++sweep;
        moveCanon = true;
        while (id == sweep)
        {
            // time rises by twice the frame delta, so each sweep lasts about half a second.
            if (time > 1f)
            {
                time = 0f;
                // The finished target becomes the start point of the next sweep.
                moveCanon = false;
                currentTargetPosition = newTargetPosition;
                break;
            }
            // Interpolates between the two targets and makes the result relative to the Balls
            // position. For example, at time 0.5 the aim points at the midpoint of the old and new
            // targets.
            balls.GetComponent<_2D_Reflection>().current_dir = Vector3.Lerp(currentTargetPosition, newTargetPosition, time) - balls.transform.position;
            balls.GetComponent<_2D_Reflection>().UpdateLine();
            time += Time.deltaTime * 2f;
            yield return null;
        }
    }

    public void UpdateBallCountText()
    {
        ballCountText.text = "x " + DataController.instance.BallCount;
    }

    public void UpdateScoreText()
    {
        scoreText.text = DataController.instance.Score.ToString();
    }

    public void Continue()
    {
        gameState = Enum.Game.End;
        DataController.instance.InGame = false;
        // Same best-score update as GameOver.
        if (DataController.instance.BestScore < DataController.instance.Score)
        {
            DataController.instance.BestScore = DataController.instance.Score;
        }
        SoundController.instance.PlayGameEnd();
        black.SetActive(true);

        continueObject.SetActive(true);

        // The continue bar drains from its current fill to empty over 3 seconds.
        continueLine.DOFillAmount(0f, 3f);

        Sequence sequence = DOTween.Sequence();

        sequence.Append(yes.GetComponent<RectTransform>().DOAnchorPosY(-186f, 0.4f));
        sequence.Append(yes.GetComponent<RectTransform>().DOAnchorPosY(-254.5f, 0.4f));

        sequence.AppendInterval(1f);
        // With -1 the loop never ends; each cycle is 0.4 s up, 0.4 s down and a 1 s pause, 1.8 s
        // in all.
        sequence.SetLoops(-1);
    }

    public void GameOver()
    {
        gameState = Enum.Game.End;
        SoundController.instance.PlayGameOver();
        DataController.instance.InGame = false;
        if (DataController.instance.BestScore < DataController.instance.Score)
        {
            DataController.instance.BestScore = DataController.instance.Score;
        }
        // Players with fewer than 100 coins get alphaImage turned on.
        if (DataController.instance.Coin < 100)
        {
            UI.instance.alphaImage.SetActive(true);
        }

        // countScoreForAd holds the last in-game score, so a game ending at 2000 or more shows an
        // interstitial unless ads were removed, and the counter is then cleared.
        if (DataController.instance.countScoreForAd >= 2000)
        {
            DataController.instance.countScoreForAd = 0;

            if(DataController.instance.NoAds == false)
                ADController.instance.ShowInterstitialAd();
        }

        score.text = DataController.instance.Score.ToString();
        bestScore.text = DataController.instance.BestScore.ToString();

        // UI.instance.selectNumber must be a valid index into crossImage.
        GameObject cross = UI.instance.crossImage[UI.instance.selectNumber];
        RectTransform crossRect = cross.GetComponent<RectTransform>();
        RectTransform holdRect = hold.GetComponent<RectTransform>();

        // Each panel is moved off-screen at once. The sequence below then brings them in one after
        // another, 0.3 s each, about 1.8 s for all six.
        scoreObj.DOAnchorPosY(1500f, 0);
        bestScoreObj.DOAnchorPosX(1500f, 0);
        getCoin.DOAnchorPosX(-1500f, 0);
        getBall.DOAnchorPosX(1500f, 0);

        holdRect.DOAnchorPosX(-1500f, 0);

        crossRect.DOScale(0f, 0f);
        gameOver.SetActive(true);
        hold.SetActive(true);
        black.SetActive(true);

        Sequence sequence = DOTween.Sequence();

        sequence.Append(scoreObj.DOAnchorPosY(0f, 0.3f));
        sequence.Append(bestScoreObj.DOAnchorPosX(0f, 0.3f));
        sequence.Append(getCoin.DOAnchorPosX(0f, 0.3f));
        sequence.Append(getBall.DOAnchorPosX(0f, 0.3f));
        sequence.Append(holdRect.DOAnchorPosX(0f, 0.3f));
        sequence.Append(crossRect.DOScale(1.7f, 0.3f));
    }

    public void MakeCoin(GameObject box)
    {
        GameObject coin;
        // When the pool has no free coin, nothing is spawned.
        if (objectPool.TryGetNextObject(box.transform.position, box.transform.rotation, out coin))
        {
            // A random sideways push between -100 and 100 plus a fixed upward 450 makes the coin
            // pop up from the box.
            coin.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-100f, 100f), 450f));
            StartCoroutine(coin.GetComponent<Coin>().CheckDelete());
        }
    }

    public void MakeBall(GameObject box)
    {
        GameObject ball;
        if (balls.GetComponent<Balls>().ballPools.TryGetNextObject(box.transform.position, box.transform.rotation, out ball))
        {
            // A zero-duration fade makes the reused ball fully opaque at once.
            ball.GetComponent<SpriteRenderer>().DOFade(1f, 0f);
            Rigidbody2D rigidBody = ball.GetComponent<Rigidbody2D>();
            StartCoroutine(ball.GetComponent<Unit>().CheckDelete());
            //두개짜리 특수사항
            if (DataController.instance.SelectNumber == 50)
            {
                var collider = ball.GetComponents<CircleCollider2D>();
                foreach (var col in collider)
                {
                    col.enabled = true;
                    col.isTrigger = true;
                }
            }
            //나비
            else if (DataController.instance.SelectNumber == 53)
            {
                ball.GetComponent<PolygonCollider2D>().enabled = true;
                ball.GetComponent<PolygonCollider2D>().isTrigger = true;  
            }
            else
            {
                ball.GetComponent<CircleCollider2D>().enabled = true;
                ball.GetComponent<CircleCollider2D>().isTrigger = true;


            }
            // Gravity 2 and an upward push of 350 with a random sideways part make the new ball
            // pop out of the box and fall.
            rigidBody.gravityScale = 2f;
            rigidBody.angularDrag = 0.05f;
            rigidBody.AddForce(new Vector2(Random.Range(-100f, 100f), 350f));
        }
    }

    /// <summary>
    /// Clears the run state. InGame is set false last, so during an active run BallCount 99 is
    /// still saved and the texts refresh before the setters stop doing so.
    /// </summary>
    public void Init()
    {
        DataController.instance.Score = 0;
        DataController.instance.BallCount = 99;
        DataController.instance.MaxBall = 99;

        DataController.instance.BoxHitCount = 0;
        DataController.instance.BoxHeightLevel = 0;
        DataController.instance.BoxDirectionToRight = false;
        DataController.instance.Level = 0;

        DataController.instance.OneMore = false;
        DataController.instance.InGame = false;
    }

    public void Pause()
    {
        // Time scale 0 stops physics and any tween that uses scaled time; gameState is set to End
        // as well.
        Time.timeScale = 0f;
        gameState = Enum.Game.End;
        SoundController.instance.PlayButton();
        pause.SetActive(true);
    }
}
