using UnityEngine;

/// <summary>
/// The progress tip over the player's building while it is being built or upgraded: its name,
/// progress bar and time left, kept over the building on screen.
/// </summary>
public class Tip_BuildingUpgrade : UIGameWindow
{
    protected UILabel lbl_name;

    protected UILabel lbl_time;

    protected UISlider slider_progress;

    private int mPlacedFrame;

    /// <summary>
    /// The building the tip is shown for.
    /// </summary>
    public BuildingSuper Building { get; private set; }

    public override void OnCreate()
    {
        base.OnCreate();

        lbl_name = this.GetChildComponent<UILabel>("lbl_name");
        lbl_time = this.GetChildComponent<UILabel>("lbl_time");
        slider_progress = this.GetChildComponent<UISlider>("slider_progress");
    }

    /// <summary>
    /// The building places the tip each frame while it upgrades; a tip not placed in the last
    /// frame hides (the upgrade completed or was cancelled, or the building is gone).
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (Time.frameCount > mPlacedFrame + 1)
        {
            HideWindow();
        }
    }

    public void Show(BuildingSuper building, string name)
    {
        Building = building;
        lbl_name.text = name;
    }

    /// <summary>
    /// Moves the tip over a world point and refreshes the progress of the upgrade.
    /// </summary>
    public void UpdatePosition(Vector3 worldPosition)
    {
        mPlacedFrame = Time.frameCount;
        Vector3 screen = Camera.main.WorldToScreenPoint(worldPosition);
        SetPosition(new Vector2(screen.x, Screen.height - screen.y));

        if (Building != null && Building.mUnion != null && Building.mUnion.mUpgrading != null)
        {
            BuildingUpgrading upgrading = Building.mUnion.mUpgrading;
            slider_progress.sliderValue = Mathf.Clamp01(upgrading.GetProgress());
            lbl_time.text = Global_Func.FormatTime(upgrading.GetLeftTime());
        }
    }
}
