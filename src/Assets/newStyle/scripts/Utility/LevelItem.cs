/*
 * Drives one entry in a level menu: its name comes from newAbCarMag's levels list, clicks pass the
 * level index to the menu controller, and unlock status is kept in PlayerPrefs under the
 * GameObject's name. A locked item shows a Download panel priced at levelCoin. The item named
 * LevelItem2 unlocks through a reward ad, and the others unlock with coins. OnClickItem opens or
 * launches the level's sub-package depending on its saved load state, then refreshes the item
 * after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelItem : MonoBehaviour
{
	public GameObject Download;
	public GameObject Updating;
	public GameObject Release;
	public Texture leveltex;

	private int levelIndex;
	private bool COMINGSOON = false;
	
	private int cacheIdx = -1;
	private string levelName = "snow";
	
	/// <summary>
	/// True for one second after an ad is requested, so buttonLevelClicked ignores clicks during
	/// that window.
	/// </summary>
	private bool isInAd = false;
	
	public int levelCoin = 20000;

	void Start()
	{
		transform.Find ("img").GetComponent<RawImage> ().texture = leveltex;
	}

	public void buttonLevelClicked()
	{
		if(isInAd)
		{
			return;
		}
		ApplicationController.selectedLevel = levelName;
		LevelMenuController.instance.buttonLevelClicked (levelIndex);
	}

	public void UpdateState(int index)
	{
		transform.Find("img").GetComponent<RawImage>().texture=leveltex;
		COMINGSOON = false;
		transform.Find("Tips").gameObject.SetActive(false);
		transform.Find ("img").GetComponent<RawImage> ().material = null;
		transform.FindChild ("Name").GetComponent<Text> ().text = newAbCarMag.Instance.levels [index].id;
		levelName = newAbCarMag.Instance.levels [index].id;
		levelIndex = index;
		transform.FindChild("Name").gameObject.SetActive(true);
	}

	public void UpdateLoadState(int index)
	{
		string levelname = newAbCarMag.Instance.levels [index].id;
		ABLevelItemState itemState = DataController.GetLoadState (levelname);
		// An Error state is reset to NeedLoad so that the next OnClickItem offers the download
		// again; every other state is left unchanged.
		if (itemState == ABLevelItemState.NeedLoad || itemState == ABLevelItemState.Error) 
		{
			if(itemState!=ABLevelItemState.NeedLoad)
			{
				DataController.SaveLoadState (levelname, ABLevelItemState.NeedLoad);
			}
		}
	}

	public void OnClickItem()
	{
		ABLevelItemState itemState = DataController.GetLoadState (levelName);
		if (itemState == ABLevelItemState.NeedUpdate || itemState == ABLevelItemState.NeedLoad) 
		{
			string colorChannel   = RiseSdk.Instance.GetConfig(1);
			string chanNum = RiseSdk.Instance.GetConfig(10);
			// Appends a referrer built from two config values; for example, values A and 7 give
			// &referrer=utm_source%3DFrom_A_7, where %3D is an encoded equals sign.
			string newUrl = newAbCarMag.Instance.levels[levelIndex].Subpkg+"&referrer=utm_source%3DFrom_"+colorChannel+"_"+chanNum;
			RiseSdk.Instance.GetApp (newUrl);
			StartCoroutine ("freshitem");
		} 
		else if (itemState == ABLevelItemState.NeedRelease) {
			RiseSdk.Instance.LaunchApp (newAbCarMag.Instance.levels [levelIndex].Subpkg);
			StartCoroutine ("freshitem");
		}
	}

	private IEnumerator freshitem()
	{
		// After 0.2 seconds the item hides all three status panels and rechecks the saved load
		// state.
		yield return new WaitForSeconds (0.2f);
		UpdateStateInmedi ();
		refreshItem ();
	}

	public void UpdateStateInmedi()
	{
	}

	private void refreshItem()
	{
		Download.SetActive (false);
		Release.SetActive (false);
		Updating.SetActive (false);
		UpdateLoadState (levelIndex);
	}

	public void UnLockNewLevel()
	{
		// LevelItem2 is unlocked only through a reward ad, never with coins.
		if(name .Equals("LevelItem2"))
		{
			AdLevelClick();
			return;
		}
		if (DataController.instance.coins >= levelCoin)
		{
			DataController.instance.removeCoins (levelCoin);
			
			MenuSoundController.instance.playFromPool (AudioType.UI_PURCHASE);
			
			// The key equals this object's name; Awake reads it to hide the Download panel on
			// later loads.
			PlayerPrefs.SetInt(name,1);
			Download.SetActive(false);
		}
		else
		{
			MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		}
	}

	void Awake()
	{
		// LevelItem0 keeps its scene setup and never gets the lock panel or price.
		if (name .Equals("LevelItem0"))
			return;
		if (PlayerPrefs.HasKey (name)) {
			Download.SetActive(false);
		} else {
			Download.SetActive(true);
			Download.transform.Find("Text").GetComponent<Text>().text = levelCoin.ToString();
		}
	}
	
	private void OnFreeLevelSuccess(bool success, int tag)
	{
		// Unsubscribes first so that the handler runs once per ad; a failed ad leaves the item
		// locked.
		RiseSdkListener.OnRewardAdEvent -= OnFreeLevelSuccess;
		if(success)
		{
			MenuSoundController.instance.playFromPool (AudioType.UI_PURCHASE);
			PlayerPrefs.SetInt(name,1);
			Download.SetActive(false);
		}
	}

	public void AdLevelClick()
	{
			RiseSdkListener.OnRewardAdEvent += OnFreeLevelSuccess;
			RiseSdk.Instance.ShowRewardAd(100);
		// Also opens the one-second isInAd window that blocks level clicks.
		StartCoroutine ("delayAD");

	}

	private IEnumerator delayAD()
	{
		isInAd = true;
		yield return new WaitForSeconds (1.0f);
		isInAd = false;
	}
}
