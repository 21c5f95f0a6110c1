/*
 * Runs the level select screen. It preloads scene 4 without activating it, shows the info panel
 * and select button of the chosen level, and hides the locks up to the saved unlock count. Next
 * stores the choice in Game_Manager and lets the preloaded scene activate.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelection : MonoBehaviour {

	public List<GameObject> InfoImages;
	public List<GameObject> Locks;
	public List<GameObject> SelectBtns;
	int currLvl,unlocks;
	public GameObject loading;
	AsyncOperation loader;
	// Use this for initialization
	public void Start () {
		loader = Application.LoadLevelAsync (4);
		loader.allowSceneActivation = false;
		currLvl = 1;
		EnableInfo ();
		unlocks = PlayerPrefs.GetInt ("Unlocks", 1);
		// The Locks list starts at level 2: with Unlocks at 3, Locks[0] and Locks[1] are hidden.
		for (int a = 2; a <= unlocks; a++) {
			Locks [a - 2].SetActive (false);
		}
		if(!PlayerPrefsX.GetBool("airport_parking_remove_ads",false))
		{
			ConsoliAds.Instance.ShowBanner ();
			ConsoliAds.Instance.ShowAd(1);
		}
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.LoadLevel(2);
		}
	}
	void EnableInfo()
	{
		for(int a=0; a<InfoImages.Count ;a++)
		{
			if(a == currLvl - 1)
			{
				SelectBtns[a].SetActive(true);
				InfoImages[a].SetActive(true);
			}
			else
			{
				SelectBtns[a].SetActive(false);
				InfoImages[a].SetActive(false);
			}
		}
	}
	public void Level(int lvl)
	{
		Click ();
		// A click on a locked level only plays the sound.
		if (lvl <= unlocks) {
			currLvl = lvl;
			EnableInfo ();
		}
	}
	public void Next()
	{
		loading.SetActive (true);
		Click ();
		Game_Manager.Instance.currentLevel = currLvl;
		loader.allowSceneActivation = true;
	}
	public void Back()
	{
		Click ();
		Application.LoadLevel (2);
	}
	void Click()
	{
		GameObject.Find ("ClickSfx").GetComponent<AudioSource> ().Play ();
	}
}
