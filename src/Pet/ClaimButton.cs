/*
 * Sends clicks to the daily rewards controller singleton, which can grey the button out and block
 * clicks, or restore it. The sprite, collider and child label are cached in Awake, so the two
 * toggles work only after Awake has run.
 */
using UnityEngine;
using Pet;

namespace Pet
{
	public class ClaimButton : MonoBehaviour
    {
        private UI2DSprite buttonSprite;
        private Collider buttonCollider;
        private UILabel claimLabel;

        private DailyRewardsController drc;

        public bool isEnabled = true;

        private void Awake()
        {
            buttonSprite = GetComponent<UI2DSprite>();
            buttonCollider = GetComponent<Collider>();
            claimLabel = GetComponentInChildren<UILabel>();
        }

        private void Start()
        {
            // The controller is looked up in Start rather than Awake, so the controller's Awake
            // has already set its Instance.
            drc = DailyRewardsController.Instance;
            if (drc == null)
            {
                Debug.LogError("DailyRewardsController.Instance not found!");
            }    
        }

        private void OnClick()
        {
            if (drc != null)
            {
                drc.ClaimReward();
            }
        }

        public void DisableButton()
        {
            isEnabled = false;

            Color color = Color.gray;

            buttonSprite.color = color;
            claimLabel.color = color;

            // With its collider off, the button receives no clicks until EnableButton turns it
            // back on.
            buttonCollider.enabled = false;
        }

        public void EnableButton()
        {
            isEnabled = true;

            Color color = Color.white;

            buttonSprite.color = color;
            claimLabel.color = color;

            buttonCollider.enabled = true;
        }
    }
}
