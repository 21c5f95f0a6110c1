// Stand-in for the ConsoliAds ad service, which can't be had here: it shows no ads, it prints
// what it is asked to do (the banner only when it changes). The rewarded-video event is raised
// by the ad service alone; in tests, by the test.
using System;
using UnityEngine;

public class ConsoliAds
{
	public static ConsoliAds Instance = new ConsoliAds ();
	public static Action onRewardedVideoAdCompletedEvent;
	public string supportEmail = "support@example.com";
	public bool hideAds;
	bool banner;

	public void ShowBanner () => Banner (true);
	public void HideBanner () => Banner (false);
	public void ShowAd (int sceneIndex) => Engine.Log ("ad " + sceneIndex + " shown");

	void Banner (bool shown)
	{
		if (banner != shown) Engine.Log ("banner " + (shown ? "shown" : "hidden"));
		banner = shown;
	}
}
