using System.Linq;
using System.Text.RegularExpressions;

using Xunit;

/// <summary>
/// The first quest, run from the start against the server stand-in: its start dialog, the quest
/// list, the crop field it asks for and its reward.
/// </summary>
public class QuestJobTests
{
    [Fact]
    public void TheFirstQuestCompletesWhenItsCropFieldIsBuiltAndPaysItsReward()
    {
        string offered = Play.Run(Play.Register("questjob1").TakeWhile(c => c != "waitfor btn_ok 600").Concat(new[]
        {
            "waitfor btn_ok 600",
            "show",
            "click UI_TaskStart/btn_ok",
            "waitfor window UI_QuestList 60",
            "click group_quest/group_table/quest",
            "waitfor window UI_Task 60",
            "show",
            "click TaskBtn_OK",
            "wait 30",
            "tap 115 85",
            "waitfor window UI_BuildingList 60",
            "show",
        }).ToArray());
        // The building list's rows follow the building table: the crop field's row by its label.
        string cropField = Regex.Match(offered, "group_list/(\\w+)/lbl_house  label \"CropField\"").Groups[1].Value;
        string built = Play.Run(AccountJobTests.Login("questjob1").Concat(new[]
        {
            "tap 115 85",
            "waitfor window UI_BuildingList 60",
            "click group_list/" + cropField,
            "waitfor btn_build 60",
            "click btn_build",
            "waitfor TaskEndBtn_OK 1200",
            "show",
            "click TaskEndBtn_OK",
            "wait 60",
            "show",
        }).ToArray());

        string[] shows = offered.Split("> show");
        Assert.Contains("task_content  label \"My lord, our people are hungry. Build a crop field.\"", shows[1]);
        Assert.Contains("found \"window UI_QuestList\"", shows[1]);
        Assert.Contains("lbl_title  label \"Build a Crop Field\"", shows[2]);
        Assert.Contains("list/taskContent_0/lbl_progress  label \"[cbfafa]0 [ff8f0b]/ [cbfafa]1[-]\"", shows[2]);
        shows = built.Split("> show");
        Assert.Equal(3, shows.Length);
        Assert.Contains("window UI_TaskEnd", shows[1]);
        Assert.Contains("item0  label \"[FF8F0B]X[-]500\"", shows[1]);
        // 2,000 gold less the crop field's 50, and the reward's 500; the quest is done.
        Assert.Matches("gold  label \"2,4[5-9]\\d\"", shows[2]);
        Assert.DoesNotContain("window UI_QuestList", shows[2]);
    }
}
