/*
 * Links one reward type to its icon list and claim sound.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pet
{
	[System.Serializable]
	public class DailyRewardSprite
	{
		public DailyRewardType type;
        public AudioClip getRewardSound;
		public List<Sprite> activeIcons = new List<Sprite>();
	}
}
