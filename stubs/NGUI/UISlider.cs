// Stand-in for the NGUI toolkit: UISlider, a bar whose value runs from 0 to 1.
using UnityEngine;

/// <summary>
/// A value from 0 to 1, snapped to numberOfSteps evenly spaced values when that is above 1.
/// Each change of the (snapped) value, and the first frame, sends functionName with the value
/// (a float) to eventReceiver.
/// </summary>
public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public int numberOfSteps = 0;

    private float mRawValue = 1f;

    public float sliderValue
    {
        get
        {
            float val = mRawValue;
            if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return val;
        }
        set { Set(value, false); }
    }

    private void Start()
    {
        Set(mRawValue, true);
    }

    private void Set(float input, bool force)
    {
        float val = Mathf.Clamp01(input);
        if (val < 0.001f) val = 0f;

        float prevStep = sliderValue;
        mRawValue = val;
        float nextStep = sliderValue;

        if (force || prevStep != nextStep)
        {
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            {
                eventReceiver.SendMessage(functionName, nextStep, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
