/*
 * Manages the upgrade panel inside a building window: up to three benefit rows, the next level's
 * resource, item and time requirements, and a progress bar with a speed-up button while an upgrade
 * runs. OnCreate binds the prefab children and records their default layout. After that, assigning
 * BuildingSuper stores the building, captures the panel position once and fills everything. The
 * owner calls UpdateUI every frame, and it swaps between the requirement view and the progress
 * view when the upgrade state changes. BenefitsCount resizes the panel relative to the recorded
 * defaults.
 */
using UnityEngine;

public class UI_UpgradeBenefits
{
    /// <summary>
    /// At most four resource rows are shown; further resource types are dropped.
    /// </summary>
    private const int MaxRequementResourceCount = 4;
    private const int MaxUpgradeBenefits = 3;
    private BuildingSuper building;
    private UILabel upgrade_benefits_title;
    private UISlicedSprite upgrade_benefits_bk;
    private UIGrid benefits_table;
    private Transform Upgrading;
    private UILabel require_resource;
    private UIGrid req_table;
    private UILabel upgrading_req;
    private Transform process;
    private UIImageButton btn_speed;
    private UISlider slider;
    private UILabel process_label;
    private Vector3 defaultUpgradeBenefitsPosition;
    private Vector3 defaultBKScale;
    private Vector3 defaultTitlePosition;
    private Vector3 defaultBenefitsTablePosition;
    private Vector3 defaultUpgradingPosition;
    /// <summary>
    /// Time and item are fixed slots outside the resource grid.
    /// </summary>
    private ResourceReq time = new ResourceReq();
    private ResourceReq item = new ResourceReq();
    /// <summary>
    /// Cleared by ClearSavePosition so the next BuildingSuper assignment captures the panel
    /// position again.
    /// </summary>
    private bool savePosition = true;

    public GameObject upgrade_benefits
    {
        get;
        private set;
    }

    public GameObject SpeedButton
    {
        get
        {
            return btn_speed.gameObject;
        }
    }
    /// <summary>
    /// Height of one benefits row, taken from the first row's y scale; every layout shift is a
    /// multiple of it.
    /// </summary>
    public float DefaultBenefitsLabelHight
    {
        get;
        private set;
    }

    private UITableItemManager<UpgradeBenefitsDesc> benefitsDesc = new UITableItemManager<UpgradeBenefitsDesc>();
    private UITableItemManager<ResourceReq> resourceReq = new UITableItemManager<ResourceReq>();

    public void OnCreate(GameObject root)
    {
        upgrade_benefits = root;
        upgrade_benefits_title = (upgrade_benefits.transform.FindChild("upgrade_benefits_title")as Transform).GetComponent<UILabel>();
        upgrade_benefits_bk = (upgrade_benefits.transform.FindChild("upgrade_benefits_bk") as Transform).GetComponent<UISlicedSprite>();
        benefits_table = (upgrade_benefits.transform.FindChild("benefits_table") as Transform).GetComponent<UIGrid>();
        benefitsDesc.Init(benefits_table.transform.FindChild("benefits_label"));

        Upgrading = upgrade_benefits.transform.FindChild("Upgrading");

        req_table = (Upgrading.transform.FindChild("req_table")as Transform).GetComponent<UIGrid>();
        require_resource = (Upgrading.transform.FindChild("require_resource") as Transform).GetComponent<UILabel>();
        time.OnCreate(Upgrading.transform.FindChild("time"));
        item.OnCreate(Upgrading.transform.FindChild("item"));
        resourceReq.Init(req_table.transform.FindChild("resource"));

        process = Upgrading.transform.FindChild("process");
        process_label = (process.transform.FindChild("process_label") as Transform).GetComponent<UILabel>();
        btn_speed = (process.FindChild("btn_speed") as Transform).GetComponent<UIImageButton>();
        slider = (process.FindChild("slider") as Transform).GetComponent<UISlider>();
        upgrading_req = (Upgrading.transform.FindChild("upgrading_req") as Transform).GetComponent<UILabel>();

        defaultBKScale = upgrade_benefits_bk.transform.localScale;
        defaultTitlePosition = upgrade_benefits_title.transform.localPosition;
        defaultBenefitsTablePosition = benefits_table.transform.localPosition;
        DefaultBenefitsLabelHight = benefitsDesc[0].transform.localScale.y;
        // Stored one unit lower on z than its prefab value, so every BenefitsCount layout also
        // places it there.
        defaultUpgradingPosition = Upgrading.transform.localPosition + new Vector3(0, 0, -1);
    }

    public BuildingSuper BuildingSuper
    {
        private get
        {
            return building;
        }
        // The position must be captured before UpdateUI or BenefitsCount move the panel, so
        // SavePosition comes first.
        set
        {
            building = value;
            SavePosition();
            UpdateResourceRequirement();
            UpdateUI();
        }
    }

    private void SavePosition()
    {
        if (savePosition)
        {
            defaultUpgradeBenefitsPosition = upgrade_benefits.transform.localPosition;
            savePosition = false;
        }
    }

    public void ClearSavePosition()
    {
        savePosition = true;
    }

    public void UpdateUI()
    {
        if (building == null)
        {
            return;
        }

        bool beUpgrading = building.mUnion.BeUpgrading();

        upgrading_req.text = beUpgrading ? GameData.Language["Upgrading"] : GameData.Language["Upgrade Requirement"];

        // Equal values mean the grid's visibility is out of step: an active grid while upgrading
        // is hidden, an inactive grid while idle is shown, and requirements are rebuilt on both
        // transitions.
        if (req_table.gameObject.active == beUpgrading)
        {
            if (beUpgrading)
            {
                UpdateResourceRequirement();
                req_table.gameObject.SetActiveRecursively(false);
                require_resource.gameObject.SetActiveRecursively(false);
            }
            else
            {
                req_table.gameObject.SetActiveRecursively(true);
                require_resource.gameObject.SetActiveRecursively(true);
                UpdateResourceRequirement();
            }
        }
        if (process.gameObject.active != beUpgrading)
        {
            process.gameObject.SetActiveRecursively(beUpgrading);
        }
        if (beUpgrading)
        {
            // The time label moves to Y 10 beside the progress bar while upgrading, and back to Y
            // -50 under the requirements otherwise.
            time.transform.ChangePositionY(10);
            Value = building.mUnion.mUpgrading.GetProgress();
            Time = (int)building.mUnion.mUpgrading.GetLeftTime();
            if (item.gameObject.active)
            {
                item.gameObject.SetActiveRecursively(false);
            }
        }
        else
        {
            time.transform.ChangePositionY(-50);
        }
    }

    public float Value
    {
        set
        {
            setValue(value);
        }
    }

    public int Time
    {
        set
        {
            // Splits seconds into hours, minutes and seconds: 3725 becomes 01:02:05.
            time.text = string.Format("{0:D2}:{1:D2}:{2:D2}",value / 3600,value%3600 / 60, value % 60);
        }
    }

    private void setValue(float value)
    {
        slider.sliderValue = value;
        // The percentage is truncated, so 0.456 shows 45%.
        process_label.text = string.Format("{0}%", (int)(100.0f * value));
    }

    public string benefits0
    {
        // Each row setter also sets the row count to its index plus one, so setting a lower row
        // after a higher one shrinks the count.
        set
        {
            benefitsDesc.Count = 1;
            benefitsDesc[0].text = value;
        }
    }

    public string benefits1
    {
        set
        {
            benefitsDesc.Count = 2;
            benefitsDesc[1].text = value;
        }
    }

    public string benefits2
    {
        set
        {
            benefitsDesc.Count = 3;
            benefitsDesc[2].text = value;
        }
    }

    public int BenefitsCount
    {
        set
        {
            benefitsDesc.Count = value;
            benefits_table.Reposition();
            // With label height h and value 2, the background grows by h, the title and table rise
            // by h/2, and the progress block and the whole panel drop by h/2; value 1 restores the
            // saved defaults.
            upgrade_benefits_bk.transform.localScale = defaultBKScale + new Vector3(0, DefaultBenefitsLabelHight * (value - 1), 0);
            upgrade_benefits_title.transform.localPosition = defaultTitlePosition + new Vector3(0, DefaultBenefitsLabelHight * (value - 1) / 2, 0);
            benefits_table.transform.localPosition = defaultBenefitsTablePosition + new Vector3(0, DefaultBenefitsLabelHight * (value - 1) / 2, 0);
            Upgrading.transform.localPosition = defaultUpgradingPosition - new Vector3(0, DefaultBenefitsLabelHight * (value -1)/2 , 0);
            upgrade_benefits.transform.localPosition = defaultUpgradeBenefitsPosition - new Vector3(0, DefaultBenefitsLabelHight * (value - 1) / 2, 0);
        }
    }

    private void UpdateResourceRequirement()
    {
        // Starts from zero rows so entries from a previous building don't linger.
        resourceReq.Count =  0;
        Data_BuildingLevelUp result = GameData.Instance.FindBuildingLevelUpInList(building.GetBuildingType(), building.GetBuildingLevel() + 1);
        // With no level-up data for the next level, the time and item slots are hidden and the
        // grid stays empty.
        if (result == null)
        {
            time.gameObject.SetActiveRecursively(false);
            item.gameObject.SetActiveRecursively(false);
            return;
        }
        int num = 0;
        foreach (Enum_ResourceType type in Data_BuildingType.ResourceType)
        {
            int needNum = result.GetResource(type);
            if (needNum > 0)
            {
                resourceReq.Count = num + 1;
                resourceReq[num].Alpha = 1;
                resourceReq[num].text = Global_Func.FormatNumber(needNum);
                resourceReq[num].spriteName = Global_Func.GetResourceIcon(type);
                // Amounts the player can't cover yet are shown in red.
                resourceReq[num].color = GameData.Instance.mProtagonist.GetResource(type) < needNum ? Global_Func.red : Global_Func.number;
                num++;
            }
            // Checked after each type, so the loop stops as soon as four rows are filled.
            if (num >= MaxRequementResourceCount)
                break;
        }

        if (result.ItemID > 0)
        {
            if (!item.gameObject.active)
            {
                item.gameObject.SetActiveRecursively(true);
                item.Alpha = 1;
            }

            string key = GameData.GameLogic.mUser.mSession.GetItemKey(result.ItemID);
            // The icon name comes from the language table under a key built from the item key.
            string icon = GameData.Language[string.Format("ITEM_LANGUAGE_ICON_{0}", key)];

            item.spriteName = icon;
            item.text = result.ItemCount.ToString();
            int haveCount = GameData.GameLogic.mUser.mSession.HaveItemCount(result.ItemID);
            // Red when the player holds fewer than the required count.
            item.color = haveCount >= result.ItemCount  ? Global_Func.number : Global_Func.red;
        }
        else
        {
            if (item.gameObject.active)
            {
                item.gameObject.SetActiveRecursively(false);
            }
        }

        int durationTime = (int)(result.Duration);
        if (!time.gameObject.active)
        {
            time.gameObject.SetActiveRecursively(true);
        }
        time.Alpha = 1;
        // Formatted like the Time setter; while upgrading, UpdateUI overwrites it with the
        // remaining time.
        time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", durationTime / 3600, durationTime % 3600 / 60, durationTime % 60);
        req_table.Reposition();
    }



    public string RequireText
    {
        get
        {
            return require_resource.text;
        }
        set
        {
            require_resource.text = value;
        }
    }

    /// <summary>
    /// One benefits row, whose label is the component on the row object itself.
    /// </summary>
    class UpgradeBenefitsDesc : UITableItem
    {
        private UILabel benefits_label;

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            benefits_label = gameObject.GetComponent<UILabel>();
        }

        public string text
        {
            set
            {
                benefits_label.text = value;
            }
        }
    }
}
