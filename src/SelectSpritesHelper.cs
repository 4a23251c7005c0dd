/*
 * Holds the sprite list that a category prefab supplies to the select buttons.
 */
using UnityEngine;

public class SelectSpritesHelper : MonoBehaviour
{
	public Sprite[]itemsSprites;
}
