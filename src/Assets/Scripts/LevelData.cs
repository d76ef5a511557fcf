/*
 * Serializable per-level record with identity, price, menu UI references hidden from the
 * Inspector, and unlock and download flags. It also holds the scene fields (sceneBg, Subpkg,
 * SubVersion) that LevelMenuController fills from scene JSON.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[Serializable]
public class LevelData
{
    /// <summary>
    /// Serves as the key for DataController's saved version and load state. Combined with
    /// SubVersion and lowercased, it forms the selected scene name and the file name checked on
    /// storage.
    /// </summary>
    public string id;
    public GameObject containerGO;

    public bool streamed;
    public int price;

    [HideInInspector]
    public WWW downloader;
    [HideInInspector]
    public GameObject lockIcon;
    [HideInInspector]
    public GameObject lockInfo;
    [HideInInspector]
    public GameObject developmentInfo;
    [HideInInspector]
    public GameObject downloadIcon;
    [HideInInspector]
    public Image downloadProgress;
    [HideInInspector]
    public Text downloadLabel;
    [HideInInspector]
    public RawImage image;
    [HideInInspector]
    public Text priceText;

    public bool isUnlocked;
    public bool isReleased;
    public bool isDownloaded;

    public Text titlename;
    public Image BG;
    public Sprite[] Background;
    public string[] Name;
    public string sceneBg;
    public string Subpkg;
    public string SubVersion;
}
