using System.Collections;
using UnityEngine;

public class UI : MonoBehaviour
{
    public static UI instance;

    public GameObject alphaImage;
    public GameObject[] crossImage;
    public int selectNumber;

    void Awake()
    {
        instance = this;
        selectNumber = DataController.instance.SelectNumber;
    }

    /// <summary>
    /// The rewarded continue: the round goes on with its full count of balls.
    /// </summary>
    public void OneMoreLogic()
    {
        DataController.instance.OneMore = true;
        DataController.instance.InGame = true;
        DataController.instance.BallCount = DataController.instance.MaxBall;
        GameController.instance.continueObject.SetActive(false);
        GameController.instance.black.SetActive(false);
        GameController.instance.gameState = Enum.Game.Wait;
    }

    /// <summary>
    /// Counts the coins up over ten frames; -1 is the rewarded video's reward.
    /// </summary>
    public IEnumerator GetCoinLogic(int count)
    {
        if (count == -1)
        {
            count = Value.REWARD_COIN;
        }
        int start = DataController.instance.Coin;
        for (int i = 1; i <= 10; i++)
        {
            DataController.instance.Coin = start + count * i / 10;
            GameController.instance.gameOverCoinText.text = DataController.instance.Coin.ToString();
            if (DataController.instance.Coin >= 100)
            {
                alphaImage.SetActive(false);
            }
            yield return null;
        }
    }
}
