/*
 * Fills the embassy's summary and its benefits area. The summary shows the used actions and
 * bounties against what the building's current level allows, plus that level's harvester limit.
 * The benefits area lists what the next level adds. All limits come from the embassy table rows
 * for the current level and the level above it. OnCreate builds the benefits area before the base
 * setup and then finds the summary labels. OnShow sets the captions before the figures.
 */
using UnityEngine;

/// <summary>
/// Embassy window: the actions and bounties this embassy level allows next to those in use, and
/// what the next level adds.
/// </summary>
public class UI_Embassy : UI_FormBase
{
    private Transform summary;
    private UILabel lbl_actions, actions, lbl_bounties, bounties, lbl_harvesters, harvesters;

    public override void OnCreate()
    {
        CreateBenefits(-50);

        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        summary = mNGUIPanel.transform.FindChild("summary");
        lbl_actions = summary.FindChild("lbl_actions").GetComponent<UILabel>();
        actions = summary.FindChild("actions").GetComponent<UILabel>();
        lbl_bounties = summary.FindChild("lbl_bounties").GetComponent<UILabel>();
        bounties = summary.FindChild("bounties").GetComponent<UILabel>();
        lbl_harvesters = summary.FindChild("lbl_harvesters").GetComponent<UILabel>();
        harvesters = summary.FindChild("harvesters").GetComponent<UILabel>();
    }

    public override void OnShow()
    {
        base.OnShow();

        UpdateLanguage();
        UpdateUIData();
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        // Each caption ends in ": " because its figure sits in a separate label beside it.
        lbl_actions.text = GameData.Language["TEXTID_LABEL_Embassy_Actions"] + ": ";
        lbl_bounties.text = GameData.Language["TEXTID_LABEL_Embassy_Bounties"] + ": ";
        lbl_harvesters.text = GameData.Language["TEXTID_LABEL_Embassy_Harvesters"] + ": ";
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        // With no building attached, the labels keep whatever they showed before.
        if (building == null)
        {
            return;
        }

        int level = building.GetBuildingLevel();
        Data_EmbassyLimit current = GameData.Instance.GetEmbassyLimit(level);
        // Looking up the row for the level above is how the top level is detected: that lookup
        // returns null there.
        Data_EmbassyLimit next = GameData.Instance.GetEmbassyLimit(level + 1);

        // Used figures first, then what this level allows; a level missing from the table allows 0.
        actions.text = string.Format("{0}/{1}", Global_Func.FormatNumber(GameData.GameLogic.CurrentTerritory.nBountyCount),
            Global_Func.FormatNumber(current == null ? 0 : current.Actions));
        // For example, 4 bounties in use at a level allowing 10 shows "4/10".
        bounties.text = string.Format("{0}/{1}", Global_Func.FormatNumber(NewBuildingMgr.Mgr.GetBountyTotal()),
            Global_Func.FormatNumber(current == null ? 0 : current.Bounties));
        // Harvesters show only this level's limit, with no used figure.
        harvesters.text = Global_Func.FormatNumber(current == null ? 0 : current.Harvesters);

        // At the top level there is no next row and the benefits area shows one empty line.
        if (current == null || next == null)
        {
            SetBenefits();
            return;
        }

        // Each line is the next level's limit minus the current one; for example, actions 5 at
        // this level and 7 at the next read "+2" followed by the actions caption.
        SetBenefits(new string[]
        {
            string.Format("+{0} {1}", Global_Func.FormatNumber(next.Actions - current.Actions), GameData.Language["TEXTID_LABEL_Embassy_Actions"]),
            string.Format("+{0} {1}", Global_Func.FormatNumber(next.Bounties - current.Bounties), GameData.Language["TEXTID_LABEL_Embassy_Bounties"]),
            string.Format("+{0} {1}", Global_Func.FormatNumber(next.Harvesters - current.Harvesters), GameData.Language["TEXTID_LABEL_Embassy_Harvesters"]),
        });
    }
}
