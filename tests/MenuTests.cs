/*
 * Checks the menu, rate-us, exit, help, store and level-selection scenes by loading a numbered
 * scene, feeding it typed commands and matching the lines printed for what a player would see or
 * hear. Each test starts from the base class's reset: cleared prefs, a fresh ad instance, level 1,
 * time scale 1 and no quit. Load clears earlier output before loading the scene. Run carries on in
 * the current scene and returns everything printed since the last read, so tests chain one Load
 * with several Run calls.
 */
using Soomla;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	/// <summary>
	/// Preference key whose true value turns ads off; tests set it directly or expect a paid
	/// purchase to set it.
	/// </summary>
	const string RemoveAds = "airport_parking_remove_ads";

	[Fact]
	public void MenuStartShowsTheBannerAndAdZeroUnlessAdsAreRemoved ()
	{
		// Starting at zero proves that the menu's start sets the time scale back to 1.
		Time.timeScale = 0;
		Assert.Contains ("banner shown\nad 0 shown", Load (1));
		Assert.Equal (1, Time.timeScale);
		// Only loads made after this see the flag, so the second start hides the banner and never
		// shows ad 0.
		PlayerPrefsX.SetBool (RemoveAds, true);
		string removed = Load (1);
		Assert.Contains ("banner hidden", removed);
		Assert.DoesNotContain ("ad 0", removed);
	}

	[Fact]
	public void EscapeLeavesSceneTwoForSceneOneAndQuitsSceneOne ()
	{
		Assert.Contains ("scene 1 loaded", Load (2, "key Escape"));
		// Escape in scene 2 only changes scene; the quit flag stays false until Escape is pressed
		// in scene 1.
		Assert.False (Engine.Quit);
		Assert.Contains ("quit", Run ("key Escape"));
		Assert.True (Engine.Quit);
	}

	[Fact]
	public void PlayOpensSceneTwoWithAClickAndHuntOpensSceneThree ()
	{
		Assert.Contains ("sound ClickSfx\nscene 2 loaded", Load (1, "Menu PlayBtn"));
		Assert.Contains ("scene 3 loaded", Run ("Menu GoForHunt"));
	}

	[Fact]
	public void MoreGamesOpensTheDeveloperPage ()
	{
		Assert.Contains ("open URL https://play.google.com/store/apps/developer?id=Example+Studio", Load (1, "Menu MoreFun"));
	}

	[Fact]
	public void RateUsDialogAnswers ()
	{
		Assert.Contains ("shown RateUsDialog", Load (1, "Menu RateUs"));
		string yes = Run ("Menu RateUsYes");
		// The saved rating date varies between runs, so only the line up to it is matched.
		Assert.Contains ("hidden RateUsDialog\nPlayerPrefs RatingDate = ", yes);
		Assert.Contains ("open URL https://play.google.com/store/apps/details?id=com.example.app", yes);
		// Yes hid the dialog, so it is shown again before answering No.
		string no = Run ("Menu RateUs", "Menu RateUsNo");
		Assert.Contains ("hidden RateUsDialog\nopen URL mailto:support@example.com?subject=Feedback%3A%20Wild%20Dragon%20Hunt%20%7C%20V4%20%7C%20Android&body=\n", no);
		string later = Run ("Menu RateUs", "Menu RateUsLater");
		Assert.Contains ("hidden RateUsDialog", later);
		Assert.DoesNotContain ("open URL", later);
	}

	[Fact]
	public void ExitDialogQuitsOnYesAndClosesOnNo ()
	{
		Assert.Contains ("shown ExitDialog", Load (1, "Menu ShowExit"));
		Assert.Contains ("hidden ExitDialog", Run ("Menu ExitNo"));
		Assert.False (Engine.Quit);
		Run ("Menu ShowExit", "Menu ExitYes");
		Assert.True (Engine.Quit);
	}

	[Fact]
	public void HelpHidesTheBannerUntilItIsClosed ()
	{
		Assert.Contains ("shown HelpDialog\nbanner hidden", Load (1, "Menu Help"));
		Assert.Contains ("banner shown", Run ("Menu CrossHelp"));
	}

	[Fact]
	public void RemoveAdsIsNotPaidSoAdsGoOn ()
	{
		Assert.Contains ("purchase of remove_ads not paid", Load (1, "Menu Remove_Ads2"));
		Assert.False (PlayerPrefsX.GetBool (RemoveAds, false));
		Assert.Contains ("ad 0 shown", Load (1));
	}

	[Fact]
	public void StoreTakesTheItemsAndAPaidFirstItemRemovesAds ()
	{
		Assert.Contains ("store initialized with remove_ads, coins", Load (1));
		// The second registered item leaves ads on; only the first one sets the flag.
		StoreEvents.OnMarketPurchase (SoomlaCore.goods[1], "", null);
		Assert.False (PlayerPrefsX.GetBool (RemoveAds, false));
		StoreEvents.OnMarketPurchase (SoomlaCore.goods[0], "", null);
		Assert.True (PlayerPrefsX.GetBool (RemoveAds, false));
		Assert.True (ConsoliAds.Instance.hideAds);
		// Run with no commands just collects what the purchase printed since the last read.
		Assert.Contains ("banner hidden", Run ());
	}

	[Fact]
	public void LevelSelectionStartShowsLevelOneAndOpensTheUnlockedLevels ()
	{
		// Three unlocks open levels 1 to 3, so Lock2 and Lock3 are hidden and Lock4 is never
		// touched.
		PlayerPrefs.SetInt ("Unlocks", 3);
		string start = Load (3);
		Assert.Contains ("scene 4 loading in the background", start);
		Assert.Contains ("shown Select1\nshown Info1", start);
		Assert.Contains ("hidden Lock2\nhidden Lock3\nbanner shown\nad 1 shown", start);
		Assert.DoesNotContain ("Lock4", start);
		Assert.DoesNotContain ("scene 4 loaded", Run ("wait 1"));
	}

	[Fact]
	public void LockedLevelIsNeitherShownNorStarted ()
	{
		PlayerPrefs.SetInt ("Unlocks", 2);
		Assert.Contains ("hidden Select1\nhidden Info1\nshown Select2\nshown Info2", Load (3, "LevelSelection Level 2"));
		// With two unlocks, choosing level 3 is ignored and Next keeps level 2.
		Assert.DoesNotContain ("Info3", Run ("LevelSelection Level 3", "LevelSelection Next"));
		Assert.Equal (2, Game_Manager.Instance.currentLevel);
	}

	[Fact]
	public void NextStartsTheSelectedLevelAndBackReturnsToSceneTwo ()
	{
		PlayerPrefs.SetInt ("Unlocks", 2);
		string next = Load (3, "LevelSelection Level 2", "LevelSelection Next");
		Assert.Contains ("shown Loading", next);
		Assert.Contains ("scene 4 loaded", next);
		Assert.Equal (2, Game_Manager.Instance.currentLevel);
		// Each Load starts scene 3 afresh, so Back and Escape are checked separately.
		Assert.Contains ("scene 2 loaded", Load (3, "LevelSelection Back"));
		Assert.Contains ("scene 2 loaded", Load (3, "key Escape"));
	}
}
