using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class AsyncImageDownload : MonoBehaviour
{
	private const string IMG_SD_PATH = "/storage/emulated/0/.android/.imgcache/.img/";
	/// <summary>
	/// Decoded textures, keyed by the MD5 name for URL requests or by the full file path for
	/// loadLocalImage requests; the shown code only adds entries.
	/// </summary>
	private Dictionary<string, UnityEngine.Texture> levelpic = new Dictionary<string, UnityEngine.Texture>();
	private static AsyncImageDownload _instance;
	
	private static string defImgPath = "/";

	public float barMaxSpeedLimit = 400f;
	public float barMaxAccelerationLimit = 100f;
	public float barMaxHandlingLimit = 2500f;
	public float barMaxBrakingLimit = 250f;

	public static AsyncImageDownload Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("AsyncImageDownload");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<AsyncImageDownload>();
				// On first access the cache path switches from the root placeholder to the storage
				// folder, and the folder is created; later accesses skip this block.
				defImgPath = IMG_SD_PATH;
				if (!System.IO.Directory.Exists(defImgPath))
					System.IO.Directory.CreateDirectory(defImgPath);
			}
			return _instance;
		}
	}
	
	void Awake()
	{
	}
	
	public void downloadImage(string url, int key, Action<string, Texture, int> completeEvent, int width = 128, int height = 128)
	{
		// A null or empty URL reports failure at once with an empty path and starts no request.
		if (url == null || url.Length < 1)
		{
			if (completeEvent != null)
			{
				completeEvent(string.Empty, null, key);
			}			
			return;
		}
		
		string md5Key = calculateMD5Hash(url);
		// A file named by the hash means an earlier download was written, so a second request for
		// the same URL goes to LoadLocalImage with filePath null and saveName the hash, and there
		// it finds the texture in the dictionary.
		if (!System.IO.File.Exists(defImgPath + md5Key))
		{
			Debug.Log ("DownloadImage");
			StartCoroutine(DownloadImage(url, key, md5Key, completeEvent, width, height));
		}
		else
		{
			Debug.Log ("LoadLocalImage");
			StartCoroutine(LoadLocalImage(null, key, md5Key, completeEvent, width, height));
		}
	}
	
	/// <summary>
	/// Passes saveName as null, so LoadLocalImage treats filePath as the whole path and uses it as
	/// the dictionary key; an empty or missing path reports failure without a request.
	/// </summary>
	public void loadLocalImage(string filePath, int key, Action<string, Texture, int> completeEvent, int width = 128, int height = 128)
	{
		if (string.IsNullOrEmpty(filePath))
		{
			if (completeEvent != null)
				completeEvent(filePath, null, key);
		}
		else if (System.IO.File.Exists(filePath))
		{
			Debug.Log ("loadLocalImage");
			StartCoroutine(LoadLocalImage(filePath, key, null, completeEvent, width, height));
		}
		else
		{
			if (completeEvent != null)
				completeEvent(filePath, null, key);
		}
	}
	
	IEnumerator DownloadImage(string url, int key, string saveName, Action<string, Texture, int> completeEvent, int width = 128, int height = 128)
	{
		Debug.Log("downloading new image, SaveName: " + saveName + ", SavePath: " + defImgPath + ", url: " + url);
		WWW www = new WWW(url);
		yield return www;
		
		if (string.IsNullOrEmpty(www.error))
		{
			// Bodies of 100 bytes or fewer count as failure, so they are neither written to disk
			// nor decoded.
			if (www.bytes != null && www.bytes.Length > 100)
			{
				// LoadImage resizes the texture to the decoded image, so width and height only set
				// its starting size.
				Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
				
				byte[] pngData = www.bytes;
				// The bytes are written before decoding, so the next downloadImage call for this
				// URL takes the local branch.
				System.IO.File.WriteAllBytes(defImgPath + saveName, pngData);
				
				//直接用缓存成字节流图片，可以减少一次读取压力。
				texture.LoadImage(pngData);
				
				AddLevelTexture(saveName, texture);
				if (completeEvent != null)
				{
					completeEvent(defImgPath + saveName, texture, key);
				}
			}
			else
			{
				if (completeEvent != null)
				{
					completeEvent(defImgPath + saveName, null, key);
				}
			}
		}
		else
		{
			if (completeEvent != null)
			{
				completeEvent(defImgPath + saveName, null, key);
				Debug.Log(("DownloadImage, url: " + url + ", saveName: " + saveName + ", www.error: " + www.error));
			}
		}
	}
	
	IEnumerator LoadLocalImage(string filePath, int key, string saveName, Action<string, Texture, int> completeEvent, int width = 128, int height = 128)
	{
		if (string.IsNullOrEmpty(filePath))
		{
			filePath = defImgPath;
		}
		if (saveName == null)
		{
			saveName = filePath;
			filePath = string.Empty;
		}
		filePath = "file:///" + filePath + saveName;
		if(GetLevelTexture(saveName) == null)
		{
			WWW www = new WWW(filePath);
			yield return www;
			
			if (string.IsNullOrEmpty(www.error))
			{
				if (www.bytes != null && www.bytes.Length > 100)
				{
					Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
					
					texture.LoadImage(www.bytes);
					
					// Keeps the first stored texture if another load for the same name finished
					// during the yield.
					if(!levelpic.ContainsKey(saveName))
					{
						AddLevelTexture(saveName, texture);
					}
										
					if (completeEvent != null)
					{
						completeEvent(filePath, texture, key);
					}
				}
				else
				{
					if (completeEvent != null)
					{
						completeEvent(filePath, null, key);
					}
				}
			}
			else
			{
				if (completeEvent != null)
				{
					completeEvent(filePath, null, key);
					Debug.Log("LoadLocalImage, filePath: " + filePath + ", saveName: " + saveName + ", www.error: " + www.error);
				}
			}
		}
		else
		{
			if (completeEvent != null)
			{
				completeEvent(filePath, GetLevelTexture(saveName), key);
			}
		}
	}
	
	/// <summary>
	/// Returns 32 uppercase hex characters from the MD5 of the input's Encoding.Default bytes; if
	/// hashing throws, it logs the stack trace and returns whatever text was built so far.
	/// </summary>
	public static string calculateMD5Hash(string input)
	{
		StringBuilder stringBuilder = new StringBuilder();
		try
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] bytes = Encoding.Default.GetBytes(input);
			bytes = md5.ComputeHash(bytes);
			for (int i = 0; i < bytes.Length; ++i)
				stringBuilder.Append(bytes[i].ToString("X2"));

			return stringBuilder.ToString();
		}
		catch (Exception e)
		{
			Debug.Log("calculateMD5Hash error: " + e.StackTrace);
		}
		finally
		{
		}
		
		return stringBuilder.ToString();
	}

	private void AddLevelTexture(string saveName, Texture tex)
	{
		levelpic[saveName] = tex;
	}

	private Texture GetLevelTexture(string key)
	{
		if(levelpic.ContainsKey(key))
		{
			return levelpic[key];
		}
		return null;
	}

	public void DelayShowAD()
	{
		StartCoroutine("DelayShowADs");
	}
	
	public IEnumerator DelayShowADs()
	{
		yield return new WaitForSeconds(1.0f);
	}

	// Update is called once per frame
	void Update ()
	{
		// On Android the Escape key is the back button, and pressing it hands off to the SDK's
		// exit call.
		if(Application.platform == RuntimePlatform.Android) 
		{
			if(Input.GetKeyDown(KeyCode.Escape)) 
			{
				RiseSdk.Instance.OnExit();
			}
		}
	}
}
