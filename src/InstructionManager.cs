using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InstructionManager : MonoBehaviour {

	public List<GameObject> Controlls_Tut;
	public List<GameObject> Simple_Tut;
	int index;
	public static bool isTutShown;
	public GameObject ActiveTut;
	void Start () {
		index = 0;
		isTutShown = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void Play()
	{
		index = 0;
		isTutShown = false;
		StartCoroutine(ControllsTut());
	}
	/// <summary>
	/// Waits one second, then shows the panel at index and stores it in ActiveTut so BtnClick can
	/// match the pressed button by name.
	/// </summary>
	IEnumerator ControllsTut()
	{
		yield return new WaitForSeconds(1);
		if(index < Controlls_Tut.Count && !stopped)
		{
			Controlls_Tut[index].SetActive(true);
			ActiveTut = Controlls_Tut[index];
			isTutShown = true;
		}
	}

	public void Stop()
	{
		stopped = true;
		StopCoroutine(ControllsTut());
		Time.timeScale = 1;
	}
	IEnumerator SimpleTut()
	{
		yield return new WaitForSeconds(1);
		foreach(GameObject tut in Simple_Tut)
		{
			tut.SetActive(true);
			yield return new WaitForSeconds(2);
			tut.SetActive(false);
			yield return new WaitForSeconds(0.5f);
		}
	}
	bool stopped,simpleTutStarted;
	/// <summary>
	/// Only level 1 reacts. A click advances only when its name equals the shown panel's name.
	/// After the last controls panel, simpleTutStarted makes SimpleTut start just once.
	/// </summary>
	public void BtnClick(string name)
	{
		if(Game_Manager.Instance.currentLevel == 1)
		{
			if(isTutShown && name == ActiveTut.name)
			{
				Time.timeScale = 0.5f;
				Controlls_Tut[index].SetActive(false);
				index++;
				isTutShown = false;
				if(index < Controlls_Tut.Count)
				{
					StartCoroutine(ControllsTut());
				}
				
				if(index >= Controlls_Tut.Count) 
				{
					if(!simpleTutStarted)
					{
						simpleTutStarted = true;
						StartCoroutine(SimpleTut());
					}
				}
			}
		}
	}
}
