/*
 * Handles the main menu buttons and dialogs. Start resets the time scale and shows the banner and
 * an ad unless the saved remove-ads flag is set. Escape quits when quit is true and otherwise
 * loads scene 1. Other buttons load scenes 2 or 3, open web pages or a feedback mail, or buy the
 * first store good.
 */
using UnityEngine;
using System;

public class MainMenuBtns : MonoBehaviour {

	public GameObject RateUsDialouge;
	public GameObject ExitDialouge;
	public GameObject HelpDialouge;
	public bool quit;
	bool removeAdClicked;
	public void Start()
	{
		Time.timeScale = 1;
		// The banner is hidden first so that it reappears only when ads have not been removed.
		ConsoliAds.Instance.HideBanner ();

		if(!PlayerPrefsX.GetBool("airport_parking_remove_ads",false))
		{
			Debug.Log("Yessss");
			ConsoliAds.Instance.ShowBanner ();
			ConsoliAds.Instance.ShowAd(0);
		}
	}
	public void Update()
	{
		if(quit)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
		else
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				Application.LoadLevel(1);
			}
		}
	}
	public void PlayBtn()
	{
		Click ();
		Application.LoadLevel (2);
	}
	public void MoreFun()
	{
		Click ();
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example+Studio");
	}
	public void RateUs()
	{
		Click ();
		RateUsDialouge.SetActive (true);
	}
	public void RateUsYes()
	{
		Click ();
		RateUsDialouge.SetActive (false);
		// Saves the current time as a string under RatingDate when the player agrees to rate.
		PlayerPrefs.SetString ("RatingDate", DateTime.Now.ToString ());
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.app");
	}
	public void RateUsNo()
	{
		Click ();
		RateUsDialouge.SetActive (false);
		string email = ConsoliAds.Instance.supportEmail;
		string subject = MyEscapeURL("Feedback: Wild Dragon Hunt | V4 | Android");
		string body = MyEscapeURL("");
		// The subject and the empty body are escaped before being joined into the mailto link.
		Application.OpenURL ("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
	
	private string MyEscapeURL (string url)
	{
		// EscapeURL encodes spaces as plus signs; swapping them for %20 keeps them as spaces in
		// the mail fields, so "a b" becomes "a%20b".
		return WWW.EscapeURL(url).Replace("+","%20");
	}
	public void RateUsLater()
	{
		Click ();
		RateUsDialouge.SetActive (false);
	}
	public void ShowExit()
	{
		ExitDialouge.SetActive (true);
	}
	public void ExitYes()
	{
		Click ();
		Application.Quit ();
	}
	public void ExitNo()
	{
		Click ();
		ExitDialouge.SetActive(false);
	}
	public void Help()
	{
		Click ();
		HelpDialouge.SetActive (true);
		ConsoliAds.Instance.HideBanner();
	}
	public void Remove_Ads2()
	{
		Debug.Log("Remove Ads");
		Soomla.Store.StoreInventory.BuyItem(Soomla.SoomlaCore.goods[0].ItemId);
	}
	public void Click()
	{
		GameObject.Find ("ClickSfx").GetComponent<AudioSource> ().Play ();
	}

	public void CrossHelp()
	{
		GameObject.Find ("ClickSfx").GetComponent<AudioSource> ().Play ();
		ConsoliAds.Instance.ShowBanner();
	}
	public void GoForHunt() {
		Application.LoadLevel (3);
	}
	public void FreeGlide() {

	}
}
