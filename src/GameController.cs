/*
 * Runs a single level: Start sets the level's time limit and shows that level's object, Update
 * counts the timer down and calls OnFail once time runs out, and the button handlers cover pause,
 * resume, replay, next level and the info and purchase panels. Time.timeScale is the shared pause
 * switch: pausing, the info panel, OnComplete and OnFail set it to 0, and resume, info OK and a
 * rewarded video set it back to 1. Game_Manager.Instance.currentLevel is 1-based and picks both
 * the time limit and the indexes into Levels and infoList. Sounds are played by finding scene
 * objects by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public GameObject PauseMenu, WinMenu, WinMenu1, FailedMenu;
    public GameObject[] playerPlane;
    public List<GameObject> Levels;
    public bool gameFinished;
    /// <summary>
    /// Start always overwrites this through AssignTime, so 18 seconds remains only when
    /// currentLevel is outside 1 to 5.
    /// </summary>
    float currentTime = 18;
    public Text Timer;
    public bool timerPause;
    /// <summary>
    /// timeUpCalled stops the countdown and makes the time-up branch run once per expiry;
    /// enableTimerSound makes the warning tick start only once.
    /// </summary>
    bool timeUpCalled, enableTimerSound=true;
    public List<GameObject> infoList;
    public GameObject infoBack, AudioPlane, purchaseDia;

    void Start()
    {
        // Menus leave timeScale at 0 when they load a scene, so it must be reset here or the new
        // level would start frozen.
        Time.timeScale = 1;
        AssignTime();
        gameFinished = false;
        timerPause = false;
        ActivateLevel();
    }

    public void ActivateLevel()
    {
        // currentLevel is 1-based, so level 3 shows Levels[2]; a level past the end of the list
        // activates nothing.
        int id = Game_Manager.Instance.currentLevel - 1;
        if (id < Levels.Count)
            Levels[id].SetActive(true);
    }

    void Update()
    {
        if (!gameFinished&&!timerPause&&!timeUpCalled)
        {
            // Time.deltaTime is scaled, so the clock does not move while timeScale is 0, even when
            // no pause flag is set.
            currentTime -= Time.deltaTime;
            // Both parts truncate the float: 125.7 seconds gives 125 / 60 = 2 and 125 % 60 = 5,
            // shown as "02:05".
            int minutes = (int)currentTime / 60;
            int seconds = (int)currentTime % 60;
            Timer.text = string.Format("{0:00}:{1:00}", minutes, seconds);

            // The last 15 seconds turn the text red, and the flag makes the repeating tick start
            // only on the first such frame.
            if (currentTime <=15&&currentTime>0&& Time.timeScale != 0)
            {
                Timer.color = Color.red;
                if(enableTimerSound)
                {
                    enableTimerSound = false;
                    InvokeRepeating("TimerSound", 1, 1);
                }
                
                
            }
        }
       
        // This check is outside the countdown guard, and timeUpCalled keeps OnFail from being
        // called again on later frames.
        if (currentTime <= 0 && !timeUpCalled)
        {
            timeUpCalled = true;
            OnFail();
            // Turning gravity on lets the dragon fall while the death animation plays;
            // onRewardedVideoCompleted turns it off again.
            GameObject.FindObjectOfType<DragonController>().GetComponent<Rigidbody>().useGravity = true;
            GameObject.FindObjectOfType<DragonController>().transform.FindChild("dragon_skin").GetComponent<Animation>().Play("fly death");
        }
       
        // Hides the banner on every frame while the level runs.
        ConsoliAds.Instance.HideBanner();
    }

    void TimerSound()
    {
        GameObject.Find("TimerSfx").GetComponent<AudioSource>().Play();
    }
    public void BtnPause()
    {
        StopWingSfx();
        Click();
        Time.timeScale = 0;
        StopBg();
        PauseMenu.SetActive(true);
        // Interstitials are shown only while the remove-ads flag that SoomlaManager sets after
        // purchase is still false.
        if (!PlayerPrefsX.GetBool("airport_parking_remove_ads", false))
        {
            ConsoliAds.Instance.ShowAd(2);
        }
        
    }
    public void BtnResume()
    {
        PlayBg();
        PlayWingSfx();
        Click();
        Time.timeScale = 1;
        PauseMenu.SetActive(false);
    }
    public void BtnMain()
    {
        Click();
        SceneManager.LoadScene(2);
    }
    public void BtnNext()
    {
        Click();
        // With five level objects, levels 1 to 4 move up one and reload this scene; level 5 goes
        // to scene 2, the same scene as BtnMain.
        if(Game_Manager.Instance.currentLevel<Levels.Count)
        {
            Game_Manager.Instance.currentLevel++;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            
        }
        else
        {
            
            SceneManager.LoadScene(2);


        }
    }
    public void BtnReplay()
    {
        Click();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void OnComplete()
    {
        StopWingSfx();
        CancelInvoke("TimerSound");
        StopBg();
        PlayLvlCom();
        if (Game_Manager.Instance.currentLevel<5)
        {
            
            WinMenu.SetActive(true);
            // Raises the saved unlock count to the next level but never lowers it, so replaying an
            // early level keeps later unlocks.
            if(PlayerPrefs.GetInt("Unlocks")<Game_Manager.Instance.currentLevel+1)
            {
                PlayerPrefs.SetInt("Unlocks", Game_Manager.Instance.currentLevel+1);
            }
        }
        else
        {
            WinMenu1.SetActive(true);
        }

        

        if (!PlayerPrefsX.GetBool("airport_parking_remove_ads", false))
        {
            ConsoliAds.Instance.ShowAd(3);
        }
        // Freezing time is done last, after the menu and ad calls.
        Time.timeScale = 0;
    }

    public void OnFail()
    {
        StopWingSfx();
        CancelInvoke("TimerSound");
        StopBg();
        PlayFail();
        Time.timeScale = 0;
        // Sets the isDied flag on FollowCamera; onRewardedVideoCompleted clears it.
        GameObject.FindObjectOfType<FollowCamera>().isDied = true;
        FailedMenu.SetActive(true);


        if (!PlayerPrefsX.GetBool("airport_parking_remove_ads", false))
        {
            ConsoliAds.Instance.ShowAd(4);
        }
       
    }

    void OnEnable()
    {
        // The event is static, so it is removed in OnDisable; otherwise a destroyed controller
        // would still be called after a scene reload.
        ConsoliAds.onRewardedVideoAdCompletedEvent += onRewardedVideoCompleted;
    }

    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent -= onRewardedVideoCompleted;
    }

    public void onRewardedVideoCompleted()
    {
        Time.timeScale = 1;
        GameObject.FindObjectOfType<FollowCamera>().isDied = false;
        GameObject.FindObjectOfType<DragonController>().GetComponent<Rigidbody>().useGravity = false;
        FailedMenu.SetActive(false);
        // A revive gives 40 seconds, which is above the 15-second red threshold, and clearing
        // timeUpCalled restarts the countdown in Update.
        currentTime =40;
        timeUpCalled = false;
        PlayWingSfx();
        // OnFail cancelled the tick and enableTimerSound is already false, so the tick has to be
        // restarted here.
        InvokeRepeating("TimerSound", 1, 1);
        GameObject.Find("Dragon").SendMessage("RewardResumeonHealth");
        StartCoroutine(ResumeFlying());
        PlayBg();

    }

    IEnumerator ResumeFlying()
    {
        // WaitForSeconds runs on scaled time, so this wait depends on timeScale having been set
        // back to 1 first.
        yield return new WaitForSeconds(0.9f);
        Debug.Log("playerr");
        GameObject.FindObjectOfType<DragonController>().transform.FindChild("dragon_skin").GetComponent<Animation>().Play("fly");
    }


    public void BtnInfoOK()
    {
        Time.timeScale = 1;
        PlayBg();
        PlayWingSfx();
        infoBack.SetActive(false);
        // Uses the same 1-based index as showInfo, so it hides the same panel that showInfo
        // opened.
        infoList[Game_Manager.Instance.currentLevel-1].SetActive(false);
    }

    public void showInfo()
    {
        Click();
        StopBg();
        StopWingSfx();
        Time.timeScale = 0;
        infoBack.SetActive(true);
        infoList[Game_Manager.Instance.currentLevel - 1].SetActive(true);

    }
   
    public void Click()
    {
        // Each sound helper looks up its object by exact name on every call, so the scene must
        // hold an object with that name and an AudioSource.
        GameObject.Find("ClickSfx").GetComponent<AudioSource>().Play();
    }
    public void PlayBg()
    {
        GameObject.Find("BgSfx").GetComponent<AudioSource>().Play();
    }
    public void StopBg()
    {
        GameObject.Find("BgSfx").GetComponent<AudioSource>().Stop();
    }
    public void PlayLvlCom()
    {
        GameObject.Find("LevelCompleteSfx").GetComponent<AudioSource>().Play();
    }
    public void PlayFail()
    {
        GameObject.Find("LevelFailSfx").GetComponent<AudioSource>().Play();
    }
    public void StopPlaneSfx()
    {
        Debug.Log("Name "+ AudioPlane.name);
        // Plane sounds are switched on and off by activating the child object, and nothing happens
        // if the child is missing.
        if ( AudioPlane.transform.FindChild("All Audio Sources") != null)
        {
            AudioPlane.transform.FindChild("All Audio Sources").gameObject.SetActive(false);
        }


    }
    public void PlayPlaneSfx()
    {

        Debug.Log("Name " + AudioPlane.name);
        if ( AudioPlane.transform.FindChild("All Audio Sources") != null)
        {
            AudioPlane.transform.FindChild("All Audio Sources").gameObject.SetActive(true);
        }
         

    }
    public void PlayBlast()
    {
        GameObject.Find("BlastSfx").GetComponent<AudioSource>().Play();
    }

    public void AssignTime()
    {
        // Time limits by level: 1 gets 90 seconds, 2 gets 120, 3 gets 140, 4 gets 130 and 5 gets
        // 120.
        if (Game_Manager.Instance.currentLevel == 1)
        {
            currentTime = 90;
        }
        else if (Game_Manager.Instance.currentLevel == 2)
        {
            currentTime = 120;
        }
        else if (Game_Manager.Instance.currentLevel == 3)
        {
            currentTime = 140;
        }
        else if (Game_Manager.Instance.currentLevel == 4)
        {
            currentTime = 130;
        }
        else if (Game_Manager.Instance.currentLevel == 5)
        {
            currentTime = 120;
        }
    }

    public void ShowPurchaseDia()
    {
        // Both Animator bools are set together and kept opposite to each other.
        purchaseDia.GetComponent<Animator>().SetBool("ShowIAP", true);
        purchaseDia.GetComponent<Animator>().SetBool("HideIAP", false);
    }

    public void RemovePurchaseDia()
    {
        purchaseDia.GetComponent<Animator>().SetBool("ShowIAP", false);
        purchaseDia.GetComponent<Animator>().SetBool("HideIAP", true);
    }

    public void Buy1()
    {
        // Buy1 and Buy2 buy the first and second entries of SoomlaCore.goods by their item ids.
        Soomla.Store.StoreInventory.BuyItem(Soomla.SoomlaCore.goods[0].ItemId);
    }
    public void Buy2()
    {
        Soomla.Store.StoreInventory.BuyItem(Soomla.SoomlaCore.goods[1].ItemId);
    }

    public void StopWingSfx()
    {
        GameObject.Find("Dragon").GetComponent<AudioSource>().Stop();
    }

    public void PlayWingSfx()
    {
        GameObject.Find("Dragon").GetComponent<AudioSource>().Play(); 
    }

    public void PlayHurtSfx()
    {
        GameObject.Find("DragonHurtSfx").GetComponent<AudioSource>().Play();
    }

    public void PlayFireSfx()
    {

        GameObject.Find("DragonFireSfx").GetComponent<AudioSource>().Play();
    }
}
