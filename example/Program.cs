// The start: does the engine's part and no more. It makes each scene's objects as the scene
// files would (only those that the scripts find, their public fields set), runs the frames and
// hands typed button presses and keys to the scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene as a lambda stored in Engine.Scenes under its build index. Engine.Load runs
/// that lambda while Building is set, so objects hidden here print no "hidden" line. No OnEnable or
/// Start runs until the whole scene exists.
/// </summary>
public static class Scenes
{
	public static void Register ()
	{
		// Scenes 1 and 2 share the menu. Only scene 1 sets quit to true and gives the store
		// manager the two purchase ids that the hunt's buy buttons later name.
		Engine.Scenes[1] = () => {
			Menu (true);
			Obj ("SoomlaManager").AddComponent<SoomlaManager> ().inAppItem = new[] { new Items { purchaseId = "remove_ads" }, new Items { purchaseId = "coins" } };
		};
		Engine.Scenes[2] = () => Menu (false);
		Engine.Scenes[3] = () => {
			Sound ("ClickSfx");
			var selection = Obj ("LevelSelection").AddComponent<LevelSelection> ();
			// With first 1, Many gives five objects, Info1 to Info5. With first 2, as for the
			// locks, it gives four, Lock2 to Lock5, and these are created shown.
			selection.InfoImages = Many ("Info", 1, false);
			selection.Locks = Many ("Lock", 2, true);
			selection.SelectBtns = Many ("Select", 1, false);
			selection.loading = Obj ("Loading", false);
		};
		Engine.Scenes[4] = Hunt;
	}

	static void Menu (bool quit)
	{
		Sound ("ClickSfx");
		var menu = Obj ("Menu").AddComponent<MainMenuBtns> ();
		menu.quit = quit;
		menu.RateUsDialouge = Obj ("RateUsDialog", false);
		menu.ExitDialouge = Obj ("ExitDialog", false);
		menu.HelpDialouge = Obj ("HelpDialog", false);
	}

	/// <summary>
	/// Scene 4 holds the dragon, five levels with their enemies, the menus, and the intro and
	/// tutorial objects. Each level and menu starts hidden, so the scripts under it do not run
	/// until something shows it.
	/// </summary>
	static void Hunt ()
	{
		// Each sound gets its own object, so the printed "sound <name>" lines name the clip by
		// that object.
		foreach (var name in new[] { "TimerSfx", "ClickSfx", "BgSfx", "LevelCompleteSfx", "LevelFailSfx", "BlastSfx", "DragonHurtSfx", "DragonFireSfx" }) Sound (name);
		var dragon = Obj ("Dragon", tag: "Dragon", at: new Vector3 (0, 10, 0));
		dragon.AddComponent<DragonController> ();
		// With gravity off, the dragon hovers at y = 10, because Engine's Physics adds gravity
		// only when useGravity is set. DragonController turns it on when the dragon dies.
		dragon.AddComponent<Rigidbody> ().useGravity = false;
		// The dragon's box is 4 units wide. The arrow's 0.2 box overlaps it once the gap on every
		// axis is under (4 + 0.2) / 2 = 2.1.
		dragon.AddComponent<Collider> ().size = new Vector3 (4, 4, 4);
		dragon.AddComponent<AudioSource> ();
		dragon.AddComponent<Animator> ();
		dragon.AddComponent<RCCCarControllerV2> ().speed = 0.05f;
		Obj ("dragon_skin", parent: dragon).AddComponent<Animation> ();
		Obj ("Camera").AddComponent<FollowCamera> ();
		// The ground is a box 1 unit high centred at y = 0. The arrow's 0.2 box touches it
		// whenever the arrow's centre is within 0.6 of y = 0.
		Obj ("Ground", tag: "Enviornment").AddComponent<Collider> ().size = new Vector3 (1000, 1, 1000);
		// The arrow acts as a prefab. It stays hidden so it neither flies nor collides; the copies
		// that Instantiate makes are shown.
		var arrow = Obj ("Arrow", false);
		arrow.AddComponent<Rigidbody> ();
		arrow.AddComponent<Collider> ().size = new Vector3 (0.2f, 0.2f, 0.2f);
		arrow.AddComponent<ArrowMove> ();

		var game = Obj ("GameController").AddComponent<GameController> ();
		game.PauseMenu = Obj ("PauseMenu", false);
		game.WinMenu = Obj ("WinMenu", false);
		game.WinMenu1 = Obj ("WinMenu1", false);
		game.FailedMenu = Obj ("FailedMenu", false);
		game.Timer = Obj ("Timer").AddComponent<Text> ();
		game.infoList = Many ("LevelInfo", 1, false);
		game.infoBack = Obj ("InfoBack", false);
		game.AudioPlane = Obj ("AudioPlane");
		Obj ("All Audio Sources", parent: game.AudioPlane);
		game.purchaseDia = Obj ("PurchaseDia");
		game.purchaseDia.AddComponent<Animator> ();
		game.Levels = Many ("Level", 1, false);
		foreach (var level in game.Levels) {
			var archer = Obj ("Archer", parent: level, at: new Vector3 (6, 5, 14));
			archer.AddComponent<Animation> ();
			// The local offset is added to the archer's world position of (6, 5, 14), which places
			// the bow at (6.5, 6.5, 14).
			var bow = Obj ("Bow", parent: archer, at: new Vector3 (0.5f, 1.5f, 0)).AddComponent<InRangeArrowMan> ();
			bow.arrowPrefab = arrow;
			bow.fireSpeed = 20;
			var axe = Obj ("AxeBarbarian", parent: level, at: new Vector3 (0, 0, 4));
			axe.AddComponent<BabarianAxe> ().range = 5;
			axe.AddComponent<Animation> ();
			foreach (var kind in new[] { "Static", "Movable" }) {
				// The tags come out as EnemyStatic and EnemyMovable. The static barbarian stands
				// at (-6, 0, 4) and the movable one at (0, 0, 40).
				var barbarian = Obj (kind + "Barbarian", parent: level, tag: "Enemy" + kind, at: kind == "Static" ? new Vector3 (-6, 0, 4) : new Vector3 (0, 0, 40));
				barbarian.AddComponent<BarbarianLookAt> ();
				barbarian.AddComponent<CharacterController> ();
				Obj ("Body", parent: barbarian).AddComponent<Animation> ();
			}
		}

		var intro = Obj ("Intro").AddComponent<InitializeScripts> ();
		intro.Cam1 = Obj ("Cam1");
		intro.TakeOff_Plane = Obj ("TakeOff_Plane");
		intro.TakeOff_Plane.AddComponent<Animator> ();
		intro.TakeOff_Plane.AddComponent<AudioSource> ().enabled = false;
		intro.Cam2 = Obj ("Cam2");
		intro.TemCargo = Obj ("TemCargo");
		intro.PlayerCam = Obj ("PlayerCam", false);
		intro.Player_Plane = dragon;
		intro.btnSkip = Obj ("BtnSkip");
		intro.ControllesUI = Obj ("ControllesUI", false);
		intro.UI = Obj ("UI", false);
		intro.UI_Map = Obj ("UI_Map", false);
		var tutorial = Obj ("Tutorial").AddComponent<InstructionManager> ();
		tutorial.Controlls_Tut = new List<GameObject> { Obj ("TutSteer", false), Obj ("TutFire", false) };
		tutorial.Simple_Tut = new List<GameObject> { Obj ("TipTimer", false), Obj ("TipArchers", false) };
	}

	/// <summary>
	/// Makes a named object as a scene file would. The position is set last, after the parent, so
	/// that it is taken relative to the parent's position.
	/// </summary>
	static GameObject Obj (string name, bool active = true, GameObject parent = null, string tag = "Untagged", Vector3 at = default)
	{
		var g = new GameObject (name) { tag = tag };
		g.SetActive (active);
		g.transform.parent = parent?.transform;
		g.transform.localPosition = at;
		return g;
	}

	// Objects named name1 to name5 (or from name2 on).
	static List<GameObject> Many (string name, int first, bool active) => Enumerable.Range (first, 6 - first).Select (i => Obj (name + i, active)).ToList ();

	static void Sound (string name) => Obj (name).AddComponent<AudioSource> ();
}

public static class Program
{
	/// <summary>
	/// Starts at scene 1 and runs one command per input line until the game quits or the input
	/// ends.
	/// </summary>
	public static void Main ()
	{
		Scenes.Register ();
		Engine.Load (1);
		string line;
		while (!Engine.Quit && (line = Console.ReadLine ()) != null) Run (line.Trim ());
	}

	// "wait <seconds>", "key <KeyCode>", "<object> <method> [argument]", "video" (a rewarded
	// video watched to its end), or "look <object>", which tells where the object is and where
	// it faces, as the screen would show it.
	public static void Run (string line)
	{
		// The line is split into at most three words, so a method's argument may itself contain
		// spaces.
		var words = line.Split (' ', 3);
		GameObject target = GameObject.Find (words[0]);
		// Each second of waiting is 50 frames: "wait 0.1" steps 5 frames and "wait 74.9" steps
		// 3745. The loop stops early if the game quits.
		if (words[0] == "wait")
			for (int frame = 0; frame < float.Parse (words[1]) * 50 && !Engine.Quit; frame++) Engine.Step ();
		else if (words[0] == "key") {
			// The key counts as down only for the frame that follows, because Step moves it from
			// Keys to Down and then clears Keys.
			Engine.Press (Enum.Parse<KeyCode> (words[1]));
			Engine.Step ();
		} else if (words[0] == "video") {
			ConsoliAds.onRewardedVideoAdCompletedEvent?.Invoke ();
			Engine.Step ();
		} else if (words[0] == "look" && GameObject.Find (words[1]) is GameObject seen) {
			Vector3 facing = seen.transform.forward;
			Console.WriteLine ($"{words[1]} at {seen.transform.position} facing {Math.Atan2 (facing.x, facing.z) * 180 / Math.PI:0} degrees");
		} else if (words.Length > 1 && target != null) {
			// A numeric argument is passed as an int and anything else as a string; with only two
			// words, no argument is passed. Every script on the object that has the method
			// receives the call.
			target.SendMessage (words[1], words.Length < 3 ? null : int.TryParse (words[2], out int number) ? number : words[2]);
			Engine.Step ();
		} else if (line.Length > 0)
			Console.WriteLine ("? " + line);
	}
}
