/*
 * Builds the level menu from server data written through Device into the SDK stub's settings. It
 * then checks the level list, load states, scrolling, choosing, unlocking and add-on apps. Item
 * and Name find list entry i through its LevelItem{i} object.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Harness
{
    private void Server(string apps, params string[] names)
    {
        string scenes = string.Join(",", names.Select(n => "{'SceneName': '" + n + "', 'SubPackage': 'com.race." + n.ToLower() + "', 'Subversion': '2', 'SceneBg': 'http:\\\\/\\\\/img\\\\/" + n + ".png'}"));
        // Config 1 ('green') and 10 ('17') come back as From_green_17 in the store referrer below;
        // apps maps a package name to its installed version name.
        Device("{'apps': {" + apps + "}, 'config': {'1': 'green', '10': '17'}, 'extra': {'scenes': [" + scenes + "]}}");
    }

    private static LevelItem Item(int i)
    {
        return LevelMenuController.instance.LevelPanelList.Find("LevelItem" + i).GetComponent<LevelItem>();
    }

    private static string Name(int i)
    {
        return Item(i).transform.Find("Name").GetComponent<Text>().text;
    }

    [Fact]
    public void ServerScenesFillTheListWithTheirLoadStates()
    {
        Directory.CreateDirectory(LevelMenuController.SD_card_ABPath);
        string sceneFile = LevelMenuController.SD_card_ABPath + "forest2";
        // Dispose deletes only the temp folder, so finally removes this file even when an assert
        // fails.
        File.WriteAllText(sceneFile, "");
        try
        {
            Server("'com.race.snow': '2', 'com.race.desert': '1'", "Forest", "Snow", "Desert", "Canyon");
            DataController.SaveLoadSceneVersion("Canyon", "1");
            Scenes.BuildMenu();
            Frames(1);
            Assert.Equal(new[] { "citynight", "Forest", "Snow", "Desert", "Canyon" }, Enumerable.Range(0, 5).Select(Name));
            // The expected states: Forest, with its file present, can play; Snow, installed at the
            // served version 2, needs release; Desert, installed at 1, needs load; Canyon, saved
            // at 1 with no app, needs update.
            Assert.Equal(ABLevelItemState.CanPlay, DataController.GetLoadState("Forest"));
            Assert.Equal(ABLevelItemState.NeedRelease, DataController.GetLoadState("Snow"));
            Assert.Equal(ABLevelItemState.NeedLoad, DataController.GetLoadState("Desert"));
            Assert.Equal(ABLevelItemState.NeedUpdate, DataController.GetLoadState("Canyon"));
            Assert.Equal("1", newAbCarMag.Instance.levels[4].SubVersion);
            Assert.Equal("http://img/Forest.png", newAbCarMag.Instance.levels[1].sceneBg);
            newAbCarMag.Instance.levels = null;
            LevelMenuController.instance.ParseAB_SceneJsonData(RiseSdk.Instance.GetExtraData());
            // Parsing again from null rebuilds the list: server scenes at 1 to 4 in server order,
            // and an entry without an id at each end.
            Assert.Equal(new[] { null, "Forest", "Snow", "Desert", "Canyon", null }, newAbCarMag.Instance.levels.Select(level => level.id));
        }
        finally
        {
            File.Delete(sceneFile);
        }
    }

    [Fact]
    public void ScrollingShowsTheLevelsPastTheEighth()
    {
        Server("", "S1", "S2", "S3", "S4", "S5", "S6", "S7", "S8", "S9");
        Scenes.BuildMenu();
        Frames(1);
        Assert.Equal("S7", Name(7));
        // The GridAndLoop stub clamps the first index to maxIndex minus the 8 items, so indexes 3
        // to 10 show only if maxIndex is at least 11; item 7 then shows index 10, which has no
        // name.
        LevelMenuController.instance.LevelPanelList.GetComponent<GridAndLoop>().Scroll(3);
        Assert.Equal(new[] { "S3", "S4", "S5", "S6", "S7", "S8", "S9", null }, Enumerable.Range(0, 8).Select(Name));
    }

    [Fact]
    public void ChoosingALevelOpensModeSelectAndAnAdAfterHalfASecond()
    {
        Server("", "Snow");
        Scenes.BuildMenu();
        Frames(1);
        Item(1).buttonLevelClicked();
        Assert.Equal("snow2", ApplicationController.selectedLevel);
        Assert.Equal("Snow", ApplicationController.selectedLevelName);
        Assert.Equal(new[] { "UI_CLICK" }, Engine.sounds);
        Assert.False(LevelMenuController.instance.containerGO.activeSelf);
        Assert.False(SharedMenusController.instance.centerBGGO.activeSelf);
        Assert.True(ModeSelectController.instance.containerGO.activeSelf);
        // The ad needs 16 frames but not 13, so the half-second delay ends between 0.43 and 0.53
        // s.
        Frames(13);
        Assert.Empty(RiseSdk.Instance.calls);
        Frames(3);
        Assert.Equal(new[] { "ShowAd custom1" }, RiseSdk.Instance.calls);
    }

    [Fact]
    public void CoinsUnlockALevelForGoodAndTooFewOnlyClick()
    {
        PlayerPrefs.SetInt("coins", 25000);
        Scenes.BuildMenu();
        Frames(1);
        Item(1).UnLockNewLevel();
        // 25000 coins minus the 20000 price leaves 5000, and the unlock survives a reload of both
        // the scene and the prefs.
        Assert.Equal(5000, DataController.instance.coins);
        Assert.Equal(new[] { "UI_PURCHASE" }, Engine.sounds);
        Assert.False(Item(1).Download.activeSelf);

        Engine.LoadScene();
        PlayerPrefs.Reload();
        Scenes.BuildMenu();
        Assert.False(Item(1).Download.activeSelf);
        Assert.Equal("20000", Item(3).Download.transform.Find("Text").GetComponent<Text>().text);
        Engine.sounds.Clear();
        // With 5000 coins the 20000 level stays locked; the attempt only plays a click and costs
        // nothing.
        Item(3).UnLockNewLevel();
        Assert.Equal(5000, DataController.instance.coins);
        Assert.Equal(new[] { "UI_CLICK" }, Engine.sounds);
        Assert.True(Item(3).Download.activeSelf);
    }

    [Fact]
    public void LevelItem2UnlocksOnlyByARewardAndIgnoresChoiceWhileItsAdRuns()
    {
        Server("", "Snow", "Desert");
        Scenes.BuildMenu();
        Frames(1);
        Item(2).UnLockNewLevel();
        // The stub answers reward ad 100 with rewarded false, so the lock stays and a click does
        // not open mode select.
        Assert.Equal(new[] { "ShowRewardAd 100" }, RiseSdk.Instance.calls);
        Assert.True(Item(2).Download.activeSelf);
        Item(2).buttonLevelClicked();
        Assert.False(ModeSelectController.instance.containerGO.activeSelf);

        Frames(31);
        RiseSdk.Instance.rewarded = true;
        Item(2).UnLockNewLevel();
        Assert.False(Item(2).Download.activeSelf);
        // Only UI_PURCHASE is listed, so the unrewarded try played no sound.
        Assert.Equal(new[] { "UI_PURCHASE" }, Engine.sounds);
        Frames(31);
        Item(2).buttonLevelClicked();
        Assert.True(ModeSelectController.instance.containerGO.activeSelf);
    }

    [Fact]
    public void AddOnAppsAreFetchedFromTheStoreOrLaunched()
    {
        Server("'com.race.snow': '2'", "Desert", "Snow");
        Scenes.BuildMenu();
        Frames(1);
        Item(1).OnClickItem();
        Item(2).OnClickItem();
        // Desert has no app, so its click opens the store with a referrer built from config values
        // 1 and 10; Snow is installed, so it is launched.
        Assert.Equal(new[] { "GetApp com.race.desert&referrer=utm_source%3DFrom_green_17", "LaunchApp com.race.snow" }, RiseSdk.Instance.calls);
        Frames(5);
        Assert.True(Item(1).Download.activeSelf);
        Frames(2);
        // The lock on the store-bound item is still shown after 5 frames and gone after 7.
        Assert.False(Item(1).Download.activeSelf);
        Assert.Equal(ABLevelItemState.NeedLoad, DataController.GetLoadState("Desert"));
    }

    [Fact]
    public void BackOpensTheGarage()
    {
        Scenes.BuildMenu();
        LevelMenuController.instance.buttonBackClicked();
        Assert.Equal(new[] { "UI_CLICK" }, Engine.sounds);
        Assert.False(LevelMenuController.instance.containerGO.activeSelf);
        Assert.True(GarageController.instance.containerGO.activeSelf);
    }
}
