/*
 * Holds one wheel slot's reward data and shows its amount and sprite. Awake displays the inspector
 * values, and ItemInit, called after instantiation, overwrites both the data and the display.
 */
using UnityEngine;

public class RoulettePrize : MonoBehaviour
{

    public RewardManager.RewardType type;
    public float angle;
    public Sprite sprite;
    public UI2DSprite portrait;
    public int num;
    public UILabel text;
    public int chance = 10;
    
    void Awake()
	{
        text.text = num.ToString("0");
        portrait.sprite2D = sprite;
	}

    public void ItemInit(RewardManager.RewardType _type, int _chance, float _angle, Sprite _sprite, int _num)
    {
        
        text.text = _num.ToString("0");
        portrait.sprite2D = _sprite;
        
        type = _type;
        chance = _chance;
        angle = _angle;
        sprite = _sprite;
        num = _num;
    }
}
