/*
 * Forwards a brush color to this GameObject's SetBrushColor handlers through SendMessage.
 */
using UnityEngine;

public class SetPainterSettings : MonoBehaviour {
	public static SetPainterSettings I;


	void Awake(){
		I = this;
	}

	public void SetColor(Color color)
	{
		SendMessage("SetBrushColor",color);
	}

}
