/*
 * Plays the opening cutscene and then hands control to the player. Starter waits 12.5 seconds,
 * starts the take-off plane's Fly animation and sound, and calls Play 3 seconds later; skipAnim
 * can call Play sooner.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class InitializeScripts : MonoBehaviour
{
    public GameObject Cam1, TakeOff_Plane, Cam2, TemCargo, PlayerCam, Player_Plane, btnSkip, ControllesUI,UI,UI_Map;
    /// <summary>
    /// Set before Play's first yield, so a second call from a skip or from Starter returns at once.
    /// </summary>
    bool isPlayed;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Starter());
    }


    IEnumerator Starter()
    {
        yield return new WaitForSeconds(12.5f);
        TakeOff_Plane.GetComponent<Animator>().SetBool("Fly", true);
        TakeOff_Plane.GetComponent<AudioSource>().enabled = true;
        yield return new WaitForSeconds(3);
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        if (!isPlayed)
        {
            btnSkip.SetActive(false);
            isPlayed = true;

            Cam1.SetActive(false);
            UI.SetActive(true);
            ControllesUI.SetActive(true);
            PlayerCam.SetActive(true);
            Player_Plane.SetActive(true);
            Time.timeScale = 1;
            UI_Map.SetActive(true);
            FindObjectOfType<GameController>().ActivateLevel();
            yield return new WaitForSeconds(1);
            btnSkip.SetActive(false);
            yield return new WaitForSeconds(2);
            // Three seconds after the handover, the animator is turned off and gravity turned on
            // so physics moves the plane, and RCCCarControllerV2.AssignSpeed is called.
            Player_Plane.GetComponent<Animator>().enabled = false;
            Player_Plane.GetComponent<Rigidbody>().useGravity = true;
            FindObjectOfType<RCCCarControllerV2>().AssignSpeed();

            // The tutorial runs only on level 1, and only if an InstructionManager exists in the
            // scene.
            if (Game_Manager.Instance.currentLevel==1)
            {
                if (FindObjectOfType<InstructionManager>() != null)
                {
                    FindObjectOfType<InstructionManager>().Play();
                    Debug.Log("Tutorial Played");
                }
            }

        }

    }

    public void skipAnim()
    {
        StartCoroutine(Play());
    } 
}
