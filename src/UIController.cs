using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A stack of UI screens. Start maps each screen by GameObject name and opens the initial screen.
/// Open hides the top screen and pushes the new one. CloseScreen pops the top screen and shows the
/// one below it again. Both raise their events with the screen's name.
/// </summary>
public class UIController : Singleton<UIController>
{
	#region Members
	[SerializeField]
	private List<GameObject> screens;
	private Dictionary<string, GameObject> screenMap;
	private Stack<GameObject> activeScreens;

	[SerializeField]
	private string initialScreen;
	#endregion
	#region Events

	public event Action<string> OnScreenOpened;
	
	public event Action<string> OnScreenClosed;
	
	#endregion
	#region Main
	private void Start()
	{
		screenMap = new Dictionary<string, GameObject>();
		// Two screens with the same name make Add throw.
		screens.ForEach(screen => screenMap.Add(screen.name, screen));
		activeScreens = new Stack<GameObject>();
		if (!string.IsNullOrEmpty(initialScreen))
		{
			Open(initialScreen);
		}
	}

	public void Open(string screenID)
	{
		if (!screenMap.ContainsKey(screenID))
		{
			Debug.LogError("The controller does not contain a definition for the set ID.");
			return;
		}
		// Only the top of the stack is ever visible.
		if (activeScreens.Count > 0)
		{
			activeScreens.Peek().SetActive(false);
		}
		screenMap[screenID].SetActive(true);
		// Opening a screen that is already on the stack pushes it again.
		activeScreens.Push(screenMap[screenID]);
		if (OnScreenOpened != null)
		{
			OnScreenOpened(screenID);
		}
	}

	public void CloseScreen()
	{
		if (activeScreens.Count == 0)
		{
			Debug.LogError("There's no screens currently active!!!");
			return;
		}
		GameObject screenClosed = activeScreens.Pop();
		screenClosed.SetActive(false);
		if (OnScreenClosed != null)
		{
			OnScreenClosed(screenClosed.name);
		}
		// The screen below is shown again and reported as opened.
		if (activeScreens.Count > 0)
		{
			GameObject currentScreen = activeScreens.Peek();
			currentScreen.SetActive(true);
			if (OnScreenOpened != null)
			{
				OnScreenOpened(currentScreen.name);
			}
		}
	}

	public bool IsOnActiveStack(string screenID)
	{
		if (!screenMap.ContainsKey(screenID))
		{
			Debug.LogError("The controller does not contain a definition for the set ID. Returning false.");
			return false;
		}
		// True for a screen anywhere on the stack, not only the top one.
		if (activeScreens.Contains(screenMap[screenID]))
		{
			return true;
		}
		return false;
	}
	
	#endregion
}
