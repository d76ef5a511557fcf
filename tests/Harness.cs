/*
 * Gives each test its own temp folder for saved prefs and the SDK stub's device file. It also
 * resets the engine's static input, sound, platform and time state and the stub's record, and
 * Dispose deletes the folder. Tests run one at a time, since all of this is process-wide.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, with its own saved data and device settings.
public abstract class Harness : IDisposable
{
    protected readonly string dir = Directory.CreateTempSubdirectory("race").FullName;

    protected Harness()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(dir, "prefs.txt"));
        Environment.SetEnvironmentVariable("RISESDK_SETTINGS", Path.Combine(dir, "device.json"));
        Engine.LoadScene();
        Engine.sounds.Clear();
        Engine.keysDown.Clear();
        Engine.axes.Clear();
        Engine.acceleration = Vector3.zero;
        Engine.platform = RuntimePlatform.LinuxPlayer;
        Time.timeScale = 1f;
        RiseSdk.Instance.calls.Clear();
        RiseSdk.Instance.rewarded = false;
    }

    protected void Device(string json)
    {
        // Tests write JSON with single quotes, and each one becomes a double quote, so no value
        // may contain an apostrophe. Until this runs the file is absent and the stub reads {}.
        File.WriteAllText(Path.Combine(dir, "device.json"), json.Replace('\'', '"'));
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame(1f / 30f);
    }

    public void Dispose()
    {
        Engine.LoadScene();
        Directory.Delete(dir, true);
    }
}
