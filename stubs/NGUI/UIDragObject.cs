// Stand-in for the NGUI toolkit: UIDragObject, which moves a target as the pointer drags.
using UnityEngine;

/// <summary>
/// Moves target by each drag movement (OnDrag), times scale per axis; on release (OnPress false)
/// with restrictWithinPanel it puts the target back inside its panel's clip area.
/// scrollWheelFactor is how far the mouse wheel drags.
/// </summary>
public class UIDragObject : MonoBehaviour
{
    public Transform target;
    public Vector3 scale = Vector3.one;
    public float scrollWheelFactor = 0f;
    public bool restrictWithinPanel = false;

    private void OnPress(bool pressed)
    {
        if (enabled && target != null && !pressed && restrictWithinPanel)
        {
            UIPanel panel = UIPanel.Find(target);
            if (panel != null) panel.ConstrainTargetToBounds(target, true);
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (enabled && target != null)
        {
            Vector3 pos = target.localPosition;
            pos.x += delta.x * scale.x;
            pos.y += delta.y * scale.y;
            target.localPosition = pos;
        }
    }

    private void OnScroll(float delta)
    {
        if (enabled && target != null && scrollWheelFactor != 0f)
        {
            Vector3 pos = target.localPosition;
            pos.x += delta * scrollWheelFactor * scale.x;
            pos.y += delta * scrollWheelFactor * scale.y;
            target.localPosition = pos;
        }
    }
}
