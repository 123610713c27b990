/*
 * Acts as the game's central data holder and loader: a Unity component that, on Awake, finds the
 * scene object named GlobalObject, publishes itself and several helper components through static
 * properties, and attaches GameLogic, WebService, BrowseTest and Debugger to that object. It keeps
 * public tables for buildings, terrain, military, items and limits, and offers linear-search
 * lookups over them; the lookups that take no territory model read it from
 * GameLogic.CurrentTerritory. Config text comes through LoadTextFile, which reads from Resources
 * or from disk depending on the platform; LoadConfigFilesInAssets parses quests, map files and
 * terrain lists, then sets mIsThreadLoadingConfigFinish. LoadDataPackage builds asset bundle URLs
 * and starts the LoadResource coroutine, which fills mLoadingModel by index, updates LoadProgress
 * and sets mIsThreadLoadingDataFinish. The static Get*ByName helpers then take assets from those
 * bundles or fall back to Resources.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

using UnityEngine;
using Debug = UnityEngine.Debug;

// ------------------------------
// Class: GameData
// ------------------------------
public class GameData : MonoBehaviour
{
    public Stopwatch watch = new Stopwatch();
    /// <summary>
    /// Does nothing; setup happens in Awake, which Unity calls on the component.
    /// </summary>
    public GameData()
    {

    }
    #region QuestManager
    /// <summary>
    /// Becomes true at the end of LoadResource, or straight away in LoadDataPackage when assets are
    /// read from Resources (UseFilePath.LocalPath).
    /// </summary>
    public bool mIsThreadLoadingDataFinish = false;
    /// <summary>
    /// Becomes true only as the last step of the LoadConfigFilesInAssets coroutine, after every
    /// config file has been parsed.
    /// </summary>
    public bool mIsThreadLoadingConfigFinish = false;
    #endregion
    #region member(static)
    //------------------
    // Static Member
    //------------------
    public static GameObject GlobalObject
    {
        // Assigned in Awake from GameObject.Find; addComponent attaches every helper component to
        // this object, so it must be set before addComponent runs.
        get;
        private set;
    }
    public static GameData Instance
    {
        // Assigned to this component in Awake; static helpers such as GetIconByName,
        // GetMusicByName and Language read through it, so they need Awake to have run.
        get;
        private set;
    }
    public static GameLogic GameLogic
    {
        // Assigned by addComponent when it attaches the GameLogic component to GlobalObject.
        get;
        private set;
    }
    public static GlobalData GlobalData
    {
        // Taken from the GlobalData component already on GlobalObject when Awake runs.
        get;
        private set;
    }
    public static GlobalStyle GlobalStyle
    {
        // Replaced by a new instance each time addComponent runs.
        get;
        private set;
    }
    public static Loading Loading
    {
        // LoadResource calls StartLoad or EndLoad on this while bundles download, so it has to be
        // assigned before LoadDataPackage starts that coroutine.
        get;
        set;
    }
    public static Debugger Debugger
    {
        // Assigned by addComponent when it attaches the Debugger component.
        get;
        private set;
    }
    /// <summary>
    /// Holds WindowsWebPlayer until Awake overwrites it with Application.platform; every platform
    /// switch in this class reads this field, not Application.platform.
    /// </summary>
    public static RuntimePlatform gamePlatform = RuntimePlatform.WindowsWebPlayer;
    public static GameConfig Config
    {
        get;
        set;
    }

    #endregion

    /// <summary>
    /// Instance-side alias for the static GameLogic; the lookup overloads that take no territory
    /// model go through it to CurrentTerritory.
    /// </summary>
    private GameLogic mGameLogic
    {
        get
        {
            return GameData.GameLogic;
        }
    }
    #region member(loadmodel)

    /// <summary>
    /// One slot per bundle name, so the array has as many entries as mLoadName; slots stay null for
    /// bundles that were skipped or failed, which LoadResource&lt;T&gt; treats as a fall back to
    /// Resources.
    /// </summary>
    public WWW[] mLoadingModel = new WWW[GameData.mLoadName.Length];

    // 下载资源的顺序要和索引相同
    // 这是实际的名字，将会从服务器上下载文件
    public static readonly string[] mLoadName = new string[]{
        "BuildingBasic",
        "BuildingAdvance",
		"BuildingUpgrading",
        "GameObjs",
        "UI",
        "Effect",
        "TerrainBasic",
        "TerrainAdvance",
        "Music"
    };

    // 这些是资源在 mLoadingModel 和 ICOModelList 中的索引
    public static readonly int LoadModelIndex_BuildingBasic = 0;
    public static readonly int LoadModelIndex_BuildingAdvance = 1;
	public static readonly int LoadModelIndex_BuildingUpgrade = 2;
    public static readonly int LoadModelIndex_GameObjs = 3;
    public static readonly int LoadModelIndex_Icon = 4;
    public static readonly int LoadModelIndex_Effect = 5;
    public static readonly int LoadModelIndex_TerrainBasic = 6;
    public static readonly int LoadModelIndex_TerrainAdvance = 7;
    public static readonly int LoadModelIndex_Music = 8;
    public static readonly int LoadModelIndex_Config = 9;

    /// <summary>
    /// Name of the bundle LoadResource is currently fetching; it picks the waiting-page strings and
    /// is shown in the loading text.
    /// </summary>
    public string mLoadingDataName = string.Empty;

    #endregion

    #region member(plist)
    private static Dictionary<string, int> plistMap;

    #endregion

    #region member(inserttlist)
    //add list
    public List<string> TerrainType = new List<string>();

    /// <summary>
    /// Has no initializer, so GetCampaign needs it assigned before its first call.
    /// </summary>
    public List<Data_Distribute_TerritoryAndServer> mCampaignList;
    public List<Data_Distribute_TerritoryAndServer> mFriendCampaignList = new List<Data_Distribute_TerritoryAndServer>();
    /// <summary>
    /// Filled once by InsertGameData with keys 1 to 10.
    /// </summary>
    public Dictionary<int, int> mFortSceneGridNumber = new Dictionary<int, int>();
    /// <summary>
    /// Filled once by InsertGameData with keys 1 to 10 and values that grow unevenly.
    /// </summary>
    public Dictionary<int, int> mCastleSceneGridNumber = new Dictionary<int, int>();
    public bool mShowDebugWindow;
    public List<FbQuestCompleteInfo> mFbQcList = new List<FbQuestCompleteInfo>();
    public List<FbBuildingUpgradeInfo> mFbBuList = new List<FbBuildingUpgradeInfo>();

	/// <summary>
	/// Language IDs that ChangeLanguage has already loaded, so the files for each ID are read at
	/// most once per session.
	/// </summary>
	private List<int> downLanugage= new List<int>();
    #endregion

    #region member(newxml)

    /// <summary>
    /// After UpdateBuildingTypeInfo this list is sorted by ID and starts with a placeholder entry
    /// whose ID is BuildingType.None.
    /// </summary>
    public List<Data_BuildingType> mBuildingTypeInfoList = new List<Data_BuildingType>();
    public List<Data_BuildingLevelUp> mBuildingLevelUpList = new List<Data_BuildingLevelUp>();
    public List<Data_BuildingEffect> mBuildingEffectList = new List<Data_BuildingEffect>();
    public bool mFogCheat;
    public bool mPeaceCheat;
    /// <summary>
    /// This list, mTerrainType, mDTerrainType and the TerrainType name list are all appended by
    /// LoadTerrainTypeList from the same parsed file.
    /// </summary>
    public List<Data_TerrainTypeForBuilding> mTerrainTypeForBuilding = new List<Data_TerrainTypeForBuilding>();
    public List<Data_TerrainType> mTerrainType = new List<Data_TerrainType>();
    public List<DataTerrainType> mDTerrainType = new List<DataTerrainType>();
    public List<Data_MilitaryType> mMilitaryTypeList = new List<Data_MilitaryType>();
    public List<Data_MilitaryBonus> mMilitaryBonusList = new List<Data_MilitaryBonus>();
    public List<Data_ExchangePrice> mExchangePriceList = new List<Data_ExchangePrice>();
    public List<Data_ExchangeLimit> mExchangeLimitList = new List<Data_ExchangeLimit>();
    public List<Data_BuildingDependent> mBuildingDependentList = new List<Data_BuildingDependent>();
    public List<Data_BuildingNumberLimit> mBuildingNumberLimitList = new List<Data_BuildingNumberLimit>();
    public List<Data_SceneModel> mSceneModelList = new List<Data_SceneModel>();
    public List<Data_Building_Workers> mBuildingWorkers = new List<Data_Building_Workers>();

    #region facebook
    /// <summary>
    /// Keyed by friend ID; SetFbFriend keeps at most one entry per ID.
    /// </summary>
    public Dictionary<string, Data_FbFriend> mFbFriend = new Dictionary<string, Data_FbFriend>();
    #endregion

    public List<Data_WarInstituteConvoyLimit> mWarInstituteConvoyLimit = new List<Data_WarInstituteConvoyLimit>();
    #region knight
    /// <summary>
    /// Written through the ConveyResourcesLimit setter, which also rebuilds the resourceLimit and
    /// troopsLimit caches from it.
    /// </summary>
    private List<Data_ConveyResourcesLimit> mConveyResourcesLimit = new List<Data_ConveyResourcesLimit>();
    public List<Data_ConveyMessage> mOutRecordMessageList = new List<Data_ConveyMessage>();
    public List<Data_KnightLevelUp> mKnightLevelUp = new List<Data_KnightLevelUp>();

    public List<Data_TavernLimit> mTavernLimit = new List<Data_TavernLimit>();
    #endregion
    public List<Data_EmbassyLimit> mEmbassyLimit = new List<Data_EmbassyLimit>();

    public List<Data_KnightsHallLimit> mKnightsHallLimit = new List<Data_KnightsHallLimit>();
    public List<Table_MoraleBonus> mMoraleBonusList = new List<Table_MoraleBonus>();


    public List<Data_ItemKeys> mItemKeys = new List<Data_ItemKeys>();
    public List<Data_ItemEffect> mItemEffect = new List<Data_ItemEffect>();

    public List<Data_Territory> mTerritoryList = new List<Data_Territory>();

    #endregion

    public List<SceneObject> objcetList = new List<SceneObject>();

    #region member(style)

    /// <summary>
    /// Caches built by the ConveyResourcesLimit setter; together with troopsLimit it is read by
    /// GetConvoyResourceLimit and GetConvoyTroopsLimit.
    /// </summary>
    private Dictionary<Enum_ResourceType, Data_ConveyResourcesLimit> resourceLimit = new Dictionary<Enum_ResourceType, Data_ConveyResourcesLimit>();
    private Dictionary<Enum_MilitaryType, Data_ConveyResourcesLimit> troopsLimit = new Dictionary<Enum_MilitaryType, Data_ConveyResourcesLimit>();

    /// <summary>
    /// Holds the loaded language tables; the static Language property exposes its current table.
    /// </summary>
    public LanguageSpace.LanguageSetting LanguageSet = new LanguageSpace.LanguageSetting();

    #endregion

    #region member(urlMap)
    /// <summary>
    /// These paths are passed to LoadTextFile, so they are used either as Resources paths or, on
    /// desktop, relative to GetBasePath with ".xml" appended.
    /// </summary>
    private readonly string mapCSUrl = "Config/CASTLE_MapConfig";
    private readonly string mapPRUrl = "Config/PROVINCE_MapConfig";
    private readonly string mapWDUrl = "Config/WORLD_MapConfig";
    private readonly string mapFORTRESSUrl = "Config/FORTRESS_MapConfig";

    private readonly string gridCSUrl = "Config/CASTLE_MapInfo";
    private readonly string gridPRUrl = "Config/PROVINCE_MapInfo";
    private readonly string gridWDUrl = "Config/WORLD_MapInfo";
    private readonly string gridFORTRESSUrl = "Config/FORTRESS_MapInfo";

    private readonly string terrainTypeUrl = "Config/TerrainTypeCanBuildList";
    private readonly string questIdMapPath = "Config/QuestIdMap";
    private readonly string questsPath = "Config/Quests";
    private readonly string languageUrl = "Config/language";

    public readonly string blockObjectsUrl = "Config/WORLD_BlockObjectList";


    public readonly string fbQuestCompleteUrl = "Config/FbQuestComplete";
    public readonly string fbBuildUpgradeUrl="Config/FbBuildingUpgrade";
    //TerrainType_Name_ID_Color_CanBuildBuildings
    #endregion


    #region Function

    //------------------
    // Initialize
    // clear Game data
    //------------------
    void Awake()
    {
        // GameObject.Find only returns an active object with this exact name; without one the next
        // line throws, so the scene must contain it.
        GlobalObject = GameObject.Find("GlobalObject");
        GlobalData = GlobalObject.GetComponent<GlobalData>();
        GameData.Instance = this;
        // From here on, LoadTextFile, LoadQuestFileInPath and LoadDataPackage branch on the real
        // platform.
        gamePlatform = Application.platform;

        // addComponent is static and reads GlobalObject, so it has to run after the lookup above.
        addComponent();
        // InsertGameData uses Dictionary.Add, so it must run only once per instance or it throws
        // on duplicate keys; Awake is its only caller.
        InsertGameData();
    }

    //------------------
    // 所有关于用户的数据
    // 需要先注册
    //------------------
    void InsertGameData()
    {
        #region building dictionary
        // Fort values rise by 2 from 6: key k maps to 2k + 4, so key 3 gives 10 and key 10 gives
        // 24.
        mFortSceneGridNumber.Add(1, 6);
        mFortSceneGridNumber.Add(2, 8);
        mFortSceneGridNumber.Add(3, 10);
        mFortSceneGridNumber.Add(4, 12);
        mFortSceneGridNumber.Add(5, 14);
        mFortSceneGridNumber.Add(6, 16);
        mFortSceneGridNumber.Add(7, 18);
        mFortSceneGridNumber.Add(8, 20);
        mFortSceneGridNumber.Add(9, 22);
        mFortSceneGridNumber.Add(10, 24);
        // Castle values rise by steps of 6, 6, 8, 8, 8, 10, 10, 10 and 12, from 11 at key 1 to 89
        // at key 10.
        mCastleSceneGridNumber.Add(1, 11);
        mCastleSceneGridNumber.Add(2, 17);
        mCastleSceneGridNumber.Add(3, 23);
        mCastleSceneGridNumber.Add(4, 31);
        mCastleSceneGridNumber.Add(5, 39);
        mCastleSceneGridNumber.Add(6, 47);
        mCastleSceneGridNumber.Add(7, 57);
        mCastleSceneGridNumber.Add(8, 67);
        mCastleSceneGridNumber.Add(9, 77);
        mCastleSceneGridNumber.Add(10, 89);

        #endregion
    }

    //-------------------------------------------
    // Add components to "GlobalObject" gameobject
    //
    //-------------------------------------------
    static void addComponent()
    {
        // Each component is added only if GlobalObject lacks it, so a second call does not stack
        // duplicates.
        GlobalStyle = new GlobalStyle();
        if (null == GlobalObject.GetComponent<GameLogic>())
            GameLogic = GlobalObject.AddComponent<GameLogic>();

        if (null == GlobalObject.GetComponent<WebService>())
            GlobalObject.AddComponent<WebService>();

        if (null == GlobalObject.GetComponent<BrowseTest>())
            GlobalObject.AddComponent<BrowseTest>();

        if (null == GlobalObject.GetComponent<Debugger>())
            Debugger = GlobalObject.AddComponent<Debugger>();
    }

    //------------------
    // Get scene name
    //------------------
    public static string GetSceneName(int nScene)
    {
        // Maps 1 to World, 2 to Castle and 3 to Province; 0, negative values and values of 4 or
        // more all give "Fortress", because index 0 ("None") is excluded by the range check.
        string strSceneName = "Fortress";

        // 场景名称
        string[] LoadSceneName = new string[]
        {
            "None",
            "World",
            "Castle",
            "Province"
        };

        // For example, nScene 2 passes the check and returns "Castle", while 0 or 4 keeps the
        // default.
        if (nScene > 0 && nScene < LoadSceneName.Length)
        {
            strSceneName = LoadSceneName[nScene];
        }

        return strSceneName;
    }

    #region loadInitData

    /// <summary>
    /// Parses the terrain XML and appends to four lists without clearing them, so loading the same
    /// text twice duplicates every entry; a parse exception is only logged.
    /// </summary>
    void LoadTerrainTypeList(string text)
    {

        // 地貌
        TerrainTypeCanBuildList terrainTypeCanBuildList = new TerrainTypeCanBuildList();
        try
        {
            terrainTypeCanBuildList = BaseXML<TerrainTypeCanBuildList>.LoadFromText(text);
            Debug.Log("Loaded : " + terrainTypeUrl + " !");
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }

        List<TerrainTypeCanBuild> canBuildList = new List<TerrainTypeCanBuild>();
        canBuildList = terrainTypeCanBuildList.terrainTypeCanBuildList;
        // Each parsed terrain entry adds one DataTerrainType, one name, one Data_TerrainType, and
        // one Data_TerrainTypeForBuilding for each building ID in its can-build list.
        for (int i = 0; i < canBuildList.Count; i++)
        {
            DataTerrainType dterrainType = new DataTerrainType();
            dterrainType.ID = canBuildList[i].terrainTypeID;
            dterrainType.Name = canBuildList[i].terrainTypeName;
            dterrainType.color = canBuildList[i].terrainTypeColor;
            mDTerrainType.Add(dterrainType);

            Data_TerrainType terrainType = new Data_TerrainType();
            TerrainType.Add(dterrainType.Name);
            terrainType.ID = dterrainType.ID;
            terrainType.Name = dterrainType.Name;
            mTerrainType.Add(terrainType);
            for (int j = 0; j < canBuildList[i].canBuildList.Count; j++)
            {
                Data_TerrainTypeForBuilding terrainTypeForBuildings = new Data_TerrainTypeForBuilding();
                terrainTypeForBuildings.TerrainType = canBuildList[i].terrainTypeID;
                // The can-build list holds plain ints that are cast straight to BuildingType.
                terrainTypeForBuildings.BuildingType = (BuildingType)canBuildList[i].canBuildList[j];
                mTerrainTypeForBuilding.Add(terrainTypeForBuildings);
            }
        }

    }
    /// <summary>
    /// Null until LoadBlockObjects first parses successfully.
    /// </summary>
    public List<BlockObjectInfo> BlockList
    {
        get;
        private set;
    }
    public void LoadBlockObjects(string text)
    {
        try
        {
            // If parsing throws, the assignment is skipped and the previous BlockList remains.
            BlockList = BaseXML<BlockObjectList>.LoadFromText(text).list;
            Debug.Log("Loaded : " + blockObjectsUrl + " !");
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    #endregion
    #region language
    /// <summary>
    /// 如何调整语言表？
    /// 首先：确保需要调整的语言xml表格是经过“本地化”的，且名称设置好==》配置在XML文件中，仿照“地域Territory”的调整方式
    /// 其次：需要按照格式生成相应的xml表格，并在服务器上放置
    /// 调整完成之后，修改LanguageSpce脚本中的“语言版本”，以强制客户端下载
    /// </summary>
    /// <param name="languageID"></param>
    public bool ChangeLanguage(int languageID)
    {
        // Returns false when LanguageSet reports no files for this ID or the ID was already
        // loaded; otherwise it reads each listed file through LoadTextFile, merges it under the ID
        // and returns true.
        List<string> changeList = LanguageSet.changeLanguage(languageID);
        if (changeList.Count == 0)
        {
            return false;
        }
        // FindIndex returns -1 when the ID is absent, so any other result means it was handled
        // before.
        if (downLanugage.FindIndex(k => k == languageID) != -1)
        {
            return false;
        }
        // The ID is recorded before its files are read.
        downLanugage.Add(languageID);
        foreach (string languageName in changeList)
        {
            UnityEngine.Debug.Log("Language FileName = " + languageName);
            LanguageSet.LoadLanguageXMLFromTxt(languageID, LoadTextFile(languageName));
            UnityEngine.Debug.Log("Language FileName = " + languageName + " Load Finished");
        }
        return true;
    }
    #endregion
    #region loadQuestData
    /// <summary>
    /// Gives the root that desktop file reads are relative to, always ending in a slash.
    /// </summary>
    public string GetBasePath()
    {
        // In the editor it strips two trailing segments: a dataPath of "/a/proj/Assets" becomes
        // "/a/proj" and then "/a", and "/a/" is returned.
        if (gamePlatform == RuntimePlatform.WindowsEditor || gamePlatform == RuntimePlatform.OSXEditor)
        {
            string path = Application.dataPath;
            int index = path.LastIndexOf('/');
            path = path.Substring(0, index);
            index = path.LastIndexOf('/');
            path = path.Substring(0, index);
            return path + "/";
        }
        else
        {
            return Application.dataPath + "/";
        }
    }

    /// <summary>
    /// Returns the whole text of a config file; the path has no extension because the Resources
    /// branch needs none and the disk branch appends ".xml".
    /// </summary>
    public string LoadTextFile(string filePath)
    {
        switch (gamePlatform)
        {
            // These platforms read a TextAsset compiled into Resources.
            case RuntimePlatform.Android:
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.WindowsWebPlayer:
                {
                    TextAsset text = (TextAsset)Resources.Load(filePath);
                    return text.text;
                }
            // Desktop and editor read loose files from disk, so in the editor "Config/language"
            // under a base of "/a/" is read from "/a/Config/language.xml".
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                {
                    // 服务器没有下载xml文件，读取本地文件加载数据
                    StreamReader reader = File.OpenText(GetBasePath() + filePath + ".xml");
                    string content = reader.ReadToEnd();
                    reader.Close();
                    return content;
                }
            // Any other platform gets an empty string, which the XML parsers then receive as their
            // input.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// On Resources platforms the path names one file holding a whole QuestInfo; on desktop it
    /// names a folder where each file is one Quest.
    /// </summary>
    public void LoadQuestFileInPath(string path)
    {
        switch (gamePlatform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.WindowsWebPlayer:
                LoadAllFileFromIOS(path);
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                LoadAllFileFromQuestForWindows(path);
                break;
            default:
                break;
        }
    }

    private void LoadAllFileFromQuestForWindows(string path)
    {
        // Every file in the folder is parsed as a Quest, whatever its extension.
        string[] filesPath = Directory.GetFiles(GetBasePath() + path);
        QuestInfo info = new QuestInfo();
        foreach (string fPath in filesPath)
        {
            info.QuestList.Add(BaseXML<Quest>.LoadPath(fPath));
        }
        // An empty folder returns here, leaving QuestManager's existing quests untouched.
        if (info.QuestList.Count < 1)
        {
            return;
        }
        InitQuestManager(info);
    }

    /// <summary>
    /// Replaces QuestManager.mQuestsInfo with the given quests keyed by nameKey; Dictionary.Add
    /// throws if two quests share a nameKey.
    /// </summary>
    private void InitQuestManager(QuestInfo questinfo)
    {
        QuestManager.Singleton.mQuestsInfo.Clear();
        for (int i = 0; i < questinfo.QuestList.Count; i++)
        {
            Quest quest = questinfo.QuestList[i];
            // Only quests with exactly one task are checked for local auto-click tasks and
            // registered in questThreadMap.
            if (quest.taskList.Count == 1)
            {
                foreach (Task task in quest.taskList)
                {
                    if (task is Task_Click_Target_Auto)
                    {
                        quest.isLocalQuest = true;
                    }
                }
                Dictionary<int, string> mtmap;
                // questThreadMap is not cleared here, so entries from earlier loads remain and new
                // threads are added beside them.
                if (!QuestManager.Singleton.questThreadMap.TryGetValue(quest.threadNameKey, out mtmap))
                {
                    mtmap = new Dictionary<int, string>();
                    QuestManager.Singleton.questThreadMap.Add(quest.threadNameKey, mtmap);
                }
                // When two quests share a thread key and thread ID, the first one's nameKey is
                // kept.
                if (!mtmap.ContainsKey(quest.threadID))
                {
                    mtmap.Add(quest.threadID, quest.nameKey);
                }
            }
            // Every quest is stored, including those with zero or several tasks.
            QuestManager.Singleton.mQuestsInfo.Add(questinfo.QuestList[i].nameKey, questinfo.QuestList[i]);
        }
    }

    /// <summary>
    /// Used on Resources platforms, where the whole quest set lives in one XML text.
    /// </summary>
    private void LoadAllFileFromIOS(string path)
    {
        string text = LoadTextFile(path);
        QuestInfo questinfo = BaseXML<QuestInfo>.LoadFromText(text);
        // A null parse result leaves the current quests in place.
        if (questinfo == null)
        {
            return;
        }
        InitQuestManager(questinfo);
    }
    /// <summary>
    /// Loads the language configuration and then the saved language, using ID 0 when PlayerPrefs
    /// has no "language" key.
    /// </summary>
    public void LoadLanguage()
    {
        LanguageSet.LoadFromXml(LoadTextFile(languageUrl));
        //设置语言设定为默认语言
        ChangeLanguage(PlayerPrefs.GetInt("language", 0));
    }
    /// <summary>
    /// 从Assets的xml中加载任务数据
    /// </summary>
    /// <param name="updateToServer">是否把这些任务更新的服务器上</param>
    public void LoadQuestsInAssets(bool updateToServer)
    {
        // Always reloads quests into QuestManager; uploading is optional.
        LoadQuestFileInPath(questsPath);
        if (updateToServer)
        {
            bool biscontent = true;
            foreach (string key in QuestManager.Singleton.mQuestsInfo.Keys)
            {
                string info = key;
                Quest quest = QuestManager.Singleton.mQuestsInfo[key];
                //如果有更新任务，另外发送单独的消息
                int index = 0;
                // The first upload is sent with index -1 and every later one with 0, so three
                // quests send -1, 0, 0.
                if (biscontent)
                {
                    index = -1;
                    biscontent = false;
                }
                else
                {
                    index = 0;
                }
                // Requires GameLogic.CurrentTerritory and its Session to exist; each quest is
                // serialized and sent as a separate request.
                GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.PRC_C2GS_UploadXML>(new TerritoryMessage.PRC_C2GS_UploadXML()
                {
                    index = index,
                    fileName = questsPath + info + ".xml",
                    content = BaseXML<Quest>.SaveToString(quest)
                });
            }
        }
    }
    /// <summary>
    /// Replaces mFbQcList with the list parsed from the text; a parse exception is only logged.
    /// </summary>
    public void LoadFbQuestCompleteList(string text)
    {
        FbQuestComplete fbQuestCompleteList = new FbQuestComplete();
        try
        {
            fbQuestCompleteList = BaseXML<FbQuestComplete>.LoadFromText(text);
            Debug.Log("Loaded :" + fbQuestCompleteUrl + " !");
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        List<FbQuestCompleteInfo> questCompleteList = new List<FbQuestCompleteInfo>();
        questCompleteList = fbQuestCompleteList.questCompleteInfo;
        this.mFbQcList = questCompleteList;
        
    }
    /// <summary>
    /// Replaces mFbBuList with the list parsed from the text; a parse exception is only logged.
    /// </summary>
    public void LoadFbBuildUpgradeList(string text)
    {
        FbBuildingUpgrade fbBuildUpgradeList = new FbBuildingUpgrade();
        try
        {
            fbBuildUpgradeList = BaseXML<FbBuildingUpgrade>.LoadFromText(text);
            Debug.Log("Loaded :" + fbBuildUpgradeUrl + " !");
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        List<FbBuildingUpgradeInfo> fbbuList = new List<FbBuildingUpgradeInfo>();
        fbbuList = fbBuildUpgradeList.buildUpgradeInfo;
        this.mFbBuList = fbbuList;


    }
    /// <summary>
    /// Set by LoadPVPConfigFilesInAssets so that the world and fortress map files are parsed once
    /// per instance.
    /// </summary>
    public bool mIsPVPConfigLoaded;
    public void LoadPVPConfigFilesInAssets()
    {
        // Later calls return here without reading any file.
        if (mIsPVPConfigLoaded)
        {
            return;
        }

        // World config and grid info are loaded first, then the same two files for the fortress
        // scene (GAMESTATE.FROTRESS).
        SceneConfig config = Global_Func.GetSceneConfig((int)GAMESTATE.WORLD);
        //WORLD_MapConfig
        config.LoadMapConfig(LoadTextFile(mapWDUrl));

        //WORLD_MapInfo
        config.LoadMapInfo(LoadTextFile(gridWDUrl));

        config = Global_Func.GetSceneConfig((int)GAMESTATE.FROTRESS);
        config.LoadMapConfig(LoadTextFile(mapFORTRESSUrl));
        config.LoadMapInfo(LoadTextFile(gridFORTRESSUrl));
        mIsPVPConfigLoaded = true;
    }

    /// <summary>
    /// 加载配置文件
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadConfigFilesInAssets()
    {
        //加载任务列表
        LoadQuestsInAssets(false);
        // Runs as a coroutine and has to be started with StartCoroutine; the short waits spread
        // the parsing over several frames, and the order is quests, castle, province, terrain,
        // block objects, quest IDs, then the optional Fb lists.
        yield return new WaitForSeconds(0.02f);
        // The values returned by LoadMapConfig and LoadMapInfo are yielded to Unity's coroutine
        // scheduler.
        SceneConfig config = Global_Func.GetSceneConfig((int)GAMESTATE.CASTLE);

        //CASTLE_MapConfig
        yield return config.LoadMapConfig(LoadTextFile(mapCSUrl));

        //CASTLE_MapInfo
        yield return config.LoadMapInfo(LoadTextFile(gridCSUrl));

        config = Global_Func.GetSceneConfig((int)GAMESTATE.PROVINCE);
        //PROVINCE_MapConfig
        yield return config.LoadMapConfig(LoadTextFile(mapPRUrl));

        //PROVINCE_MapInfo
        yield return config.LoadMapInfo(LoadTextFile(gridPRUrl));

        LoadTerrainTypeList(LoadTextFile(terrainTypeUrl));
        yield return new WaitForSeconds(0.02f);
        LoadBlockObjects(LoadTextFile(blockObjectsUrl));
        yield return new WaitForSeconds(0.02f);

        // Runs after the quests above are loaded, and uploads nothing.
        LoadQuestIdMap(false);

        #region FB
        // The two Fb lists are read only when mBLoginWithFaceBook is set; otherwise mFbQcList and
        // mFbBuList keep their current contents.
        if (AOCSettings.Singleton.mBLoginWithFaceBook)
        {
            LoadFbQuestCompleteList(LoadTextFile(fbQuestCompleteUrl));
            yield return new WaitForSeconds(0.02f);
            LoadFbBuildUpgradeList(LoadTextFile(fbBuildUpgradeUrl));
            yield return new WaitForSeconds(0.02f);
        }
        #endregion

        // Written through Instance, which is this component once Awake has run.
        Instance.mIsThreadLoadingConfigFinish = true;
    }
    /// <summary>
    /// Builds a name-to-ID map from the QuestIdMap file and hands it to QuestManager; when asked,
    /// it also uploads the raw file text first.
    /// </summary>
    public void LoadQuestIdMap(bool updateToServer)
    {
        string text = LoadTextFile(questIdMapPath);
        QuestIdMap mapinfo = BaseXML<QuestIdMap>.LoadFromText(text);
        Dictionary<string, int> map = new Dictionary<string, int>();
        foreach (QuestIdValue value in mapinfo.IdMaps)
        {
            // Dictionary.Add throws if the file repeats a NameKey.
            map.Add(value.NameKey, value.Id);
        }
        // The upload needs GameLogic.CurrentTerritory and its Session.
        if (updateToServer)
        {
            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.PRC_C2GS_UploadXML>(new TerritoryMessage.PRC_C2GS_UploadXML()
            {
                fileName = questIdMapPath + ".xml",
                content = text
            });
        }
        QuestManager.Singleton.LoadQuestIdMaps(map);
    }
    #endregion


    #region resourceFunc

    /// <summary>
    /// Downloads each bundle in turn, waiting on one before starting the next, so at most one WWW
    /// is in flight; slots with an empty URL are skipped and stay null.
    /// </summary>
    IEnumerator LoadResource(string[] urlModel)
    {
        bool isFirst = true;
        // A default DateTime lies far in the past, so the "Ready." text stays blank until the
        // timer is set.
        DateTime timer = new DateTime();
        for (int i = 0; i < urlModel.Length; i++)
        {
            if (urlModel[i] == string.Empty)
            {
                continue;
            }
            // URLs and names share indices, so slot i always gets name mLoadName[i].
            mLoadingDataName = mLoadName[i];
            // 读取版本号
            string fileVersion = string.Empty;
            // Versions are looked up under "<name>.unity3d", for example "UI.unity3d"; on a miss
            // TryGetValue sets fileVersion to null.
            if (Language.strTable.TryGetValue(mLoadName[i] + ".unity3d", out fileVersion))
            {
                Debug.Log("Resource Versioned " + urlModel[i] + " version = " + fileVersion);
            }
            else
            {
                Debug.Log("Resource without version " + urlModel[i]);
            }

            // With mBLoginWithFaceBook the version is added as a "?v=" query to a plain WWW
            // request; otherwise Unity's bundle cache is keyed by URL and integer version.
            if (AOCSettings.Singleton.mBLoginWithFaceBook)
            {
                mLoadingModel[i] = new WWW(urlModel[i] + "?v=" + fileVersion);
            }
            else
            {
                // Convert.ToInt32 turns a null string into 0, so a missing version gives cache
                // version 0.
                int version = Convert.ToInt32(fileVersion);
                mLoadingModel[i] = WWW.LoadFromCacheOrDownload(urlModel[i], version);
            }
            string waitingPageLoadName = string.Empty;
            string waitingPageLoadFinish = string.Empty;
            // Reset for each bundle so the "Ready." timer can restart for it.
            isFirst = true;
            switch (mLoadingDataName)
            {
                case "BuildingBasic":
                    waitingPageLoadName = "Laying the foundations...";
                    waitingPageLoadFinish = "Buildings Basic";
                    break;
                case "BuildingAdvance":
                    waitingPageLoadName = "Placing the cornerstone...";
                    waitingPageLoadFinish = "Building Advance";
                    break;
                case "BuildingUpgrading":
                    waitingPageLoadName = "Building the Kingdom...";
                    waitingPageLoadFinish = "Building Upgrading";
                    break;
                case "GameObjs":
                    waitingPageLoadName = "Manning the Walls...";
                    waitingPageLoadFinish = "Kingdom";
                    break;
                case "UI":
                    waitingPageLoadName = "Scribing Scrolls...";
                    waitingPageLoadFinish = "Interface";
                    break;
                case "Effect":
                    waitingPageLoadName = "Sharpening Swords...";
                    waitingPageLoadFinish = "Effects";
                    break;
                case "TerrainBasic":
                    waitingPageLoadName = "Surveying the Province...";
                    waitingPageLoadFinish = "Province Basic";
                    break;
                case "TerrainAdvance":
                    waitingPageLoadName = "Securing the borders...";
                    waitingPageLoadFinish = "Province Advance";
                    break;
                case "Music":
                    waitingPageLoadName = "readying the minstrels...";
                    waitingPageLoadFinish = "Music";
                    break;
                default:
                    waitingPageLoadName = "Readying ...";
                    waitingPageLoadFinish = "Resources";
                    break;
            }
            // Polls once per frame until this request finishes, successfully or not.
            while (!mLoadingModel[i].isDone)
            {
                LoadProgress = GetLoadProgress(urlModel);
                string loadTip = string.Empty;
                // Local modes say "Loading" and remote ones say "Downloading"; the other wording
                // is the same.
                if (AOCSettings.Singleton.useFilePath == UseFilePath.LocalPath ||
                    AOCSettings.Singleton.useFilePath == UseFilePath.LocalBundlePath)
                {
                    // The percentage is truncated: a progress of 0.437 is shown as 43%.
                    loadTip = string.Format("Loading Assets...<{0} Assets> Please wait...\n\nLoaded {2}%", mLoadingDataName, mLoadingDataName, ((int)(mLoadingModel[i].progress * 100)));
                }
                else
                {
                    loadTip = string.Format("Downloading Assets...<{0} Assets> Please wait...\n\nDownloaded {2}%", mLoadingDataName, mLoadingDataName, ((int)(mLoadingModel[i].progress * 100)));
                }
                // Without mBLoginWithFaceBook the generic Loading overlay shows the text; with it
                // the overlay is closed and a UI_WaitingPage is found or created and updated each
                // frame.
                if (!AOCSettings.Singleton.mBLoginWithFaceBook)
                {
                    Loading.StartLoad(loadTip);
                }
                else
                {
                    Loading.EndLoad();
                    UI_WaitingPage waitingPage = UIWindowManager.Singleton.GetUIWindow<UI_WaitingPage>();
                    if (waitingPage == null)
                    {
                        waitingPage = UIWindowManager.Singleton.CreateWindow<UI_WaitingPage>();
                    }

                    // The timer starts the first frame this bundle reports full progress, and
                    // later frames do not move it.
                    if (mLoadingModel[i].progress >= 1 && isFirst == true)
                    {
                        timer = DateTime.UtcNow;
                        isFirst = false;
                    }
                    waitingPage.LoadingName = string.Format("{0}{1}%",
                        waitingPageLoadName, ((int)(mLoadingModel[i].progress * 100)));
                    // The "<name> Ready." line shows for 2 seconds after the timer starts.
                    if ((DateTime.UtcNow - timer).TotalSeconds < 2)
                    {
                        waitingPage.LoadingFnished = string.Format("{0} Ready.", waitingPageLoadFinish);
                    }
                    else
                    {
                        waitingPage.LoadingFnished = string.Empty;
                    }
                }

                // Yielding a value waits one frame before the loop checks isDone again.
                yield return 0;
            }

            // A failed download is logged and its slot cleared so lookups fall back to Resources;
            // the loop moves on and the finish flag is still set afterwards.
            if (mLoadingModel[i].error != null)
            {
                Debug.Log(mLoadingModel[i].error);
                mLoadingModel[i] = null;
            }
            else
            {
                Debug.Log("Resource end:" + urlModel[i]);
            }
        }
        // LoadProgress is forced to 1 here because GetLoadProgress counts a cleared slot's weight
        // with no progress.
        mIsThreadLoadingDataFinish = true;
        LoadProgress = 1;
    }

    /// <summary>
    /// Returns a weighted fraction of all counted bundles: each counted slot adds its weight to the
    /// total, and, if its WWW exists, weight times progress to the done part.
    /// </summary>
    private float GetLoadProgress(string[] urlModel)
    {
        float finalSize = 0f;
        float sizeUpTodate = 0f;
        Pair<string, int>[] assetFilesLength = new Pair<string, int>[] 
        {
            new Pair<string, int>("BuildingBasic", 4395),
            new Pair<string, int>("BuildingAdvance", 8051),
            new Pair<string, int>("BuildingUpgrading", 107),
            new Pair<string, int>("GameObjs", 1364),
            new Pair<string, int>("UI", 7327),
            new Pair<string, int>("Effect", 400),
            new Pair<string, int>("TerrainBasic", 8707),
            new Pair<string, int>("TerrainAdvance", 2511),
            new Pair<string, int>("Music", 3280)
        };
        for (int i = 0; i < mLoadingModel.Length; i++)
        {
            // Applies the same Android rule as LoadDataPackage, so only bundles that actually get
            // a URL count toward the total.
            if (gamePlatform == RuntimePlatform.Android && !AOCSettings.Singleton.IsSamsungApp && 
                i != LoadModelIndex_BuildingBasic && 
                i != LoadModelIndex_BuildingAdvance && 
                i != LoadModelIndex_Music)
            {
                continue;
            }

            int fileSize = 0;
            foreach (Pair<string, int> c in assetFilesLength)
            {
                // The first entry whose name appears in the URL gives the weight; a URL that
                // matches no entry adds nothing.
                if (urlModel[i].IndexOf(c.Name) > -1)
                {
                    fileSize = c.Size;
                    finalSize += fileSize;
                    break;
                }
            }
            // Slots not yet started or already cleared add their weight to the total but nothing
            // to the done part.
            if (mLoadingModel[i] != null)
            {
                sizeUpTodate += fileSize * mLoadingModel[i].progress;
            }
        }
        // For example, on Android without IsSamsungApp the total is 4395 + 8051 + 3280 = 15726;
        // with BuildingBasic done and BuildingAdvance at 0.5, the result is (4395 + 4025.5) /
        // 15726 ≈ 0.535.
        float pft = sizeUpTodate / finalSize;
        return pft;
    }

    public float LoadProgress
    {
        get;
        set;
    }

    /// <summary>
    /// Decides where bundles come from, builds one URL per name in mLoadName, resets LoadProgress
    /// and starts LoadResource; the caller's url is replaced in LocalBundlePath mode.
    /// </summary>
    public void LoadDataPackage(string url)
    {
        Debug.Log("mIsThreadLoadingDataFinish = true");
        // In LocalPath mode nothing is downloaded, so every mLoadingModel slot stays null and
        // every asset lookup goes to Resources.
        if (AOCSettings.Singleton.useFilePath == UseFilePath.LocalPath)
        {
            mIsThreadLoadingDataFinish = true;
            return;
        }
        else if (AOCSettings.Singleton.useFilePath == UseFilePath.LocalBundlePath)
        {
            // In the editor the bundles are read from Publish/Resources one level above the Assets
            // folder.
            if (gamePlatform == RuntimePlatform.WindowsEditor)
            {
                string path = Application.dataPath;
                int index = path.LastIndexOf('/');
                path = path.Substring(0, index);

                url = "file:///" + path + "/Publish/Resources";
            }
            else
            {
                // local-store
                url = "file:///" + Application.dataPath + "/Resources";
            }
        }
        else if (gamePlatform == RuntimePlatform.IPhonePlayer)
        {
            url = url + "_IOS";
        }
        else if (gamePlatform == RuntimePlatform.Android)
        {
            url = url + "_Android";
        }

        // Remote URLs get a platform suffix first: base "X" on Android gives
        // "X_Android/UI.unity3d" for the UI bundle.
        string[] urlModel = new string[mLoadName.Length];
        for (int i = 0; i < urlModel.Length; i++)
        {
            // On Android without IsSamsungApp only BuildingBasic, BuildingAdvance and Music get
            // URLs; the rest stay empty, so LoadResource skips them.
            if (gamePlatform == RuntimePlatform.Android && !AOCSettings.Singleton.IsSamsungApp && 
                i != LoadModelIndex_BuildingBasic &&
                i != LoadModelIndex_BuildingAdvance && 
                i != LoadModelIndex_Music)  //3.2.2 android assets
            {
                urlModel[i] = string.Empty;
                continue;
            }
            // Bundle file names are the entries of mLoadName plus ".unity3d".
            urlModel[i] = url + "/" + mLoadName[i] + ".unity3d";
        }
        // Reset so a second call starts its progress from zero.
        LoadProgress = 0f;
        // StartCoroutine needs this component to be active.
        StartCoroutine(LoadResource(urlModel));
    }
    #endregion

    #region facebook
    /// <summary>
    /// Any existing entry with the same ID is removed first, so the new friend replaces it instead
    /// of Add throwing; the argument is returned unchanged.
    /// </summary>
    public Data_FbFriend SetFbFriend(Data_FbFriend friend)
    {
        Data_FbFriend temp = null;
        if (mFbFriend.TryGetValue(friend.ID, out temp))
        {
            mFbFriend.Remove(friend.ID);
        }
        mFbFriend.Add(friend.ID, friend);
        return friend;
    }

    /// <summary>
    /// Returns null when the ID is unknown.
    /// </summary>
    public Data_FbFriend GetFbFriend(string id)
    {
        Data_FbFriend friend = null;
        mFbFriend.TryGetValue(id, out friend);
        return friend;
    }
    #endregion

    #region ItemFunction
    /// <summary>
    /// 根据道具效果ID查找道具效果
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public Data_ItemEffect GetItemEffect(int ID)
    {
        // Find returns the first match, or null when no effect has this ID.
        return mItemEffect.Find(o => o.EffectID == ID);
    }
    #endregion



    public Data_SceneModel GetSceneModel(int sceneModel)
    {
        return mSceneModelList.Find(item => item.ID == sceneModel);
    }

    #region resourceFunction
    public Data_ExchangePrice GetResourcePrice(Enum_ResourceType nResourceValue)
    {
        return mExchangePriceList.Find(i => i.ResourceType == nResourceValue);
    }

    /// <summary>
    /// Returns 0 when there is no price row for the resource, so callers cannot tell a missing row
    /// from a zero price.
    /// </summary>
    public int GetResourcePrice(Enum_ResourceType resourcetype, bool bbuy)
    {
        Data_ExchangePrice price = GetResourcePrice(resourcetype);
        if (price == null)
        {
            return 0;
        }
        if (bbuy)
        {
            return price.BuyPrice;
        }
        return price.SellPrice;
    }
    #endregion

    #region building
    /// <summary>
    /// True only when LoadTerrainTypeList recorded this exact terrain-and-building pair.
    /// </summary>
    public bool CheckTerrainTypeForbuilding(BuildingType buildingtype, int terraintype)
    {

        foreach (Data_TerrainTypeForBuilding datatest in mTerrainTypeForBuilding)
        {
            if (datatest.TerrainType == terraintype && datatest.BuildingType == buildingtype)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Merges incoming building types by ID, updating seven fields of existing entries and
    /// appending new ones, then sorts by ID and makes sure a None placeholder sits at index 0.
    /// </summary>
    public void UpdateBuildingTypeInfo(List<Data_BuildingType> list)
    {
        foreach (Data_BuildingType b in list)
        {
            bool found = false;
            foreach (Data_BuildingType _b in mBuildingTypeInfoList)
            {
                // Fields other than these seven, such as DisplayName, keep their old values on an
                // existing entry.
                if (b.ID == _b.ID)
                {
                    _b.Name = b.Name;
                    _b.Scene = b.Scene;
                    _b.MaxLevel = b.MaxLevel;
                    _b.CanConstruct = b.CanConstruct;
                    _b.CanSell = b.CanSell;
                    _b.CanDestruct = b.CanDestruct;
                    _b.CanUpgrade = b.CanUpgrade;
                    found = true;
                    break;
                }
            }
            // Incoming entries are added as they are, so the list then holds the caller's own
            // objects.
            if (!found)
            {
                mBuildingTypeInfoList.Add(b);// not find, add
            }
        }

        // Sorting happens before the placeholder check, so that check sees the lowest ID first.
        mBuildingTypeInfoList.Sort(CompareBuildingType);

        // null will not visible in field
        Data_BuildingType bt = new Data_BuildingType();
        bt.ID = BuildingType.None;
        bt.DisplayName = "Null";
        bt.Name = "Null";
        // The empty case is tested first because reading index 0 of an empty list would throw.
        if (mBuildingTypeInfoList.Count == 0)
        {
            mBuildingTypeInfoList.Insert(0, bt);
        }
        else if (mBuildingTypeInfoList[0].ID != BuildingType.None)
        {
            mBuildingTypeInfoList.Insert(0, bt);
        }
        bt = null;
    }
    /// <summary>
    /// Counts building types whose CanConstruct flag is set and whose grid type GameLogic accepts
    /// for the given state.
    /// </summary>
    public int GetCanConstructBuildingCount(int state)
    {
        int nTotalNum = 0;

        foreach (Data_BuildingType btype in mBuildingTypeInfoList)
        {
            if (btype.CanConstruct && mGameLogic.CheckGridType(btype.ID, state) == true)
                nTotalNum++;
        }
        return nTotalNum;
    }

    /// <summary>
    /// Orders building types by ascending enum value.
    /// </summary>
    private static int CompareBuildingType(Data_BuildingType a, Data_BuildingType b)
    {
        if (a.ID == b.ID)
        {
            return 0;
        }
        else if (a.ID < b.ID)
        {
            return -1;
        }
        return 1;
    }

    #endregion

    #region terrainFunc
    /// <summary>
    /// Renames the first entry with this ID in mTerrainType only; the TerrainType name list and
    /// mDTerrainType keep the old name, and an unknown ID does nothing.
    /// </summary>
    public void setTerrainName(int nTerrainID, string name)
    {
        foreach (Data_TerrainType ttype in mTerrainType)
        {
            if (ttype.ID == nTerrainID)
            {
                ttype.Name = name;
                return;
            }
        }
        return;
    }

    public Data_TerrainType FindTerrainType(int nTerrainID)
    {
        foreach (Data_TerrainType ttype in mTerrainType)
        {
            if (ttype.ID == nTerrainID)
            {
                return ttype;
            }
        }
        return null;
    }

    /// <summary>
    /// An unknown ID falls back to its number as text, so 7 gives "7".
    /// </summary>
    public string getTerrainName(int nTerrainID)
    {
        foreach (Data_TerrainType ttype in mTerrainType)
        {
            if (ttype.ID == nTerrainID)
            {
                return ttype.Name;
            }
        }

        // Returned only when no entry in mTerrainType has this ID.
        return nTerrainID.ToString();
    }
    #endregion


    #region finding function

    //------------------------------------------
    // finding all MilitaryType for the building
    //------------------------------------------
    public List<Data_MilitaryType> FindAllMilitaryTypeByBuildingType(BuildingType nBuildingType)
    {
        // Matches on the producing building type only, so entries for every numerical model are
        // returned together.
        List<Data_MilitaryType> militarytypelist = new List<Data_MilitaryType>();
        foreach (Data_MilitaryType mtype in mMilitaryTypeList)
        {
            if (mtype.ProductBuildingType == nBuildingType)
            {
                militarytypelist.Add(mtype);
            }
        }
        return militarytypelist;
    }

    /// <summary>
    /// This and the other overloads without a model use
    /// CurrentTerritory.TerritoryData.TerritoryModel, so a current territory must exist.
    /// </summary>
    public Data_BuildingLevelUp FindBuildingLevelUpInList(BuildingType nBuildingType, int nBuildingLevel)
    {
        return FindBuildingLevelUpInList(nBuildingType, nBuildingLevel, mGameLogic.CurrentTerritory.TerritoryData.TerritoryModel);
    }

    /// <summary>
    /// Returns the first row with matching type, level and numerical model, or null.
    /// </summary>
    public Data_BuildingLevelUp FindBuildingLevelUpInList(BuildingType nBuildingType, int nBuildingLevel, int nTerritoryModel)
    {
        foreach (Data_BuildingLevelUp blu in mBuildingLevelUpList)
        {
            if (blu.BuildingType == nBuildingType && blu.Level == nBuildingLevel && blu.NumericalModel == nTerritoryModel)
            {
                return blu;
            }
        }
        return null;
    }


    //--------
    //Building specify
    public List<Data_BuildingEffect> FindBuildingEffectInList(BuildingType nBuildingType, int nBuildingLevel)
    {
        return FindBuildingEffectInList(nBuildingType, nBuildingLevel, mGameLogic.CurrentTerritory.TerritoryData.TerritoryModel);
    }

    /// <summary>
    /// Returns every matching effect row, or an empty list when none match.
    /// </summary>
    public List<Data_BuildingEffect> FindBuildingEffectInList(BuildingType nBuildingType, int nBuildingLevel, int nTerritoryModel)
    {
        List<Data_BuildingEffect> list = new List<Data_BuildingEffect>();
        foreach (Data_BuildingEffect blu in mBuildingEffectList)
        {
            if (blu.BuildingType == nBuildingType
                && blu.BuildingLevel == nBuildingLevel
                && blu.NumericalModel == nTerritoryModel)
            {
                list.Add(blu);
            }
        }
        return list;
    }

    public Data_BuildingEffect FindBuildingEffectInList(BuildingType nBuildingType, int nBuildingLevel, BuildingEffectType type)
    {
        return FindBuildingEffectInList(nBuildingType, nBuildingLevel, type, mGameLogic.CurrentTerritory.TerritoryData.TerritoryModel);
    }

    /// <summary>
    /// EffectType is stored as an int, so the enum is cast before comparing.
    /// </summary>
    public Data_BuildingEffect FindBuildingEffectInList(BuildingType nBuildingType, int nBuildingLevel, BuildingEffectType type, int nTerritoryModel)
    {
        return mBuildingEffectList.Find(i => i.BuildingType == nBuildingType
            && i.BuildingLevel == nBuildingLevel
            && i.EffectType == (int)type
            && i.NumericalModel == nTerritoryModel);
    }

    /// <summary>
    /// Matches on military type only, with no numerical model.
    /// </summary>
    public Data_MilitaryBonus GetMilitaryBonus(Enum_MilitaryType MilitaryType)
    {
        foreach (Data_MilitaryBonus mbonus in mMilitaryBonusList)
        {
            if (mbonus.ID == MilitaryType)
            {
                return mbonus;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first entry with this ID, or null.
    /// </summary>
    public Data_BuildingType FindBuildingTypeInfoInList(BuildingType nBuildingType)
    {
        foreach (Data_BuildingType info in mBuildingTypeInfoList)
        {
            if (info.ID == nBuildingType)
            {
                return info;
            }
        }
        return null;
    }
    /// <summary>
    /// Takes the model from the current territory, like the other overloads without a model.
    /// </summary>
    public Data_MilitaryType FindMilitaryType(Enum_MilitaryType militaryTypeId)
    {
        return FindMilitaryType(militaryTypeId, mGameLogic.CurrentTerritory.TerritoryData.TerritoryModel);
    }

    public Data_MilitaryType FindMilitaryType(Enum_MilitaryType militaryTypeId, int territoryModel)
    {
        foreach (Data_MilitaryType mtype in mMilitaryTypeList)
        {
            if (mtype.ID == militaryTypeId && mtype.NumericalModel == territoryModel)
            {
                return mtype;
            }
        }
        return null;
    }



    /// <summary>
    /// Returns rows in which the given building is the dependent side; FindBuildingOnDependent
    /// below matches the depended-on side instead.
    /// </summary>
    public List<Data_BuildingDependent> FindBuildingDependent(BuildingType buildingType,
        int BuildingLevel, int TerritoryType)
    {
        List<Data_BuildingDependent> list = new List<Data_BuildingDependent>();
        foreach (Data_BuildingDependent bd in mBuildingDependentList)
        {
            if (bd.DependentBuildingType == (int)buildingType &&
                bd.DependentBuildingLevel == BuildingLevel &&
                bd.DependOnTerritoryType == TerritoryType)
            {
                list.Add(bd);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns rows where other buildings depend on the given building at this level and territory
    /// type.
    /// </summary>
    public List<Data_BuildingDependent> FindBuildingOnDependent(BuildingType buildingType,
        int BuildingLevel, int TerritoryType)
    {
        List<Data_BuildingDependent> list = new List<Data_BuildingDependent>();
        foreach (Data_BuildingDependent bd in mBuildingDependentList)
        {
            if (bd.DependOnBuildingType == (int)buildingType &&
                bd.DependOnBuildingLevel == BuildingLevel &&
                bd.DependOnTerritoryType == TerritoryType)
            {
                list.Add(bd);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the count-limit rows for this building type under the current territory model.
    /// </summary>
    public List<Data_BuildingNumberLimit> FindBuildingNumberDependent(BuildingType BuildingType)
    {
        return FindBuildingNumberDependent(BuildingType, mGameLogic.CurrentTerritory.TerritoryData.TerritoryModel);
    }

    public List<Data_BuildingNumberLimit> FindBuildingNumberDependent(BuildingType BuildingType, int TerritoryModel)
    {
        List<Data_BuildingNumberLimit> list = new List<Data_BuildingNumberLimit>();
        foreach (Data_BuildingNumberLimit bd in mBuildingNumberLimitList)
        {
            if (bd.DependentBuildingType == (int)BuildingType &&
                bd.NumericalModel == TerritoryModel)
            {
                list.Add(bd);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns null when no worker row exists for this type and level.
    /// </summary>
    public Data_Building_Workers GetBuildingWorker(BuildingType buildingType, int level)
    {
        return mBuildingWorkers.Find(i => i.BuildingType == (int)buildingType && i.Level == level);
    }
    /// <summary>
    /// Sums BedNumber over the military effects of every building of this type in the current
    /// scene, each at its own level: buildings giving 10 and 15 beds give 25.
    /// </summary>
    public int GetAllEmptyBedsByBuildingType(BuildingType buildingTypeID)
    {
        int beds = 0;
        List<Data_Building> blist = GetAllBuildingByTypeID(buildingTypeID);
        foreach(Data_Building building in blist)
        {
            // Buildings in other scenes are skipped even when they are of the requested type.
            if (building.Scene != mGameLogic.CurrentScene)
            {
                continue;
            }
            List<Data_BuildingEffect> list = FindBuildingEffectInList(building.Type, building.Level);
            foreach (Data_BuildingEffect ef in list)
	        {
                if (ef is Data_BuildingEffectMilitary)
                {
                    Data_BuildingEffectMilitary i = ef as Data_BuildingEffectMilitary;
                    beds += i.BedNumber;
                }
	        }
        }
        return beds;
    }
    /// <summary>
    /// Returns the beds of the first military effect for this type and level, or 0 when there is
    /// none.
    /// </summary>
    public int GetAllEmptyBedsByBuildingType(BuildingType buildingTypeID, int level)
    {
        List<Data_BuildingEffect> list = FindBuildingEffectInList(buildingTypeID, level);
        foreach (Data_BuildingEffect ef in list)
        {
            if (ef is Data_BuildingEffectMilitary)
            {
                Data_BuildingEffectMilitary i = ef as Data_BuildingEffectMilitary;
                return i.BedNumber;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns null when no row has this level.
    /// </summary>
    public Data_WarInstituteConvoyLimit GetWarInstituteConvoyLimit(int lv)
    {
        return mWarInstituteConvoyLimit.Find(i => i.Level == lv);
    }
    #endregion
    #region old territory find
    /// <summary>
    /// These properties forward to CurrentTerritory and have no null check of their own.
    /// </summary>
    public List<Data_Knight> mKnightList { get { return mGameLogic.CurrentTerritory.KnightList; } }
    public List<Data_Knight> mCandidateKnightList { get { return mGameLogic.CurrentTerritory.CandidateKnightList; } set { mGameLogic.CurrentTerritory.CandidateKnightList = value; } }

    public List<Data_PlayerSimple> mPlayerList { get { return mGameLogic.CurrentTerritory.PlayerList; } }

    //find building by building[i].ID
    public Data_Building GetBuildingByID(int buildingID)
    {
        // Lookups in this region forward to the current territory.
        return mGameLogic.CurrentTerritory.GetBuildingByID(buildingID);
    }
    public List<Data_BuildingDependent> CheckBuildingDependent(BuildingType buildingType, int level)
    {
        return mGameLogic.CurrentTerritory.CheckBuildingDependent(buildingType, level);
    }
    public bool CheckBuildingDependent(BuildingType buildingType, int level, ref string strError)
    {
        return mGameLogic.CurrentTerritory.CheckBuildingDependent(buildingType, level, ref strError);
    }
    public List<Data_BuildingNumberLimit> CheckBuildingNumberDependent(BuildingType buildingType)
    {
        return mGameLogic.CurrentTerritory.CheckBuildingNumberDependent(buildingType);
    }
    public bool CheckBuildingNumberDependent(BuildingType buildingType, ref string strError)
    {
        return mGameLogic.CurrentTerritory.CheckBuildingNumberDependent(buildingType, ref strError);
    }
    public bool CheckHarvestersNumber(BuildingType buildingType, ref string strError)
    {
        return mGameLogic.CurrentTerritory.CheckHarvestersNumber(buildingType, ref strError);
    }
    //Get a list of buildings by Type.
    public List<Data_Building> GetAllBuildingByTypeID(BuildingType buildingTypeID)
    {
        return mGameLogic.CurrentTerritory.GetAllBuildingByTypeID(buildingTypeID);
    }

    public Data_EmbassyLimit GetEmbassyLimit(int level)
    {
        return mEmbassyLimit.Find(obj => obj.Level == level);    
    }

    /// <summary>
    /// The only property here that returns a default (false) when there is no current territory.
    /// </summary>
    public bool mCanCheat
    {
        get
        {
            if (mGameLogic.CurrentTerritory != null)
            {
                return mGameLogic.CurrentTerritory.mCanCheat;
            }
            return false;
        }
    }

    public bool mBeConstructCheat
    {
        get { return mGameLogic.CurrentTerritory.mBeConstructCheat; }
        set { mGameLogic.CurrentTerritory.mBeConstructCheat = value; }
    }

    public bool mBeTimeCheat
    {
        get { return mGameLogic.CurrentTerritory.mBeTimeCheat; }
        set { mGameLogic.CurrentTerritory.mBeTimeCheat = value; }
    }

    /// <summary>
    /// Logs a warning when the current territory or its protagonist is missing before returning the
    /// protagonist.
    /// </summary>
    public Protagonist mProtagonist
    {
        get
        {
            if (mGameLogic.CurrentTerritory == null)
            {
                Debug.LogWarning("null == mGameLogic.CurrentTerritory");
            }
            if (mGameLogic.CurrentTerritory.mProtagonist == null)
            {
                Debug.LogWarning("null == mGameLogic.CurrentTerritory.mProtagonist");
            }
            return mGameLogic.CurrentTerritory.mProtagonist;
        }
        set
        {
            mGameLogic.CurrentTerritory.mProtagonist = value;
        }
    }

    #endregion

    //clone building to a new one
    public Data_Building CloneBuilding(Data_Building building)
    {
        return new Data_Building(building);
    }
    public Data_Distribute_TerritoryAndServer GetCampaign(int id)
    {
        // Returns null when no campaign has this ID.
        return mCampaignList.Find(i => i.ID == id);
    }

    public Data_ConveyResourcesLimit FindConveyResourcesLimitByName(string name)
    {
        return mConveyResourcesLimit.Find(i => i.ResourcesName == name);
    }

    /// <summary>
    /// Stores the new list and rebuilds both caches, with one entry per Data_Player.ResourceType
    /// and per Data_Military.KnigthMilitary, matched by the enum's ToString() against
    /// ResourcesName.
    /// </summary>
    public List<Data_ConveyResourcesLimit> ConveyResourcesLimit
    {
        get { return mConveyResourcesLimit; }
        set 
        { 
            mConveyResourcesLimit = value;
            // Both caches are cleared first, so types missing from the new list do not keep limits
            // from an old one.
            resourceLimit.Clear();
            troopsLimit.Clear();
            // A type whose name has no matching row is stored with a null limit, not left out.
            for (int i = 0; i < Data_Player.ResourceType.Length; i++)
            {
                Data_ConveyResourcesLimit rLimit= FindConveyResourcesLimitByName(Data_Player.ResourceType[i].ToString());
                if (resourceLimit.ContainsKey(Data_Player.ResourceType[i]))
                {
                    resourceLimit[Data_Player.ResourceType[i]] = rLimit;
                }
                else
                {
                    resourceLimit.Add(Data_Player.ResourceType[i],rLimit);
                }
            }
            // The troop cache follows the same pattern for knight military types.
            for (int i = 0; i < Data_Military.KnigthMilitary.Length; i++)
            {
                Data_ConveyResourcesLimit tLimit = FindConveyResourcesLimitByName(Data_Military.KnigthMilitary[i].ToString());
                if (troopsLimit.ContainsKey(Data_Military.KnigthMilitary[i]))
                {
                    troopsLimit[Data_Military.KnigthMilitary[i]] = tLimit;
                }
                else
                {
                    troopsLimit.Add(Data_Military.KnigthMilitary[i], tLimit);
                }
            }
        }
    }
    /// <summary>
    /// The indexer throws KeyNotFoundException for a type that was not in Data_Player.ResourceType,
    /// or if ConveyResourcesLimit was never set.
    /// </summary>
    public Data_ConveyResourcesLimit GetConvoyResourceLimit(Enum_ResourceType type)
    {
        return resourceLimit[type];
    }
    /// <summary>
    /// The indexer throws KeyNotFoundException for a type that was not in
    /// Data_Military.KnigthMilitary, or if ConveyResourcesLimit was never set.
    /// </summary>
    public Data_ConveyResourcesLimit GetConvoyTroopsLimit(Enum_MilitaryType type)
    {
        return troopsLimit[type];
    }

    public Data_KnightLevelUp FindKnightLevelUpByLevel (int lv)
    {
        return mKnightLevelUp.Find(i => i.Level == lv);
    }

    #region UI/LOAD
    /// <summary>
    /// Reads from the slot at LoadModelIndex_Icon, the "UI" bundle, and falls back inside that
    /// bundle to the asset named "1".
    /// </summary>
    public static Texture GetIconByName(string str)
    {
        // 获取图片
        return LoadResource<Texture>(str,
                    GameData.Instance.mLoadingModel[GameData.LoadModelIndex_Icon], "1");
    }

    public static GameObject GetSystemPrefabByName(string name)
    {
        GameObject go = LoadResource<GameObject>(name,
            GameData.Instance.mLoadingModel[GameData.LoadModelIndex_GameObjs],
            "can'tbuilt");

        return go;
    }

    /// <summary>
    /// Tries the basic terrain bundle, then the advanced one, with no default asset, so it can
    /// return null.
    /// </summary>
    public static GameObject GetTerrainResources(string name)
    {
        GameObject go = LoadResource<GameObject>(name,
            GameData.Instance.mLoadingModel[GameData.LoadModelIndex_TerrainBasic], string.Empty);
        if (go == null)
        {
            go = LoadResource<GameObject>(name,
                GameData.Instance.mLoadingModel[GameData.LoadModelIndex_TerrainAdvance], string.Empty);
        }
        return go;
    }

    /// <summary>
    /// Tries the basic building bundle, then the advanced one, with no default asset.
    /// </summary>
    public static GameObject GetPrefabByName(string name)
    {
        GameObject go = LoadResource<GameObject>(name,
            GameData.Instance.mLoadingModel[GameData.LoadModelIndex_BuildingBasic], string.Empty);
        if (go == null)
        {
            go = LoadResource<GameObject>(name,
                GameData.Instance.mLoadingModel[GameData.LoadModelIndex_BuildingAdvance], string.Empty);
        }
        return go;
    }

    /// <summary>
    /// Uses only the upgrading bundle, with no default asset.
    /// </summary>
    public static GameObject GetUpgradingByName(string name)
    {
        GameObject go = LoadResource<GameObject>(name,
            GameData.Instance.mLoadingModel[GameData.LoadModelIndex_BuildingUpgrade], string.Empty);
        return go;
    }

    /// <summary>
    /// An effect missing from the bundle is replaced by "BuildCompleteEffect_01".
    /// </summary>
    public static GameObject GetEffectByName(string name)
    {
        GameObject go = LoadResource<GameObject>(name,
           GameData.Instance.mLoadingModel[GameData.LoadModelIndex_Effect], "BuildCompleteEffect_01");

        return go;
    }
    /// <summary>
    /// Returns an asset of type T by name; for example, GetEffectByName with a name not in the
    /// Effect bundle gets the default effect.
    /// </summary>
    public static T LoadResource<T>(string name, WWW loadBundleModel, string defName) where T : UnityEngine.Object
    {
        // A null slot means the bundle was skipped, failed or never requested, so lookups go to
        // Resources, as they do in LocalPath mode.
        if (AOCSettings.Singleton.useFilePath == UseFilePath.LocalPath || loadBundleModel == null)
        {
            return Resources.Load(name, typeof(T)) as T;
        }
        if (loadBundleModel == null)
        {
            Debug.Log("error : there is no text in the textlist!");
            return null;
        }
        // Only names the bundle reports as contained are loaded under their own name.
        bool isContains = loadBundleModel.assetBundle.Contains(name);
        if (isContains )//bundle
        {
            return loadBundleModel.assetBundle.Load(name,typeof(T)) as T;
        }
        // With no default name, a missing asset gives null.
        if (defName == string.Empty)
        {
            return null;
        }
        return loadBundleModel.assetBundle.Load(defName, typeof(T)) as T;//default
    }
    public Data_Expedition FindExpedition(int knight)
    {
        if (mGameLogic.CurrentTerritory != null)
        {
            return mGameLogic.CurrentTerritory.FindExpedition(knight);
        }
        return null;
    }
    #endregion
    #region languages
    /// <summary>
    /// Needs Instance to be set, so it cannot be read before Awake.
    /// </summary>
    public static LanguageSpace.LanguageTable Language
    {
        get
        {
            return Instance.LanguageSet.language;
        }
    }
    #endregion

    #region MonoBehaviour functions and interface

    void Start()
    {
    }

    /// <summary>
    /// Forwards the readiness check to GameLogic.
    /// </summary>
    public bool IsDataReady()
    {
        return mGameLogic.IsEnvironmentReady();
    }
    /// <summary>
    /// Forwards to GameLogic.ActiveEnvironmentProcess.
    /// </summary>
    public void InitializeComplete()
    {
        mGameLogic.ActiveEnvironmentProcess();
    }

    // -----------------------
    // 跨域策略文件下载
    // ------------------------
    public static void PrefetchSocketPolicy(string ip)
    {
        // Only web player builds prefetch the socket policy; every other platform skips it.
        if (GameData.gamePlatform == RuntimePlatform.WindowsWebPlayer ||
            GameData.gamePlatform == RuntimePlatform.OSXWebPlayer)
        {
            Security.PrefetchSocketPolicy(ip, 843);
        }
    }
    #endregion
    /// <summary>
    /// Queues the message with AOCApplication as a Text_Notify message.
    /// </summary>
    public void ShowNotifyText(string message)
    {
        AOCApplication.Singleton.AddMessage( MessageType.Text_Notify, message);
    }

    /// <summary>
    /// Returns null for an empty name; in LocalPath mode it reads from Resources, otherwise from
    /// the Music bundle.
    /// </summary>
    public static AudioClip GetMusicByName(string name)
    {
        if (name == string.Empty)
        {
            return null;
        }
        if (AOCSettings.Singleton.useFilePath == UseFilePath.LocalPath)
        {
            return Resources.Load(name, typeof(AudioClip)) as AudioClip;
        }

        // Unlike LoadResource<T>, a null Music slot gives null here instead of falling back to
        // Resources.
        if (Instance.mLoadingModel[GameData.LoadModelIndex_Music] == null)
        {
            Debug.Log("error : there is no ico in the icolist!");
            return null;
        }
        bool isContains = Instance.mLoadingModel[GameData.LoadModelIndex_Music].assetBundle.Contains(name);
        if (isContains)
        {
            return Instance.mLoadingModel[GameData.LoadModelIndex_Music].assetBundle.Load(name,typeof(AudioClip)) as AudioClip;
        }
        else//default
        {
            // A name not found in the bundle is replaced by the "SFX_BackGround_PVE" clip.
            return Instance.mLoadingModel[GameData.LoadModelIndex_Music].assetBundle.Load("SFX_BackGround_PVE", typeof(AudioClip)) as AudioClip;
        }
    }

    #endregion
}
