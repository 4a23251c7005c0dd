/*
 * Keeps one saved record under the PlayerPrefs key "BestScore" and shows it, along with the
 * current score, on NGUI labels. Awake loads the record and sets the static Instance, and Start
 * draws it. The scoreType setting decides the format and what counts as a record. Times show as
 * minutes:seconds and the lower one wins. Plain scores win when higher, and total scores add up
 * across games.
 */
using UnityEngine;

public enum ScoreType { BestTime, Score, TotalScore }

public class BestScore : MonoBehaviour
{
    public static BestScore Instance;

    [Header("Best Score")]
    public bool clearPlayerPrefs;
    public ScoreType scoreType;
    public int bestScore;

    [Header("ScoreLabels")]
    public UILabel bestScoreLabel;
    public UILabel currentScoreLabel;
    public UILabel endGameScoreLabel;

    #region awake-start

    void Awake()
    {
        Instance = this;

        bestScore = PlayerPrefs.GetInt("BestScore", 0);
    }

    void Start()
    {
        UpdateBestScoreLabel();
    }

    #endregion

    #region void

    void UpdateBestScoreLabel()
    {
        if (bestScoreLabel != null)
        {
            if (scoreType == ScoreType.BestTime)
            {
                // A stored 0 means no time has been recorded yet, so the label shows dashes
                // instead of "00:00".
                if (bestScore != 0)
                {
                    int seconds = bestScore % 60;
                    // The value is seconds; for example, 125 gives 2 minutes and 5 seconds, which
                    // shows as "02:05". Minutes are not capped, so 6000 shows as "100:00".
                    int minutes = bestScore / 60;

                    bestScoreLabel.text = string.Format("{0:00}:{1:00}", minutes, seconds);
                }
                else
                {
                    bestScoreLabel.text = "--:--";
                }
            }
            else
            {
                bestScoreLabel.text = bestScore.ToString();
            }
        }
    }

    public void UpdateCurrentScore(int currentScore, int endGameScore = 0)
    {
        if (scoreType == ScoreType.BestTime)
        {
            int seconds = currentScore % 60;
            int minutes = currentScore / 60;

            // For times, only the end-game label changes; currentScoreLabel and endGameScore are
            // not used.
            endGameScoreLabel.text = string.Format("Your time: {0:00}:{1:00}", minutes, seconds);
        }
        else
        {
            currentScoreLabel.text = currentScore.ToString();
            // An endGameScore of 0 counts as not supplied, so the end label repeats the current
            // score.
            if (endGameScore == 0)
                endGameScoreLabel.text = "SCORE: " + currentScore.ToString();
            else
                endGameScoreLabel.text = "SCORE: " + endGameScore.ToString();
        }
    }

    public void SaveRecords(int currentScore)
    {
        int newScore = 0;

        if (scoreType == ScoreType.BestTime)
        {
            // Because 0 means no record, the first time is always saved; an equal time also
            // replaces the record.
            if (currentScore <= bestScore || bestScore == 0)
            {
                PlayerPrefs.SetInt("BestScore", currentScore);
                newScore = bestScore = currentScore;
            }
        }
        else if (scoreType == ScoreType.Score)
        {
            if (currentScore >= bestScore)
            {
                PlayerPrefs.SetInt("BestScore", currentScore);
                newScore = bestScore = currentScore;
            }
        }
        else if (scoreType == ScoreType.TotalScore)
        {
            // Each call adds to the running total, so calling twice for one game counts it twice.
            bestScore += currentScore;
            PlayerPrefs.SetInt("BestScore", bestScore);
            newScore = bestScore;
        }
    }

    #endregion
}
