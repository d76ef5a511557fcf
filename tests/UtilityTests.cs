/*
 * Checks the image loader against a local HTTP server and local files, then Escape on Android,
 * DelayInvoke and Empty4Raycast. Loaded records each callback in call order. WaitForLoads runs 10
 * ms sleeps, each with one frame, for at most 500 rounds (about 5 s of sleep) until the wanted
 * number of loads have arrived. It then asserts that exact count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UtilityTests : Harness
{
    private readonly List<(string path, Texture texture, int key)> loaded = new List<(string, Texture, int)>();

    private void Loaded(string path, Texture texture, int key)
    {
        loaded.Add((path, texture, key));
    }

    private void WaitForLoads(int count)
    {
        for (int i = 0; i < 500 && loaded.Count < count; i++)
        {
            Thread.Sleep(10);
            Frames(1);
        }
        Assert.Equal(count, loaded.Count);
    }

    private static byte[] Image(byte fill)
    {
        // 200 equal bytes; the tests expect EncodeToPNG to give a loaded image's bytes back
        // unchanged.
        return Enumerable.Repeat(fill, 200).ToArray();
    }

    [Fact]
    public void DownloadedImagesAreCachedUnderTheMd5OfTheirUrl()
    {
        // Binding to port 0 lets the system choose a free port, which is read and then released
        // for the HTTP server.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        int requests = 0;
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add(prefix);
            server.Start();
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context = server.GetContext();
                    Interlocked.Increment(ref requests);
                    // car.png gets 200 bytes of 7; any other path gets 50 zero bytes, with status
                    // 404 for missing.png and 200 otherwise.
                    byte[] body = context.Request.Url.AbsolutePath == "/car.png" ? Image(7) : new byte[50];
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing.png" ? 404 : 200;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            string url = prefix + "car.png";
            string twice = url + "?twice";
            // The cache file is named by the MD5 of the URL and lies outside the temp folder, so
            // finally deletes it.
            string cached = "/storage/emulated/0/.android/.imgcache/.img/" + AsyncImageDownload.calculateMD5Hash(url);
            try
            {
                AsyncImageDownload.Instance.downloadImage(url, 7, Loaded);
                WaitForLoads(1);
                Assert.Equal(7, loaded[0].key);
                Assert.Equal(Image(7), ((Texture2D)loaded[0].texture).EncodeToPNG());
                Assert.Equal(Image(7), File.ReadAllBytes(cached));
                // A second load of the same URL under a new key must return the same texture
                // without another request.
                AsyncImageDownload.Instance.downloadImage(url, 8, Loaded);
                WaitForLoads(2);
                Assert.Same(loaded[0].texture, loaded[1].texture);
                Assert.Equal(1, requests);

                AsyncImageDownload.Instance.downloadImage("", 9, Loaded);
                AsyncImageDownload.Instance.downloadImage(prefix + "missing.png", 9, Loaded);
                AsyncImageDownload.Instance.downloadImage(prefix + "small.png", 9, Loaded);
                WaitForLoads(5);
                // An empty URL, a 404 and a 50-byte reply with status 200 each end in a null
                // texture.
                Assert.All(loaded.Skip(2), load => Assert.Null(load.texture));

                // Two loads of one uncached URL, started back to back, must both get a texture.
                AsyncImageDownload.Instance.downloadImage(twice, 10, Loaded);
                AsyncImageDownload.Instance.downloadImage(twice, 11, Loaded);
                WaitForLoads(7);
                Assert.All(loaded.Skip(5), load => Assert.NotNull(load.texture));
            }
            finally
            {
                File.Delete(cached);
                File.Delete(Path.Combine(Path.GetDirectoryName(cached), AsyncImageDownload.calculateMD5Hash(twice)));
            }
        }
    }

    [Fact]
    public void LocalImagesEachKeepTheirOwnBytes()
    {
        string first = Path.Combine(dir, "first.png");
        string second = Path.Combine(dir, "second.png");
        File.WriteAllBytes(first, Image(1));
        File.WriteAllBytes(second, Image(2));
        // Two loads in a row must each keep their own bytes; a missing file and an empty path each
        // give null.
        AsyncImageDownload.Instance.loadLocalImage(first, 1, Loaded);
        WaitForLoads(1);
        AsyncImageDownload.Instance.loadLocalImage(second, 2, Loaded);
        WaitForLoads(2);
        Assert.Equal(Image(1), ((Texture2D)loaded[0].texture).EncodeToPNG());
        Assert.Equal(Image(2), ((Texture2D)loaded[1].texture).EncodeToPNG());
        AsyncImageDownload.Instance.loadLocalImage(Path.Combine(dir, "none.png"), 3, Loaded);
        AsyncImageDownload.Instance.loadLocalImage("", 4, Loaded);
        WaitForLoads(4);
        Assert.Null(loaded[2].texture);
        Assert.Null(loaded[3].texture);
    }

    [Fact]
    public void EscapeOnAndroidExitsThroughTheSdk()
    {
        // The instance is fetched, and must exist, before the frames run; Escape reaches the SDK's
        // exit only once the platform is Android.
        Assert.NotNull(AsyncImageDownload.Instance);
        Engine.keysDown.Add(KeyCode.Escape);
        Frames(1);
        Assert.Empty(RiseSdk.Instance.calls);
        Engine.platform = RuntimePlatform.Android;
        Engine.keysDown.Add(KeyCode.Escape);
        Frames(1);
        Assert.Equal(new[] { "OnExit" }, RiseSdk.Instance.calls);
    }

    [Fact]
    public void DelayInvokeRunsTheActionOnceItsDelayHasPassed()
    {
        int runs = 0;
        DelayInvoke.delayDo(() => runs++, 0.5f);
        // 14 frames are 0.467 s, short of 0.5; 16 frames are 0.533 s, by which the action has run
        // exactly once.
        Frames(14);
        Assert.Equal(0, runs);
        Frames(2);
        Assert.Equal(1, runs);
    }

    [Fact]
    public void Empty4RaycastPopulatesNoMesh()
    {
        Empty4Raycast raycast = Scenes.Make("Raycast", null).AddComponent<Empty4Raycast>();
        // A new Empty4Raycast's mesh holds no vertices.
        Assert.Equal(0, raycast.mesh.currentVertCount);
    }
}
