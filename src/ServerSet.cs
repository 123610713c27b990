/*
 * Lets a developer pick which version-service URL the game uses. Init restores the last choice
 * from PlayerPrefs into AOCSettings.Singleton.urlWebVersion. OnGUI draws one button per server on
 * the first scene, and a click updates the URL, the static serverid and the saved preference at
 * once. Both do nothing on web players or when mBShowServerSet is off.
 */
using UnityEngine;
/// <summary>
/// set the server ,for game developer use
/// </summary>
public class ServerSet
{
    private Rect versionRect;//position on screen
	//use 8 server 

    private string[] serverName = {"S5:live", "S5:191", "S5:195","US:live","US:live bar","US:android","US:facebook","US:test"};

    /// <summary>
    /// Indexed in step with serverName, so an entry added to one array needs its partner at the
    /// same index.
    /// </summary>
    private string[] serverUrl = {"http://192.168.1.192/live/webservice/aocver.php" ,
                                  "http://192.168.1.191/aoc/aocver.php" ,
                                  "http://192.168.1.195/webservice/aocver.php",
								  "http://tos.gameportal.example/aocver.php",
		                          "http://tos.gameportal.example/aocver-bar.php",
		                          "http://tos.gameportal.example/aocver-android.php",
		                          "http://tos.gameportal.example/aocver-facebook.php",
		                          "http://tos.gameportal.example/aocver-realtest.php"
								 };
    //serverid
    public static int serverid = 5;//default 5
    //init rect skin
    private void InitSkin()
    {
        // Anchored 160 pixels in from the right edge, so the label follows the screen width.
        versionRect = new Rect(Screen.width - 160, 100, 140, 40);
    }
    public void Init()
    {
		if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
			return;//web players are switched off
		
        if(!AOCSettings.Singleton.mBShowServerSet)
            return;
		//read  defaultServer
        serverid = PlayerPrefs.GetInt("DefaultServerSet",serverid);
        // Applies the saved choice before any button is drawn, so the URL is set even if no button
        // is ever clicked.
        AOCSettings.Singleton.urlWebVersion = serverUrl[serverid];
        InitSkin();
    }

    public void OnGUI()
    {
		if(GameData.gamePlatform == RuntimePlatform.WindowsWebPlayer || GameData.gamePlatform == RuntimePlatform.OSXWebPlayer)
			return;//web players are switched off
		
        if(!AOCSettings.Singleton.mBShowServerSet)
            return;

        if(Application.loadedLevel == 0)
        {
            //just for loginscreen
            UIDrawer.Singleton.DrawText("server", (int)(versionRect.x + 68), (int)(versionRect.y + 20), "Select a server :");
			
            // Buttons stack 40 pixels apart starting at y 140: index 0 sits at 140 and index 7 at
            // 420.
            for(int i = 0; i < serverName.Length; ++i)
            {
                // Red marks the current server, and the reset to white after each button keeps the
                // tint on that one button.
                if(serverid == i)
                    GUI.color = Color.red;

                if(GUI.Button(new Rect(Screen.width - 160, i * 40 + 140, 140, 35), serverName[i]))
                {
                    AOCSettings.Singleton.urlWebVersion = serverUrl[i];
                    serverid = i;
                    PlayerPrefs.SetInt("DefaultServerSet",i);
                }
                GUI.color = Color.white;
                
            }
        }
    }
}
