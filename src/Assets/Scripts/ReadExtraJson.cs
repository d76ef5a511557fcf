/// <summary>
/// Passes the SDK's extra-data string, if non-empty, to LevelMenuController's
/// ParseAB_SceneJsonData.
/// </summary>
public static class ReadExtraJson
{
    public static void AddListener()
    {
        string extraData = RiseSdk.Instance.GetExtraData();
        if (!string.IsNullOrEmpty(extraData))
        {
            LevelMenuController.instance.ParseAB_SceneJsonData(extraData);
        }
    }
}
