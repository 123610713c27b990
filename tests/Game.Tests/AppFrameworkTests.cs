/*
 * Runs framework pieces in-process: state switching in S5Application, loading the language tables,
 * reading a quest from XML, and the version check. DataPath finds the data folder by walking up
 * from the test binary, so these tests read the same files the game uses. TestApplication has
 * empty hooks, and its states record each Init and DeInit into one shared list, which lets a test
 * check the order in which ChangeState calls them.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Xunit;

using LanguageSpace;

public class AppFrameworkTests
{
    /// <summary>
    /// The shipped data folder at the repository root, found upward from the test's base directory.
    /// </summary>
    private static string DataPath(string relative)
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        // Climbs through parent folders until one holds data/Config/language.xml. If no folder
        // does, dir ends up null and the Path.Combine below throws.
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "data", "Config", "language.xml")))
        {
            dir = dir.Parent;
        }
        return Path.Combine(dir.FullName, "data", relative);
    }

    private class RecordingState : State
    {
        private readonly string mName;
        private readonly List<string> mLog;

        public RecordingState(string name, List<string> log)
        {
            mName = name;
            mLog = log;
        }

        public override void DoInitState()
        {
            mLog.Add(mName + ".Init");
        }

        public override void DoDeInitState()
        {
            mLog.Add(mName + ".DeInit");
        }
    }

    private class TestApplication : S5Application
    {
        public readonly List<string> Log = new List<string>();

        protected override void DoInit()
        {
        }

        protected override void DoUpdate()
        {
        }

        protected override void DoOnGUI()
        {
        }

        protected override void InitWhenFirstFrame()
        {
        }

        /// <summary>
        /// Every state this application creates writes into the same Log, using the enum value's
        /// name. The test therefore sees the calls of all states in a single order.
        /// </summary>
        protected override State CreateState(GameStateEnum stateEnum)
        {
            return new RecordingState(stateEnum.ToString(), Log);
        }
    }

    [Fact]
    public void ChangeStateDeInitsTheOldStateBeforeInitingTheNewOne()
    {
        TestApplication app = new TestApplication();

        app.ChangeState(GameStateEnum.GameState_Login);
        app.ChangeState(GameStateEnum.GameState_Game);

        // The first ChangeState has no earlier state to leave, so the log begins with an Init and
        // has no DeInit in front of it.
        Assert.Equal(new[] { "GameState_Login.Init", "GameState_Login.DeInit", "GameState_Game.Init" }, app.Log);
    }

    [Fact]
    public void LanguageSettingLoadsTheShippedLanguageAndAnswersAKey()
    {
        LanguageSetting setting = new LanguageSetting();
        setting.LoadFromXml(File.ReadAllText(DataPath("Config/language.xml")));

        // Each name that changeLanguage(0) returns is a path under data without its extension. It
        // is loaded with index 0 after ".xml" is appended.
        foreach (string file in setting.changeLanguage(0))
        {
            setting.LoadLanguageXMLFromTxt(0, File.ReadAllText(DataPath(file + ".xml")));
        }

        Assert.Equal("This field is required.", setting.language["TEXTID_LABEL_FieldRequired"]);
    }

    [Fact]
    public void BaseXMLReadsTheShippedQuestBack()
    {
        Quest quest = BaseXML<Quest>.LoadPath(DataPath("Config/Quests/Quest_BuildCropField.xml"));

        Assert.Equal("Quest_BuildCropField", quest.nameKey);
        Task_Build task = Assert.IsType<Task_Build>(Assert.Single(quest.taskList));
        Assert.Equal((int)BuildingType.CropField, task.objID);
    }

    [Fact]
    public void TheSuggestedVersionIsComparedPartByPartAsNumbers()
    {
        Assert.True(Version.VerfiryResource("1.0.0"));
        Assert.True(Version.VerfiryResource("0.9.10"));
        Assert.False(Version.VerfiryResource("1.0.1"));
        Assert.False(Version.VerfiryResource("1.0.0.1"));
    }
}
