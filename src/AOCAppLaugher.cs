/*
 * Unity component that creates the AOCApplication in Start and gives itself as the coroutine
 * starter. It then forwards each frame, GUI, level-load, quit and pause callback to that
 * application.
 */
using System;

using UnityEngine;


public class AOCAppLaugher : MonoBehaviour 
{
	private AOCApplication mApp;
	
	private void Awake() 
	{
        Debug.Log("Compile Version: " + Version.current);
	}

	private void Start() 
	{
		mApp 					= new AOCApplication();
		mApp.mCoroutineStarter 	= this;
        mApp.Init();
	}
	
	private void Update() 
	{
		mApp.Update();
	}
	
	private void OnGUI() 
	{
		mApp.OnGUI();
	}
	
	private void OnLevelWasLoaded (int level) 
	{
		mApp.OnChangeLevelFinish(level);
    }

    private void OnApplicationQuit() 
	{
        mApp.OnApplicationQuit();
	}
	
	public void OnApplicationPause(bool pause)
	{
		if(mApp != null)
		{
			mApp.OnApplicationPause(pause);
		}
	}
}
