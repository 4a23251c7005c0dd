/*
 * Spins a prize wheel. ApplyRotation picks a prize by cumulative chance, tweens the wheel to that
 * prize's angle and spends a coin. Update pays the prize and raises OnRouletteStopped once the
 * tween stops. RouletteManager fills roulettePrizes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Roulette : MonoBehaviour
{
    public delegate void RouletteStoppedEvent();
    public static event RouletteStoppedEvent OnRouletteStopped; 

    private bool isToRotate;
    private bool isToGive;
    private float rotationForce;

    public int maxCoins = 4;
    public int coins = 4;
    public Collider theButton;
    public UIButton btnClose;

    public AudioClip rollSound;
    public AudioClip getRewardSound;
    
    private int destination;
	
	[Space(5)]
    public GameObject prizePopup;
    public UILabel prizeTxt;
    public UI2DSprite prizePic;

    
    [HideInInspector]
    public List <RoulettePrize> roulettePrizes;

	private TweenRotation tr;

	void Start ()
	{
	    isToRotate = false;
	    tr = GetComponent<TweenRotation>();
	    tr.from.z = 0;
        tr.to.z = 360 * 4;
	}

    public void AddCoin(int val)
    {
        coins += val;
        if (coins > 0) theButton.enabled = true;
    }


    public void ApplyRotation()
    {
        SoundPlayer.Instance.PlaySound(rollSound);
            
        
        // Chances are read as percents. For chances 25, 25 and 50, a roll of 30 passes 25 and
        // stops at sum 50, picking index 1. Rolls at or above the total leave destination at 0.
        int randInt = Random.Range(0, 100);
        int sum = 0;
        destination = 0;
        
        
        for (int i = 0; i < roulettePrizes.Count; i++)
        {
            sum += roulettePrizes[i].chance;
            if (randInt < sum)
            {
                destination = i;
                break;
            }
        }

        // The previous target was four turns plus an angle, so the new spin starts from where the
        // wheel last stopped.
        tr.from.z = GetComponent<TweenRotation>().to.z - 360 * 4;

        // set destination angle
        tr.to.z = 360 * 4 + roulettePrizes[destination].angle;

        
        // play the wheel rotation       
        tr.ResetToBeginning();
        tr.PlayForward();

        isToGive = true;
        
        coins--;
        theButton.enabled = false;
    }

    private void GivePrize()
    {
        SoundPlayer.Instance.PlaySound(getRewardSound);
        RewardManager.Instance.AddCurrency(roulettePrizes[destination].type, roulettePrizes[destination].num);
    }

    // Update is called once per frame
	void Update ()
	{
	    // isToGive makes the prize pay once per spin, after the tween component is no longer
	    // enabled.
	    if (!GetComponent<TweenRotation>().enabled && isToGive)
	    {
	        isToGive = false;
	        GivePrize();
	        if (OnRouletteStopped != null) OnRouletteStopped.Invoke();
	    }
	}
}
