/*
 * Keeps a singleton over Unity's local NotificationServices. It schedules one local notification a
 * given number of seconds ahead and cancels them all when the app resumes.
 */
using UnityEngine;

public class S5NotificationManager
{
	/// <summary>
	/// A second construction throws, so create exactly one instance before reading Singleton.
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
	
	/// <summary>
	/// Back in the game: the reminders scheduled for the time away are cancelled.
	/// </summary>
	public void OnResumeApp()
	{
		NotificationServices.CancelAllLocalNotifications();
	}
	
	public void scheduleLocalNotification(int secondsFromNow,string text,string action,int badgeCount,string sound,string launchImage,string id)
	{
		LocalNotification notification = new LocalNotification();
		// Uses local time. For example, secondsFromNow 3600 fires one hour after the call.
		notification.fireDate = System.DateTime.Now.AddSeconds(secondsFromNow);
		notification.alertBody = text;
		notification.alertAction = action;
		notification.applicationIconBadgeNumber = badgeCount;
		notification.soundName = sound;
		notification.alertLaunchImage = launchImage;
		NotificationServices.ScheduleLocalNotification(notification);
	}
}
