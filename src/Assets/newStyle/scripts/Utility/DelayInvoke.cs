/*
 * Runs an action after a delay on one persistent object created by the first delayDo call. Awake
 * runs inside AddComponent, so instance is set before the coroutine starts, and disabling the
 * component does not stop its coroutines.
 */
using UnityEngine;
using System.Collections;
using System;

public class DelayInvoke : MonoBehaviour
{
	
	static DelayInvoke instance;
	void Awake()
	{
		this.enabled = false;
		instance = this;
	}
	
	static bool hasInit = false;
	public static void delayDo(Action action, float delayTime)
	{
		if (!hasInit) 
		{
			hasInit = true;
			GameObject root = new GameObject ("DelayInvoke");
			root.AddComponent<DelayInvoke> ();
			DontDestroyOnLoad (root);
		}

		instance.StartCoroutine (start(action,delayTime));
	}
	
	public static IEnumerator start(Action action, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		if(action != null) action();
	}
}
