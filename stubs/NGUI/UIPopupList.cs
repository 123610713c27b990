// Stand-in for the NGUI toolkit: UIPopupList, a drop-down list of choices.
using UnityEngine;

/// <summary>
/// The chosen entry of a drop-down list, shown on textLabel. Each change sends functionName
/// ("OnSelectionChange") with the selection (a string) to eventReceiver.
/// </summary>
public class UIPopupList : MonoBehaviour
{
    public UILabel textLabel;
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";

    private string mSelectedItem;

    public string selection
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem != value)
            {
                mSelectedItem = value;
                if (textLabel != null) textLabel.text = value;
                if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                {
                    eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    private void Awake()
    {
        FindLabel();
    }

    private void Start()
    {
        FindLabel();
        // A selection made before the first frame is shown and sent again.
        if (!string.IsNullOrEmpty(mSelectedItem))
        {
            string s = mSelectedItem;
            mSelectedItem = null;
            selection = s;
        }
    }

    private void FindLabel()
    {
        // The label the list's prefab links: the first label below the list, else its child
        // "Label" (which a placeholder prefab creates on lookup).
        UILabel[] labels = GetComponentsInChildren<UILabel>();
        if (textLabel == null && labels.Length > 0) textLabel = labels[0];
        if (textLabel == null)
        {
            Transform label = transform.FindChild("Label");
            if (label != null) textLabel = label.GetComponent<UILabel>();
        }
    }
}
