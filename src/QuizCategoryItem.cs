/*
 * Drives one quiz category tile in the menu, using the GameObject's name with the same key
 * patterns (Available, Attempts, NumAd, Time) that Quiz builds from its mode string. OnEnable
 * shows completed levels, makes sure an ad-skip count exists, checks whether the lock has run out,
 * then tints the tile and enables its collider to match. While locked, Update recomputes elapsed
 * time each frame, and UpdateTimer shows the countdown or, at expiry, stores an unlocked state
 * with five attempts and two ad skips.
 */
using System;
using UnityEngine;

public class QuizCategoryItem : MonoBehaviour
{
    public int numberLevels;
    public UILabel completeLevels;
    public UILabel timeLable;
    public Sprite[] sprites;

    private DateTime currentDate;
    private DateTime savedDate;
    private TimeSpan difference;

    public float delay;
    public bool available;

    void OnEnable()
    {
        // Shows progress as stored levels done over numberLevels, for example 4/10; a missing key
        // reads as 0.
        completeLevels.text = PlayerPrefs.GetInt(gameObject.name).ToString() + "/" + numberLevels;
        // A missing or negative ad-skip count is set to 2.
        if (!PlayerPrefs.HasKey("NumAd" + gameObject.name) || PlayerPrefs.GetInt("NumAd" + gameObject.name) < 0)
        {
            PlayerPrefs.SetInt("NumAd" + gameObject.name, 2);
        }
        CheckLastTimeOnStart();
        // A stored Available flag decides the state; without one, the inspector value of available
        // stays.
        if (PlayerPrefs.HasKey("Available" + gameObject.name))
        {
            available = PlayerPrefs.GetInt("Available" + gameObject.name) == 1 ? true : false;
        }
        if (available)
        {
            timeLable.transform.parent.gameObject.SetActive(false);
            gameObject.GetComponent<UI2DSprite>().color = Color.white;
        }
        else
        {
            timeLable.transform.parent.gameObject.SetActive(true);
            gameObject.GetComponent<UI2DSprite>().color = Color.grey;
        }

        // A locked tile with no ad skips left can't be tapped until the lock runs out; otherwise
        // its collider is on.
        if (PlayerPrefs.HasKey("NumAd" + gameObject.name) && PlayerPrefs.GetInt("NumAd" + gameObject.name) == 0 &&
            PlayerPrefs.GetInt("Available" + gameObject.name) == 0)
        {
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }

    void Update()
    {
        if (!available)
        {
            currentDate = DateTime.Now;
            difference = currentDate.Subtract(savedDate);
            UpdateTimer();
        }
    }

    /// <summary>
    /// Uses the same timing rule as Quiz: elapsed seconds at or past delay unlock the tile and
    /// reset its counts, while a shorter gap shows the timer.
    /// </summary>
    void CheckLastTimeOnStart()
    {
        currentDate = DateTime.Now;
        if (PlayerPrefs.HasKey(gameObject.name + "Time"))
        {
            Int64 temp = Convert.ToInt64(PlayerPrefs.GetString(gameObject.name + "Time"));

            savedDate = DateTime.FromBinary(temp);

            if (savedDate != currentDate)
            {
                difference = currentDate.Subtract(savedDate);
                Debug.Log("difference.TotalSeconds: " + difference.TotalSeconds);
                if (difference.TotalSeconds >= delay)
                {
                    available = true;
                    PlayerPrefs.SetInt("Available" + gameObject.name, 1);
                    PlayerPrefs.SetInt("Attempts" + gameObject.name, 5);

                    if (PlayerPrefs.HasKey("NumAd" + gameObject.name) && PlayerPrefs.GetInt("NumAd" + gameObject.name) == 0)
                    {
                        PlayerPrefs.SetInt("NumAd" + gameObject.name, 2);
                    }

                    timeLable.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    available = false;
                    timeLable.transform.parent.gameObject.SetActive(true);
                }
            }
        }
    }

    private void UpdateTimer()
    {
        // With delay 3600 and 3599.5 s elapsed, 0.5 s remain and the label still updates; at zero
        // or below, the unlocked state is written.
        float seconds = delay - (float)difference.TotalSeconds;
        if (seconds > 0)
        {
            timeLable.text = RewardedVideoController.SecondsToTime(seconds);
        }
        else
        {
            timeLable.transform.parent.gameObject.SetActive(false);
            gameObject.GetComponent<BoxCollider>().enabled = true;
            PlayerPrefs.SetInt("NumAd" + gameObject.name, 2);
            PlayerPrefs.SetInt("Available" + gameObject.name, 1);
            PlayerPrefs.SetInt("Attempts" + gameObject.name, 5);
        }
    }
}
