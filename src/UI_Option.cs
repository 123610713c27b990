/*
 * Options window with sound and music sliders saved in PlayerPrefs as integers from 0 to 100, a
 * version label, and account, credits and close buttons. OnCreate wires the clicks and calls
 * InitOption, which binds the controls and loads the saved volumes. OnShow then decides which
 * buttons are visible. An account window is created with this one and destroyed in OnDestory.
 */
using UnityEngine;

public class UI_Option : UIGameWindow {
    protected UIPopupList list_language;
    protected UISlider fsaa;

    //声音开关
    protected Transform group_audio;
    protected Transform accountBtn;
    protected UISlider sound;
    protected UISlider music;
    protected UILabel lbl_version;
    protected UIImageButton btn_credit;

    private UI_AccountInGame mAccountInGameUI;
    private UI_Credits mCredits;
    private AudioSource musicAudio;
    public override void OnShow()
    {
        base.OnShow();
        // With a Facebook login the account button is hidden, and OnCreate never wires its click
        // either.
        if (AOCSettings.Singleton.mBLoginWithFaceBook)
        {
            accountBtn.gameObject.SetActiveRecursively(false);
        }
        // Credits show only from town-center level 11 upward; checking on every show lets this
        // follow level changes.
        if (GameData.GameLogic.GetTownCenterLevel() >= 11)
        {
            btn_credit.gameObject.SetActiveRecursively(true);
        }
        else
        {
            btn_credit.gameObject.SetActiveRecursively(false);
        }
    }
    public override void OnCreate() {
        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;

        btn_credit = mNGUIPanel.transform.FindChild<UIImageButton>("btn_credit");

        // Created once and reused by OnAccountBtn on each click.
        mAccountInGameUI = UIWindowManager.Singleton.CreateWindow<UI_AccountInGame>();
        UIImageButton btn_close = this.GetChildComponent<UIImageButton>("close");
        AddChildComponentMouseClick("close", OnClose);
        if (!AOCSettings.Singleton.mBLoginWithFaceBook)
        {
            AddChildComponentMouseClick("btn_account", OnAccountBtn);
        }
        AddChildComponentMouseClick("btn_credit", OnCredits);

        InitOption();
    }

    private void OnSupport(object sender, UIMouseClick.ClickArgs args)
    {
        Application.OpenURL(AOCSettings.Singleton.urlSupportPage);
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        if (AOCSettings.Singleton.mBLoginWithFaceBook)
        {
            accountBtn.gameObject.SetActiveRecursively(false);
        }
    }
    private void OnCredits(object obj, UIMouseClick.ClickArgs args)
    {
        // A new credits window is created on every click.
        mCredits = UIWindowManager.Singleton.CreateWindow<UI_Credits>();
        mCredits.ShowAsChildWindow();
    }
    public override void OnDestory()
    {
        base.OnDestory();
        UIWindowManager.Singleton.DestroyWindow(mAccountInGameUI);
    }
	
	public void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
		HideWindow();	
	}
    public void OnAccountBtn(object obj, UIMouseClick.ClickArgs args)
    {
        mAccountInGameUI.ShowAsChildWindow();
    }

    public void InitOption()
    {
        list_language = this.GetChildComponent<UIPopupList>("list_language");
        // Popup selections reach OnLanguageChange through a UISelectionChange component named as
        // the event receiver with OnSelectionChangeValue as the callback.
        UISelectionChange change = list_language.gameObject.AddComponent<UISelectionChange>();
        list_language.eventReceiver = change.gameObject;
        list_language.functionName = "OnSelectionChangeValue";
        change.OnChange += OnLanguageChange;
        

        group_audio = UIToolkits.FindChild(mUIObject.transform, "group_audio");

        sound = group_audio.FindChild("sound").GetComponent<UISlider>();
        music = group_audio.FindChild("music").GetComponent<UISlider>();
        accountBtn = UIToolkits.FindChild(mUIObject.transform, "btn_account");

        UISliderChange soundChange = sound.gameObject.AddComponent<UISliderChange>();
        sound.eventReceiver = soundChange.gameObject;
        // Stored values are divided by 100, so a saved 75 puts the slider at 0.75; an unset key
        // reads as 0.
        sound.sliderValue = PlayerPrefs.GetInt("Sound")/100f;
        soundChange.OnChange += OnSoundChange;

        UISliderChange musicChange = music.gameObject.AddComponent<UISliderChange>();
        music.eventReceiver = musicChange.gameObject;
        music.sliderValue = PlayerPrefs.GetInt("Music") / 100f;
        musicChange.OnChange += OnMusicChange;
        // Music volume is applied to the AudioSource on the object named GlobalObject.
        musicAudio = GameObject.Find("GlobalObject").GetComponent<AudioSource>();

        lbl_version = this.GetChildComponent<UILabel>("lbl_version");
        lbl_version.text = Version.Text;
    }

    private void OnLanguageChange(object sender, UISelectionChange.ClickArgs arg)
    {
    }

    private void OnSoundChange(object sender, UISliderChange.ChangeEventArgs arg)
    {
        // Saves the slider times 100, truncated, so 0.756 is stored as 75. No audio source changes
        // here.
        PlayerPrefs.SetInt("Sound",(int)( sound.sliderValue * 100));
    }

    private void OnMusicChange(object sender, UISliderChange.ChangeEventArgs arg)
    {
        // Music takes effect at once on the global audio source, then is saved the same way as
        // sound.
        musicAudio.volume = music.sliderValue;
        PlayerPrefs.SetInt("Music", (int)(music.sliderValue * 100));
    }
}
