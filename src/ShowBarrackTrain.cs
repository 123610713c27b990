/*
 * Shows a troop model over a barrack while it trains and a completion effect when training ends.
 * ShowTrainingFPX starts the building animation and creates the model once. RemoveTrainingFPX
 * stops the animation and spawns the effect. OnGUI keeps resetting the model's alpha until the
 * effect's AutoDie life falls to 0.5 or below, then releases the model and disables this
 * component.
 */
using UnityEngine;

public class ShowBarrackTrain : MonoBehaviour
{
    public GameObject Barrack;

    public GameObject CreateBarrackTrainCompleteEffectObj;

    public BuildingType BarrackType;

    public bool mIsShow = false;

    public BuildingSuper m_barrackBuilding = null;

    private BuildingSuper mBuildingSuper = new BuildingSuper();
    public void OnGUI()
    {
        if (null == this.gameObject)
        {
            return;
        }
        if (null != this.Barrack)
        {
            // Runs on every GUI event, so the model's alpha is reset over and over while it is
            // shown.
            mBuildingSuper.ResetAlpha(Barrack.transform);
            if (null != CreateBarrackTrainCompleteEffectObj)
            {
                // AutoDie is added in RemoveTrainingFPX, so this lookup relies on the effect
                // having been created there.
                if (CreateBarrackTrainCompleteEffectObj.GetComponent<AutoDie>().life <= 0.5)
                {
                    Destroy();
                    this.GetComponent<ShowBarrackTrain>().enabled = false;
                }
            }
        }
    }
    public void ShowTrainingFPX()
    {
        if (m_barrackBuilding != null)
        {
            m_barrackBuilding.StartAnimation();
        }
        if (null == this.Barrack)
        {
            switch (this.BarrackType)
            {
                case BuildingType.ArcheryRange:
                    {
                        // The model prefab depends on BarrackType, and only these three building
                        // types create one.
                        this.Barrack = DynamicTerrain.CreateObj("Barrack_Archers", ModelType.GameObject);
                        break;
                    }
                case BuildingType.Barracks:
                    {
                        this.Barrack = DynamicTerrain.CreateObj("Barrack_FootMan", ModelType.GameObject);
                        break;
                    }
                case BuildingType.Stables:
                    {
                        this.Barrack = DynamicTerrain.CreateObj("Barrack_Sowar", ModelType.GameObject);
                        break;
                    }
                default:
                    break;
            }
            this.Barrack.transform.parent = this.transform;
            this.Barrack.transform.position = this.gameObject.transform.position;
            // Placed 8 units above the building after parenting, so it moves with the building.
            this.Barrack.transform.position += new Vector3(0, 8, 0);
            mBuildingSuper.STM(Barrack);
        }

        if (null != this.Barrack)
        {
            mBuildingSuper.ResetAlpha(Barrack.transform);
        }
    }

    public void RemoveTrainingFPX()
    {
        // The cast to object compares references, so the animation keeps running while this
        // building is the selected one.
        if (m_barrackBuilding != null && (object)m_barrackBuilding != (object)NewBuildingMgr.Mgr.GetSelectBuilding())
        {
            m_barrackBuilding.StopAnimation();
        }
        // Created at most once while the field still holds an effect, and placed at the model's
        // position and rotation.
        if (null != this.Barrack && CreateBarrackTrainCompleteEffectObj == null)
        {
            this.CreateBarrackTrainCompleteEffectObj = DynamicTerrain.CreateObj("BarrackTrainComplete", ModelType.Effect);
            this.CreateBarrackTrainCompleteEffectObj.AddComponent<AutoDie>();
            this.CreateBarrackTrainCompleteEffectObj.transform.position = this.Barrack.transform.position;
            this.CreateBarrackTrainCompleteEffectObj.transform.rotation = this.Barrack.transform.rotation;
        }
    }

    public void Destroy()
    {
        if (this.Barrack != null)
        {
            DynamicTerrain.ReleaseObj(this.Barrack);
            this.Barrack = null;
        }
        this.mIsShow = false;
    }
}
