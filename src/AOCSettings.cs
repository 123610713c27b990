/*
 * Scene component that holds build and server settings set in the inspector. It exposes them
 * through a static Singleton assigned in the constructor, so the most recently constructed
 * instance wins. GetDeviceName and GetPlatfromName combine the runtime platform from GameData with
 * the paid and store flags to produce short device and platform labels.
 */
using UnityEngine;


public class AOCSettings : MonoBehaviour
{
    public bool mBShowServerSet;
    public bool mBLoginWithFaceBook;
    public bool mBPaidVersion;
    public bool IsSamsungApp;
    public bool DisableCrownMall;
    public string bundleIdentifier = string.Empty;
    /// <summary>
    /// Defaults to true, which makes AOCApplication use compressed atlases and skip music changes.
    /// </summary>
    public bool IsSmallMemoryMode = true;
    public bool mIsQAVersion;
    public LoginWay mLoginWay;
    public Material mFogofWarMaterial;
    public UseFilePath useFilePath = UseFilePath.LocalPath;
    public bool mBNeedLoginWnd = true;
    public string urlWebVersion = "http://127.0.0.1/aocver.php";
    public string urlResource = string.Empty;
    public string urlWebService = string.Empty;
    public string sessionKey = string.Empty;
    public string urlCheckUpdate = string.Empty;
    public string urlSupportPage = string.Empty;
    
    public AOCSettings()
    {
        Singleton = this;
    }

    public static AOCSettings Singleton { get; private set; }

    void Start()
    {
       
    }

    /// <summary>
    /// Starts from the device model, then replaces it with fixed labels for web players and for
    /// desktop editor or Windows player builds. The paid flag then adds a prefix: a paid build on a
    /// phone yields "PaidVersion " followed by the model.
    /// </summary>
    public string GetDeviceName()
    {
        string deviceName = string.Empty;
        deviceName = SystemInfo.deviceModel;
        if(GameData.gamePlatform == RuntimePlatform.WindowsWebPlayer || GameData.gamePlatform == RuntimePlatform.OSXWebPlayer)
        {
            deviceName = "FaceBook";
        }
        else if(GameData.gamePlatform == RuntimePlatform.WindowsEditor || GameData.gamePlatform == RuntimePlatform.WindowsPlayer ||
            GameData.gamePlatform == RuntimePlatform.OSXEditor)
        {
            deviceName = "Development";
        }

        if(Singleton.mBPaidVersion)
        {
            deviceName = "PaidVersion " + deviceName;
        }

        return deviceName;
    }

   /// <summary>
   /// Android builds get one of two store labels depending on the store flag, and iPhone builds get
   /// one of two labels depending on the paid flag. Every other platform falls back to the same
   /// label as a standard Android build.
   /// </summary>
   public string GetPlatfromName()
   {
       string paltName = string.Empty;
       if(GameData.gamePlatform == RuntimePlatform.Android)
       {
           if(Singleton.IsSamsungApp)
           {
               paltName = "Samsung";
           }
           else
           {
               paltName = "GPlay";
           }
       }
       else if(GameData.gamePlatform == RuntimePlatform.IPhonePlayer)
       {
           if(Singleton.mBPaidVersion)
           {
               paltName = "Bar";
           }
           else
           {
               paltName = "IOS";
           }
           
       }
       else
       {
           paltName = "GPlay";
       }

       return paltName;
   }
}
