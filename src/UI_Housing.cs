/*
 * Displays a house or warehouse building's summary: how many buildings of its type exist and the
 * player's storage limit for its resource. The value labels are lined up after the wider caption,
 * and the benefit line shows the capacity the building adds, worded for houses or for resource
 * storage.
 */
using UnityEngine;

public class UI_Housing : UI_FormBase
{
    Transform summary;
    UILabel lbl_kingdom_building, kingdom_building, lbl_Population, Population;

    public override void OnCreate()
    {
        CreateBenefits(-50);

        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        summary = mNGUIPanel.transform.FindChild("summary");
        lbl_kingdom_building = summary.transform.FindChild("lbl_kingdom_building").GetComponent<UILabel>();
        kingdom_building = summary.transform.FindChild("kingdom_building").GetComponent<UILabel>();
        lbl_Population = summary.transform.FindChild("lbl_Population").GetComponent<UILabel>();
        Population = summary.transform.FindChild("Population").GetComponent<UILabel>();
    }

    public override void UpdateUIData()
    {
        int warehouseAdd = WarehouseBuilding.CalcLimitAdd();
        // A negative added capacity is shown as 0.
        if (warehouseAdd < 0)
            warehouseAdd = 0;
        var buildings = NewBuildingMgr.Mgr.GetBuildingByType(building.GetBuildingType());
        lbl_kingdom_building.text = string.Format("{0} {1}: ", GameData.Language["TEXTID_LABEL_Total"], GameData.Language[building.GetDisplayName()]);
        kingdom_building.text = buildings.Count.ToString();

        lbl_Population.text = string.Format(GameData.Language["TEXTID_LABEL_Warehouse_Total_Storage"], WarehouseBuilding.ResourceName) + ": ";
        Population.text = Global_Func.FormatNumber(GameData.Instance.mProtagonist.mData.GetResourceMaxLimit(WarehouseBuilding.ResourceType));

        // Both value labels are placed at the wider caption's width plus the first caption's x,
        // truncated to an int.
        float maxWidth = Mathf.Max(lbl_kingdom_building.Width(), lbl_Population.Width());
        maxWidth += lbl_kingdom_building.transform.localPosition.x;
        kingdom_building.transform.ChangePositionX((int)maxWidth);
        Population.transform.ChangePositionX((int)maxWidth);

        // Houses use the house-space wording; other warehouses name their resource and storage.
        if (building.GetBuildingType() == BuildingType.House)
        {
            SetBenefits(new string[] { string.Format("+{0} {1}", Global_Func.FormatNumber(warehouseAdd), GameData.Language["TEXTID_LABEL_Total_House_Space"]) });
        }
        else
        {
            SetBenefits(new string[] { string.Format("+{0} {1} {2}", Global_Func.FormatNumber(warehouseAdd), GameData.Language[WarehouseBuilding.ResourceName], GameData.Language["TEXTID_LABEL_Storage"]) });
        }
    }

    BuildingWarehouse WarehouseBuilding
    {
        get { return building as BuildingWarehouse; }
    }
}
