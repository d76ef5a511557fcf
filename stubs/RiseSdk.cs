// Stand-in for the RiseSdk ad and app SDK (and its listener): not the SDK. What the device and the
// server hold (installed apps and their version names, this app's channel values, the server's extra
// data) comes from the JSON file that RISESDK_SETTINGS names. Ad, store, launch and exit calls are
// recorded and printed, not performed; a reward ad answers "no reward" unless a test sets `rewarded`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public class RiseSdk
{
    private static RiseSdk _instance;
    public readonly List<string> calls = new List<string>();
    public bool rewarded;

    public static RiseSdk Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RiseSdk();
            }
            return _instance;
        }
    }

    private JsonElement settings
    {
        get
        {
            string file = Environment.GetEnvironmentVariable("RISESDK_SETTINGS");
            return JsonDocument.Parse(file != null && File.Exists(file) ? File.ReadAllText(file) : "{}").RootElement;
        }
    }

    private string setting(string section, string key)
    {
        JsonElement values, value;
        if (settings.TryGetProperty(section, out values) && values.TryGetProperty(key, out value))
        {
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }
        return "";
    }

    private void record(string call)
    {
        calls.Add(call);
        Console.WriteLine("RiseSdk: " + call);
    }

    public void Init()
    {
    }

    public void ShowAd(string tag)
    {
        record("ShowAd " + tag);
    }

    public void ShowRewardAd(int id)
    {
        record("ShowRewardAd " + id);
        RiseSdkListener.answerRewardAd(rewarded, id);
    }

    public bool HasApp(string packageName)
    {
        JsonElement apps;
        return settings.TryGetProperty("apps", out apps) && apps.TryGetProperty(packageName, out apps);
    }

    public string GetConfig(string packageName, int configId)
    {
        return setting("apps", packageName);
    }

    public string GetConfig(int configId)
    {
        return setting("config", configId.ToString());
    }

    public string GetExtraData()
    {
        JsonElement extra;
        return settings.TryGetProperty("extra", out extra) ? extra.GetRawText() : "";
    }

    public void GetApp(string url)
    {
        record("GetApp " + url);
    }

    public void LaunchApp(string packageName)
    {
        record("LaunchApp " + packageName);
    }

    public void OnExit()
    {
        record("OnExit");
    }
}

public static class RiseSdkListener
{
    public static event Action<bool, int> OnRewardAdEvent;

    internal static void answerRewardAd(bool success, int tag)
    {
        if (OnRewardAdEvent != null)
        {
            OnRewardAdEvent(success, tag);
        }
    }
}
