// Stand-in for the NGUI toolkit: UICheckbox, a box that a click checks or clears.
using UnityEngine;

/// <summary>
/// A checked state that a click toggles. Each change, and the first frame (with startsChecked),
/// sends functionName ("OnActivate") with the state (a bool) to eventReceiver, which is the
/// checkbox's own object unless set. Before its first frame, setting isChecked sets startsChecked.
/// </summary>
public class UICheckbox : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public bool startsChecked = true;
    /// <summary>
    /// The root of the check box's group: checking a box unticks the other boxes under the root
    /// that have the same root, and a click does not untick a ticked one (unless optionCanBeNone).
    /// </summary>
    public Transform radioButtonRoot;
    public bool optionCanBeNone;

    private bool mChecked = true;
    private bool mStarted;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value);
        }
    }

    private void Start()
    {
        if (eventReceiver == null) eventReceiver = gameObject;
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    private void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }

    private void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
        }
        else if (mChecked != state)
        {
            if (radioButtonRoot != null && state)
            {
                foreach (UICheckbox box in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                {
                    if (box != this && box.radioButtonRoot == radioButtonRoot) box.Set(false);
                }
            }
            mChecked = state;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            {
                eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
