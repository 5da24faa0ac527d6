/*
 * Shows the player's score as a number that counts toward a target and fades in and out with a
 * star icon. The target starts from the saved PlayerScore. EarnScore adds to it and fades in, or
 * fades out after a delay when isLast is set. EarnSetScore saves the target and passes the gain
 * over the saved score to DailyScoreController.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreController : MonoBehaviour {
    public bool isActive;
    public float playerScore;
    public float targetScore;
    public Text playerScoreText;
    public Image playerScoreStarImage;

    int lastScoreLenght;
    Vector2 cachedSizeDelta;

    void Awake()
    {
        targetScore = PlayerPrefs.GetInt("PlayerScore");
        playerScore = targetScore;
   
        // A quick fade to zero hides the score until the first EarnScore.
        playerScoreText.DOFade(0, 0.1f);
    }
    public void EarnSetScore() {
        if(PlayerPrefs.GetInt("SyncAllScores") == 0)
        {
            PlayerPrefs.SetInt("SyncAllScores", 1);
        }
        Debug.Log("Score :" + PlayerPrefs.GetInt("PlayerScore") + " ---> " + (int)targetScore);
        // Only a positive gain is passed on; when the target is below the saved score, 0 is added.
        GetComponent<DailyScoreController>().AddDailyScore(Mathf.Max(0,((int)targetScore- PlayerPrefs.GetInt("PlayerScore"))));
        PlayerPrefs.SetInt("PlayerScore", (int)targetScore);
    }
    public void EarnScore(int value,bool isLast = false) {
        targetScore += value;

        if (isLast)
        {
            playerScoreText.DOKill();
            playerScoreStarImage.DOKill();
            playerScoreText.DOFade(0, 0.5f).SetDelay(0.2f).OnUpdate(()=> {
                CheckAlpha();
            });
            playerScoreStarImage.DOFade(0, 0.5f).SetDelay(0.2f);
        }
        else {
            playerScoreText.DOFade(1, 0.2f).OnUpdate(()=> {
                CheckAlpha();
            });
            playerScoreStarImage.DOFade(1, 0.2f);
        }
        CheckScoreText();
    }
    string scoreString;
	void Start () {
        if (cachedSizeDelta == Vector2.zero)
        {
            scoreString = string.Empty + playerScore;
            lastScoreLenght = scoreString.Length;
            // Width is 26.1 plus 20 per digit: a score of 350 has 3 digits and gives 86.1.
            playerScoreText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(26.1f + (lastScoreLenght * 20), 38.6f);
            cachedSizeDelta = playerScoreText.gameObject.GetComponent<RectTransform>().sizeDelta;
            playerScoreText.text = ((int)playerScore).ToString();
        }
    }

    public void CheckScoreText() {
        // The width is set for the score being animated to, so its digits fit when it arrives.
        scoreString = string.Empty + targetScore;
        if (lastScoreLenght != scoreString.Length)
        {
            lastScoreLenght = scoreString.Length;
            cachedSizeDelta.x = 26.1f + (lastScoreLenght * 20);
            playerScoreText.gameObject.GetComponent<RectTransform>().sizeDelta = cachedSizeDelta;
        }
    }

    /// <summary>
    /// Runs on each tween step, so isActive tracks whether the text is visibly faded in.
    /// </summary>
    void CheckAlpha() {
        if (playerScoreText.color.a > 0.1f)
        {
            isActive = true;
        }
        else {
            isActive = false;
        }
    }
    void Update() {
        if (playerScore != targetScore)
        {
            // Each frame moves at most fixedDeltaTime × 1000 points, e.g. 20 when fixedDeltaTime
            // is 0.02, so the count speed is per frame.
            playerScore = Mathf.MoveTowards(playerScore, targetScore, Time.fixedDeltaTime * 1000);
            playerScoreText.text = ((int)playerScore).ToString();
        }
    }
}
