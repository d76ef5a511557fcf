/*
 * Runs the level-selection menu. It builds level entries from scene JSON and works out each
 * entry's load state; on a click it stores the chosen scene and opens mode selection.
 * ParseAB_SceneJsonData fills newAbCarMag.Instance.levels from index 1 on and appends an empty
 * entry at the end. It sets each entry's state through DataController by comparing the saved
 * version with the JSON version, checking for a scene file on device storage, and asking the SDK
 * whether the sub-package app is installed at that version. resetLevelPanel updates the first
 * eight LevelItem children directly and hooks the scrolling grid for the rest.
 */
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public interface StreamLevelDownloadListener
{
    void OnStreamLevelDownload(int nResult);
}

public class LevelMenuController : MonoBehaviour
{
    private static LevelMenuController _instance;
    public GameObject containerGO;

    public Material desaturatedLevelMaterial;


    public Transform LevelPanelList;

    public void buttonBackClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        hide();
        GarageController.instance.display();
    }

    /// <summary>
    /// The level is selected at once and the ad follows 0.5 s later. The coroutine is started by
    /// its string name, so renaming delayShow breaks it without a compile error.
    /// </summary>
    public void buttonLevelClicked(int levelIndex)
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        SelectScene(newAbCarMag.Instance.levels[levelIndex]);
        StartCoroutine("delayShow");
    }

    IEnumerator delayShow()
    {
        yield return new WaitForSeconds(0.5f);
        RiseSdk.Instance.ShowAd("custom1");
    }
    /// <summary>
    /// Runs in Awake so the SDK and the extra-data listener are ready before any Start.
    /// </summary>
    void Awake()
    {
        RiseSdk.Instance.Init();
        ReadExtraJson.AddListener();
    }

    void Start()
    {
        resetLevelPanel();
    }


    public static LevelMenuController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LevelMenuController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// maxIndex is count-1, or count when that exceeds 7. With 12 levels, max is 12 and i runs
    /// 0..12: LevelItem0..7 are updated directly, and UpdateScrollItem is added to onInitializeItem
    /// once for each i from 8 to 12. Children named LevelItem0 up to LevelItem min(max, 7) must
    /// exist, or Find returns null and the call throws.
    /// </summary>
    public void resetLevelPanel()
    {
        int max = LevelPanelList.GetComponent<GridAndLoop>().maxIndex = newAbCarMag.Instance.levels.Count - 1;
        if (max > 7)
        {
            max = LevelPanelList.GetComponent<GridAndLoop>().maxIndex = newAbCarMag.Instance.levels.Count;
        }
        for (int i = 0; i < max + 1; i++)
        {
            if (i < 8)
            {
                Transform levelItem = LevelPanelList.Find("LevelItem" + i.ToString());
                levelItem.GetComponent<LevelItem>().UpdateState(i);
            }
            else
            {
                LevelPanelList.GetComponent<GridAndLoop>().onInitializeItem += UpdateScrollItem;
            }
        }
    }

    void UpdateScrollItem(GameObject item, int index, int realIndex)
    {
        item.GetComponent<LevelItem>().UpdateState(realIndex);
    }
    public void ParseAB_SceneJsonData(string extraData)
    {
        // Scene i is written to levels[i+1]. Index 0 is created empty when the list is null, and
        // entries are added only when missing, so existing ones are overwritten. Three scenes into
        // a new list give [empty, s0, s1, s2, empty], and each call appends another trailing empty
        // entry.
        List<JSONObject> sceneList = new JSONObject(extraData, -2, false, false)["scenes"].list;
        newAbCarMag.Instance.ExtraSceneNum = sceneList.Count;
        if (newAbCarMag.Instance.levels == null)
        {
            newAbCarMag.Instance.levels = new List<LevelData>();
            newAbCarMag.Instance.levels.Add(new LevelData());
        }
        for (int i = 0; i < sceneList.Count; i++)
        {
            if (newAbCarMag.Instance.levels.Count < (i + 2))
            {
                newAbCarMag.Instance.levels.Add(new LevelData());
            }
            JSONObject sceneJson = sceneList[i];
            newAbCarMag.Instance.levels[i + 1].sceneBg = sceneJson["SceneBg"].str.Replace("\\", string.Empty);
            newAbCarMag.Instance.levels[i + 1].Subpkg = sceneJson["SubPackage"].str;
            newAbCarMag.Instance.levels[i + 1].id = sceneJson["SceneName"].str;
            newAbCarMag.Instance.levels[i + 1].SubVersion = sceneJson["Subversion"].str;
            SetLevelSceneState(newAbCarMag.Instance.levels[i + 1], i + 1);
        }
        newAbCarMag.Instance.levels.Add(new LevelData());
    }
    /// <summary>
    /// Directory checked for scene files, which are named by the lowercased level id plus version.
    /// </summary>
    public const string SD_card_ABPath = "/storage/emulated/0/.android/.xxracefever/";
    /// <summary>
    /// A first-seen id (saved version "error") stores the JSON version, so it takes the matching
    /// branch. When versions match: NoNeedLoad is kept, a scene file present gives CanPlay, and
    /// otherwise the state is NeedRelease, lowered to NeedLoad when the app is not installed at
    /// this version. When they differ, the state is NeedUpdate unless a file for the new version
    /// exists, which gives CanPlay and saves the new version.
    /// </summary>
    private void SetLevelSceneState(LevelData level, int index)
    {
        if (DataController.GetLoadSceneVersion(level.id) == "error")
        {
            DataController.SaveLoadSceneVersion(level.id, level.SubVersion);
        }
        if (DataController.GetLoadSceneVersion(level.id) == level.SubVersion)
        {
            if (DataController.GetLoadState(level.id) == ABLevelItemState.NoNeedLoad)
            {
                return;
            }
            bool sceneResExists = IsOpenedAnotherApp((level.id + level.SubVersion).ToLower());
            if (sceneResExists == false)
            {
                DataController.SaveLoadState(level.id, ABLevelItemState.NeedRelease);
            }
            else
            {
                DataController.SaveLoadState(level.id, ABLevelItemState.CanPlay);
                return;
            }
            bool pkgExists = IsDownloadedOtherApp(level.Subpkg, level.SubVersion);

            if (pkgExists == false)
            {
                DataController.SaveLoadState(level.id, ABLevelItemState.NeedLoad);
            }
        }
        else
        {
            DataController.SaveLoadState(level.id, ABLevelItemState.NeedUpdate);
            if (IsOpenedAnotherApp((level.id + level.SubVersion).ToLower()))
            {
                DataController.SaveLoadState(level.id, ABLevelItemState.CanPlay);
                DataController.SaveLoadSceneVersion(level.id, level.SubVersion);
                return;
            }
            // level is the same object as levels[index], so SubVersion reverts to the saved
            // version. The following checks then use that old version, and NeedRelease is set only
            // when the installed app reports it.
            newAbCarMag.Instance.levels[index].SubVersion = DataController.GetLoadSceneVersion(level.id);
            bool pkgExists = IsDownloadedOtherApp(level.Subpkg, level.SubVersion);
            if (pkgExists && RiseSdk.Instance.GetConfig(level.Subpkg, 9) == level.SubVersion)
            {
                DataController.SaveLoadState(level.id, ABLevelItemState.NeedRelease);
            }
        }
    }

    private void SelectScene(LevelData level)
    {
        // Uses the lowercased id plus SubVersion, the same name the scene-file check uses.
        // selectedLevelName keeps the plain id.
        ApplicationController.selectedLevel = (level.id + level.SubVersion).ToLower();
        ApplicationController.selectedLevelName = level.id;
        hide();
        ModeSelectController.instance.display();
    }


    /// <summary>
    /// Performs the same file check as IsOpenedAnotherApp.
    /// </summary>
    public static bool IsSceneResExist(string sceneName)
    {
        string _path = SD_card_ABPath + sceneName.ToLower();
        if(File.Exists(_path))
        {
            return true;
        }
        return false;
    }

    IEnumerator loadGetNew(LevelData level)
    {
        yield return null;
    }


    /// <summary>
    /// True only when the app is installed and its config value read with argument 9 equals the
    /// version.
    /// </summary>
    public static bool IsDownloadedOtherApp(string otherpkgName, string VersionName)
    {
        if (RiseSdk.Instance.HasApp(otherpkgName) && RiseSdk.Instance.GetConfig(otherpkgName, 9) == VersionName)
        {
            return true;
        }
        return false;
    }
    public static bool IsDownloadedOtherAppByCar(string otherpkgName)
    {
        return RiseSdk.Instance.HasApp(otherpkgName);
    }

    public static bool IsOpenedAnotherApp(string LevelName)
    {
        string _path = LevelMenuController.SD_card_ABPath + LevelName.ToLower();
        if (File.Exists(_path))
        {
            return true;
        }
        return false;
    }
    private void updateLevelPreviews()
    {

    }


    /// <summary>
    /// For a released, unlocked, streamed level that cannot be loaded yet, the bundle is downloaded
    /// once; a non-null downloader blocks a second start. A failed download shows an error popup,
    /// clears downloader so a retry can start, and exits without selecting. A locked level is
    /// bought when coins suffice. In every other case, including a locked level the player cannot
    /// afford, the plain id is selected and mode selection opens.
    /// </summary>
    private IEnumerator buttonLevelClickedRoutine(LevelData level)
    {
        if (level.isReleased)
        {
            if (level.isUnlocked)
            {
                if (level.streamed && level.downloader == null && !Application.CanStreamedLevelBeLoaded(level.id))
                {
                    level.downloader = WWW.LoadFromCacheOrDownload(levelDownloadUrl(level.id), 1);
                    yield return level.downloader;
                    if (level.downloader.error == null)
                    {
                        AssetBundle levelBundle = level.downloader.assetBundle;
                        level.isDownloaded = true;
                        this.updateLevelPreviews();
                    }
                    else
                    {
                        PopupController.display("ScriptLocalization.error", "ScriptLocalization.leveldownloaderror" + level.downloader.error);
                        PopupController.addButton("ScriptLocalization.ok", null, PopupButtonColor.GRAY);
                        level.downloader = null;
                        this.updateLevelPreviews();
                        yield return null;
                        yield break;
                    }
                }
            }
            else
            {
                if (DataController.instance.coins >= level.price)
                {
                    DataController.instance.removeCoins(level.price);
                    DataController.instance.unlockLevel(level.id);
                    level.isUnlocked = true;
                    this.updateLevelPreviews();
                    MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
                }
            }
        }
        ApplicationController.selectedLevel = level.id;
        this.hide();
        ModeSelectController.instance.display();
        yield return null;
    }

    /// <summary>
    /// Sets the menu state and shows the shared center background. hide reverses only the container
    /// and the background, not signInActive.
    /// </summary>
    public void display()
    {
        MenuController.menuState = MenuState.LEVELSELECT;
        containerGO.SetActive(true);
        SharedMenusController.instance.signInActive = true;
        SharedMenusController.instance.displayCenterBG();
    }

    public void hide()
    {
        containerGO.SetActive(false);
        SharedMenusController.instance.hideCenterBG();
    }

    /// <summary>
    /// Substitutes the level id for the %1 placeholder in the template.
    /// </summary>
    public string levelDownloadUrl(string levelID)
    {
        return "http://bundles.example/bundle/scene/%1.unity3D".Replace("%1", levelID);
    }

    /// <summary>
    /// Linear search by id, where the first match wins; returns null when no entry matches.
    /// </summary>
    public LevelData levelFromID(string levelID)
    {
        foreach (LevelData d in newAbCarMag.Instance.levels)
        {
            if (d.id == levelID)
            {
                return d;
            }
        }
        return null;
    }

    public Texture DefautTexLevel;
}
