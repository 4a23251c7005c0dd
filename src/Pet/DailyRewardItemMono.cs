/*
 * Displays one day's reward cell: its value, icon, day label and the claimed and active
 * backgrounds. InitItem redraws every part, while ClaimItem and ActiveItem switch a single
 * background.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pet
{
	public class DailyRewardItemMono : MonoBehaviour
	{
        public UI2DSprite rewardIcon;
        public UILabel rewardValueLabel;
        public UILabel dayLabel;
        public GameObject claimedBg;
        public GameObject activeBg;

        public void InitItem(int dayIndex, List<Sprite> icon, bool isClaimed, bool isActive, string rewardValue = "-1")
        {
            // "-1" is the sentinel for no value and hides the label rather than blanking it; a real
            // value shows it again.
            if (rewardValue == "-1")
                rewardValueLabel.gameObject.SetActive(false);
            else
            {
                rewardValueLabel.gameObject.SetActive(true);
                rewardValueLabel.text = rewardValue;
            }

            // The first icon is used only while the day is active, and the second one otherwise.
            // If the list lacks that index or the entry is null, the current sprite stays; for
            // example, an inactive day with one icon keeps the old sprite.
            if (icon.Count > 0 && isActive)
            {
                if (icon[0] != null)
                    rewardIcon.sprite2D = icon[0];
            }
            else if (icon.Count > 1)
            {
                if (icon[1] != null)
                    rewardIcon.sprite2D = icon[1];
            }

            // A dayIndex of 3 shows "Day 3"; the number is shown as given.
            dayLabel.text = "Day " + dayIndex;

            claimedBg.SetActive(isClaimed);
            activeBg.SetActive(isActive);
        }

        /// <summary>
        /// This switches only the claimed background, leaving the icon and labels as they are.
        /// </summary>
        public void ClaimItem(bool value)
        {
            claimedBg.SetActive(value);
        }

        public void ActiveItem(bool value)
        {
            activeBg.SetActive(value);
        }
	}
}
