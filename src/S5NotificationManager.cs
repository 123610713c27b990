using UnityEngine;

public class S5NotificationManager
{
	/// <summary>
	/// Only one instance may exist; a second construction throws and Singleton keeps the first.
	/// </summary>
	public S5NotificationManager ()
	{
		if (Singleton == null) {
			Singleton = this;
		} else {
			throw new System.Exception ();
		}
	}
	public static S5NotificationManager Singleton {
		get ;
		private set ;
	}
	
	public void OnQuitApp()
	{

	}
	
	public void OnPauseApp()
	{
	}
	
	public void OnResumeApp()
	{
	}
	
	public void scheduleLocalNotification(int secondsFromNow,string text,string action,int badgeCount,string sound,string launchImage,string id)
	{
	}
}
