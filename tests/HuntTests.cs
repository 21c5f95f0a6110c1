/*
 * Drives scene 4 of the example through the Play base. Each test sets the level, loads the scene
 * and feeds commands in the example's Run form. It then checks the printed lines that Load and Run
 * give back, often several consecutive lines joined by newlines, so their order is checked too.
 * Hunt raises the dragon's health so stray arrows cannot end a level in the middle of a test.
 */
using UnityEngine;
using Xunit;

public class HuntTests : Play
{
	static DragonController Dragon => Object.FindObjectOfType<DragonController> ();

	// Scene 4 on a level, with a dragon too strong to fall to the archers' stray arrows.
	string Hunt (int level, params string[] commands)
	{
		// The level is set before Load so the scene starts on it, as the "shown Level3" after Hunt
		// (3) confirms.
		Game_Manager.Instance.currentLevel = level;
		string loaded = Load (4);
		// Load has already run Start, which stored 100 as the full health, so a reward still
		// restores 100 rather than 10000.
		Dragon.health = 10000;
		return loaded + Run (commands);
	}

	/// <summary>
	/// Gives the distance between the two unit vectors: 0 for the same direction and 2 for opposite
	/// ones. A value of 0.01 is about 0.6 degrees apart.
	/// </summary>
	static float Apart (Vector3 direction, Vector3 other) => Vector3.Distance (direction * (1 / direction.magnitude), other * (1 / other.magnitude));

	[Fact]
	public void LevelStartSetsItsTimeAndShowsItsLevel ()
	{
		string start = Hunt (3, "wait 0.1");
		Assert.Contains ("shown Level3", start);
		Assert.Contains ("Timer text 02:19", start);
	}

	[Fact]
	public void CountdownTurnsRedAndTicksInTheLastFifteenSecondsThenFails ()
	{
		string early = Hunt (1, "wait 74.9");
		Assert.Contains ("Timer text 00:15", early);
		Assert.DoesNotContain ("Timer colour", early);
		string late = Run ("wait 3");
		Assert.Contains ("Timer colour RGBA(1, 0, 0, 1)", late);
		Assert.True (Count (late, "sound TimerSfx") >= 2);
		string end = Run ("wait 13");
		Assert.Contains ("Timer text 00:00", end);
		Assert.Contains ("sound LevelFailSfx\ntime scale 0\nshown FailedMenu\nad 4 shown\nDragon/dragon_skin plays fly death", end);
	}

	[Fact]
	public void PauseStopsTheClockUntilResume ()
	{
		Assert.Contains ("time scale 0\nshown PauseMenu\nad 2 shown", Hunt (2, "GameController BtnPause"));
		// At time scale 0, deltaTime is 0 and Time.now stands still, so no countdown line may
		// appear.
		Assert.DoesNotContain ("Timer text", Run ("wait 2"));
		Assert.Contains ("sound BgSfx\nsound Dragon\nsound ClickSfx\ntime scale 1\nhidden PauseMenu", Run ("GameController BtnResume"));
	}

	[Fact]
	public void WinUnlocksTheNextLevelInLevelSelection ()
	{
		Assert.Contains ("sound LevelCompleteSfx\nshown WinMenu\nPlayerPrefs Unlocks = 3\nad 3 shown\ntime scale 0", Hunt (2, "GameController OnComplete"));
		Assert.Contains ("hidden Lock3", Run ("GameController BtnMain", "Menu GoForHunt"));
		// Level 5 is the last one: winning it shows WinMenu1 and unlocks nothing.
		string last = Hunt (5, "GameController OnComplete");
		Assert.Contains ("shown WinMenu1", last);
		Assert.DoesNotContain ("Unlocks", last);
	}

	[Fact]
	public void FailShowsTheFailMenuAndMarksTheCameraDead ()
	{
		Assert.Contains ("sound LevelFailSfx\ntime scale 0\nshown FailedMenu\nad 4 shown", Hunt (1, "GameController OnFail"));
		Assert.True (Object.FindObjectOfType<FollowCamera> ().isDied);
	}

	[Fact]
	public void RewardedVideoRevivesTheDragonWithFortySeconds ()
	{
		Hunt (1, "GameController OnFail");
		// The event is raised directly, as the example's video command does.
		ConsoliAds.onRewardedVideoAdCompletedEvent ();
		string revived = Run ("wait 1");
		Assert.Contains ("time scale 1\nhidden FailedMenu", revived);
		Assert.Contains ("Timer text 00:39", revived);
		Assert.Contains ("Dragon/dragon_skin plays fly\n", revived);
		Assert.Equal (100, Dragon.health);
		Assert.False (Object.FindObjectOfType<FollowCamera> ().isDied);
	}

	[Fact]
	public void NextReplayAndMainLoadTheirScenes ()
	{
		Assert.Contains ("scene 4 loaded\nshown Level2", Hunt (1, "GameController BtnNext"));
		// Replay after Next stays on level 2.
		Assert.Contains ("scene 4 loaded\nshown Level2", Run ("GameController BtnReplay"));
		Assert.Contains ("scene 2 loaded", Run ("GameController BtnMain"));
		Assert.Contains ("scene 2 loaded", Hunt (5, "GameController BtnNext"));
	}

	[Fact]
	public void InfoStopsTimeAndShowsThisLevelsInfoUntilOk ()
	{
		Assert.Contains ("time scale 0\nshown InfoBack\nshown LevelInfo3", Hunt (3, "GameController showInfo"));
		Assert.Contains ("time scale 1\nsound BgSfx\nsound Dragon\nhidden InfoBack\nhidden LevelInfo3", Run ("GameController BtnInfoOK"));
	}

	[Fact]
	public void PurchaseDialogShowsAndHidesAndBuysAreUnpaid ()
	{
		// Scene 1 is loaded first because that is where the store manager is given the purchase
		// ids that Buy1 and Buy2 name.
		Load (1);
		Assert.Contains ("ShowIAP = True\nPurchaseDia Animator HideIAP = False", Hunt (1, "GameController ShowPurchaseDia"));
		Assert.Contains ("ShowIAP = False\nPurchaseDia Animator HideIAP = True", Run ("GameController RemovePurchaseDia"));
		string bought = Run ("GameController Buy1", "GameController Buy2");
		Assert.Contains ("purchase of remove_ads not paid", bought);
		Assert.Contains ("purchase of coins not paid", bought);
	}

	[Fact]
	public void PlaneSoundTurnsOffAndOn ()
	{
		Assert.Contains ("hidden AudioPlane/All Audio Sources", Hunt (1, "GameController StopPlaneSfx"));
		Assert.Contains ("shown AudioPlane/All Audio Sources", Run ("GameController PlayPlaneSfx"));
	}

	[Fact]
	public void IntroTakesOffThenStartsPlayAndDropsTheDragon ()
	{
		// 12.6 s is 630 frames, and the skip button stays up through the whole take-off.
		string takeOff = Hunt (1, "wait 12.6");
		Assert.Contains ("TakeOff_Plane Animator Fly = True\nTakeOff_Plane AudioSource on\nsound TakeOff_Plane", takeOff);
		Assert.DoesNotContain ("BtnSkip", takeOff);
		Assert.Contains ("hidden BtnSkip\nhidden Cam1\nshown UI\nshown ControllesUI\nshown PlayerCam\nshown UI_Map", Run ("wait 3"));
		Assert.Contains ("Dragon Animator off\nDragon gravity on\nDragon speed 0.05\nTutorial Played", Run ("wait 3"));
		// A forward speed of 0.05 along +z gives this velocity.
		Assert.Equal (0.05f, Dragon.GetComponent<Rigidbody> ().velocity.z, 3);
		Assert.Contains ("hidden BtnSkip", Hunt (2, "Intro skipAnim"));
		Assert.DoesNotContain ("Tutorial Played", Run ("wait 3.1"));
	}

	[Fact]
	public void TutorialPanelsFollowTheirButtonsThenTheTipsShow ()
	{
		Assert.Contains ("shown TutSteer", Hunt (1, "Tutorial Play", "wait 1.1"));
		Assert.DoesNotContain ("TutSteer", Run ("Tutorial BtnClick TutFire", "wait 2.2"));
		Assert.Contains ("time scale 0.5\nhidden TutSteer", Run ("Tutorial BtnClick TutSteer"));
		Assert.Contains ("shown TutFire", Run ("wait 2.2"));
		string tips = Run ("Tutorial BtnClick TutFire", "wait 12.5");
		Assert.Matches ("hidden TutFire\\n(.|\\n)*shown TipTimer\\n(.|\\n)*hidden TipTimer\\n(.|\\n)*shown TipArchers\\n(.|\\n)*hidden TipArchers", tips);
		Assert.DoesNotContain ("shown Tut", Hunt (1, "Tutorial Play", "Tutorial Stop", "wait 2"));
	}

	[Fact]
	public void ArchersShootAtTheLivingDragonAndStopWhenItDies ()
	{
		string shooting = Hunt (1, "wait 1");
		Vector3 aim = Object.FindObjectOfType<InRangeArrowMan> ().transform.forward * 20, flight = Object.FindObjectOfType<ArrowMove> ().GetComponent<Rigidbody> ().velocity;
		// Only the horizontal parts are compared, because gravity has already changed the arrow's
		// vertical speed since launch.
		Assert.InRange (Vector3.Distance (new Vector3 (aim.x, 0, aim.z), new Vector3 (flight.x, 0, flight.z)), 0, 0.01f);
		shooting += Run ("wait 3");
		Assert.Contains ("Level1/Archer plays idle", shooting);
		Assert.Equal (2, Count (shooting, "created Arrow"));
		Object.FindObjectOfType<FollowCamera> ().isDied = true;
		Assert.Contains ("Level1/Archer stops its animation", Run ("wait 1"));
		Assert.DoesNotContain ("created Arrow", Run ("wait 4"));
	}

	[Fact]
	public void ArrowFacesItsFlightAndIsGoneOnTheDragonOrTheGround ()
	{
		Hunt (1);
		GameObject prefab = Object.FindObjectOfType<InRangeArrowMan> ().arrowPrefab;
		// The arrow starts 10 units behind the dragon, which the scene places at (0, 10, 0). At 20
		// units a second it comes within 2.1 about 0.4 s in, hence the 0.6 s of waiting.
		var arrow = (GameObject)Object.Instantiate (prefab, new Vector3 (0, 10, -10), Quaternion.identity);
		arrow.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 3, 20);
		string flight = Run ("wait 0.1");
		Assert.InRange (Apart (arrow.transform.forward, arrow.GetComponent<Rigidbody> ().velocity), 0, 0.02f);
		flight += Run ("wait 0.5");
		Assert.Contains ("sound DragonHurtSfx\ndestroyed Arrow", flight);
		Assert.Equal (9990, Dragon.health);
		// At y = 0.3 the arrow's box overlaps the ground's at once, since 0.3 × 2 = 0.6 < 1 + 0.2.
		Object.Instantiate (prefab, new Vector3 (20, 0.3f, 20), Quaternion.identity);
		string grounded = Run ("wait 0.1");
		Assert.Contains ("destroyed Arrow", grounded);
		Assert.DoesNotContain ("Hurt", grounded);
	}

	[Fact]
	public void AxeBarbarianSwingsAgainAndAgainWhileTheDragonIsInRange ()
	{
		Assert.True (Count (Hunt (1, "wait 11"), "Level1/AxeBarbarian plays attact1") >= 3);
		Dragon.transform.position = new Vector3 (0, 10, -50);
		// Moving the dragon fifty units back puts it well outside the axe's range of 5.
		Assert.DoesNotContain ("attact1", Run ("wait 6"));
	}

	[Fact]
	public void StaticBarbarianTurnsToTheDragonAndTheMovableOneChasesItToTenUnits ()
	{
		string seen = Hunt (1, "wait 15");
		Vector3 dragon = Dragon.transform.position;
		Transform guard = GameObject.Find ("StaticBarbarian").transform, runner = GameObject.Find ("MovableBarbarian").transform;
		Assert.Contains ("Level1/StaticBarbarian/Body plays idle", seen);
		Assert.InRange (Apart (guard.forward, new Vector3 (dragon.x - guard.position.x, 0, dragon.z - guard.position.z)), 0, 0.01f);
		Assert.Matches ("MovableBarbarian/Body plays run\\n(.|\\n)*MovableBarbarian/Body plays idle", seen);
		// Only the horizontal distance is checked, because the runner stays on the ground while
		// the dragon flies.
		Assert.InRange (Vector3.Distance (new Vector3 (dragon.x, 0, dragon.z), runner.position), 9.5f, 10);
	}

	[Fact]
	public void TenHitsBringTheDragonDownAndTheRewardHealsIt ()
	{
		Load (4);
		// Health is 100 here, not 10000. Nine hits of 10 leave 10, and the tenth brings it to 0
		// and fails the level.
		for (int hit = 1; hit < 10; hit++) Dragon.Hit ();
		string hurt = Run ();
		Assert.Equal (9, Count (hurt, "sound DragonHurtSfx"));
		Assert.DoesNotContain ("FailedMenu", hurt);
		Dragon.Hit ();
		Assert.Contains ("sound DragonHurtSfx\nsound LevelFailSfx\ntime scale 0\nshown FailedMenu\nad 4 shown\nDragon gravity on\nDragon/dragon_skin plays fly death", Run ());
		Run ("Dragon RewardResumeonHealth");
		Assert.Equal (100, Dragon.health);
	}
}
