/*
 * Redeems typed promo codes. Awake reloads each code's used flag from PlayerPrefs. CheckPromoCode
 * looks for the first unused entry whose word matches the input label and that has not expired.
 * For that entry it pays every reward item, saves the use and closes the window.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace PromoCodes
{
[Serializable]
public class PromoCode { 
    public bool used;
    public bool useExpireDate;
    public string promoWord = string.Empty;
    /// <summary>
    /// x is the day, y the month and z the year; GenerateDateTimeFromVector3 reorders them.
    /// </summary>
    public Vector3 expireDate = new Vector3 (1,10,2018); // in format dd/mm/yyyy
    public List<PromoRewardItem> rewardItems = new List<PromoRewardItem>();
}
}

namespace PromoCodes
{
public class PromoCodeController : MonoBehaviour
{
    [Header ("UI Settings")]
	public GameObject promoWindow;
	public UILabel userInputLabel;
	public GameObject invalidCode;

	private UIInput userInputScript;

	private DateTime currentDate;
	private TimeSpan difference;

    [Header ("Codes")]
    public List<PromoCode> promoCodes = new List<PromoCode> ();

    /// <summary>
    /// Keys are this prefix plus the promo word, so two entries with the same word share one saved
    /// flag.
    /// </summary>
    private string prefPrefix = "PromoCode_";

	void Awake ()
	{
        InitPromoCodes ();
	}

	void Start ()
	{
		// Runs after Awake, so userInputScript is already set when the input is reset here.
		ClosePromoWindow ();
	}

	void Update ()
	{

	}

	void InitPromoCodes ()
	{
		userInputScript = userInputLabel.GetComponent<UIInput> ();
		foreach (PromoCode code in promoCodes) {
			code.used = LoadCodeUse (prefPrefix + code.promoWord);
		}
	}

	void CreateAnalitycsEvent (string code)
	{
		string eventName = "PromoCodeUse";
	}

	public void CheckPromoCode ()
	{
		CheckPromoCodeInList ();
	}

	void CheckPromoCodeInList ()
	{
		string playerInput = userInputLabel.text;

		// The invalid-code message is shown first and hidden only on a successful redemption, so a
		// wrong word, a used code or an expired one all leave it visible.
		invalidCode.SetActive (true);

		foreach (PromoCode code in promoCodes) {
			if (code.promoWord == playerInput && !code.used) {
				if (code.useExpireDate) {
					currentDate = DateTime.Now;
					difference = currentDate.Subtract (GenerateDateTimeFromVector3 (code.expireDate));
					// The parsed date is at midnight and Days truncates, so the code still works
					// through the whole expiry day and fails once a full day past it has elapsed.
					if (difference.Days > 0) {
						return;
					}
				}


				foreach (PromoRewardItem item in code.rewardItems) {
					item.GetReward ();
				}


				code.used = true;
				SaveCodeUse (prefPrefix + code.promoWord);
				ClosePromoWindow ();
				invalidCode.SetActive (false);
				CreateAnalitycsEvent (code.promoWord);

				return;
			}
		}
	}

	DateTime GenerateDateTimeFromVector3 (Vector3 expireDate)
	{
		// Builds month.day.year, which the invariant culture reads month first.
		string dateText = expireDate.y + "." + expireDate.x + "." + expireDate.z;
		return Convert.ToDateTime (dateText, CultureInfo.InvariantCulture);
	}

	public void OpenPromoWindow ()
	{
		promoWindow.SetActive (true);
	}

	public void ClosePromoWindow ()
	{
		promoWindow.SetActive (false);
		userInputScript.value = userInputScript.defaultText;
		userInputScript.UpdateLabel ();
		invalidCode.SetActive (false);
	}


	void SaveCodeUse (string prefKey)
	{
		PlayerPrefs.SetInt (prefKey, 1);
	}

	bool LoadCodeUse (string prefKey)
	{
		// Only the key's presence counts; the stored value is never read.
		if (PlayerPrefs.HasKey (prefKey)) {
			return true;
		} else {
			return false;
		}
	}


}
}
