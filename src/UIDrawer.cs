using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws text on the screen with label prefabs: AddPrefab registers a prefab under an ID, and
/// DrawText shows a text at a screen point in an instance of the default font prefab, one
/// instance for each key, placed under the centre anchor. A text shows while it is drawn each frame.
/// </summary>
public class UIDrawer
{
    private static UIDrawer mSingleton;

    private readonly Dictionary<int, GameObject> mPrefabs = new Dictionary<int, GameObject>();

    private readonly Dictionary<string, UILabel> mTexts = new Dictionary<string, UILabel>();

    private readonly HashSet<UILabel> mDrawn = new HashSet<UILabel>();

    public int fontDefaultPrefabID;

    public int spriteDefaultPrefabID;

    public static UIDrawer Singleton
    {
        get
        {
            if (mSingleton == null)
            {
                mSingleton = new UIDrawer();
            }
            return mSingleton;
        }
    }

    public void AddPrefab(int id, GameObject prefab)
    {
        mPrefabs[id] = prefab;
    }

    /// <summary>
    /// Shows text centred at the screen point (x, y), pixels from the top-left corner.
    /// </summary>
    public void DrawText(string key, int x, int y, string text)
    {
        DrawText(key, x, y, text, 1f);
    }

    /// <summary>
    /// Shows text centred at the screen point (x, y) with the given alpha.
    /// </summary>
    public void DrawText(string key, int x, int y, string text, float alpha)
    {
        UILabel label;
        if (!mTexts.TryGetValue(key, out label))
        {
            GameObject obj = (GameObject)Object.Instantiate(mPrefabs[fontDefaultPrefabID]);
            obj.name = key;
            GameObject anchor = UIWindowManager.Singleton.AnchorObject[(int)UIWindowManager.Anchor.Center];
            if (anchor != null)
            {
                obj.transform.parent = anchor.transform;
            }
            label = obj.GetComponent<UILabel>();
            mTexts[key] = label;
        }
        label.gameObject.active = true;
        mDrawn.Add(label);
        label.text = text;
        label.alpha = alpha;
        label.transform.localPosition = new Vector3(x - Screen.width / 2f, Screen.height / 2f - y, 0);
    }

    /// <summary>
    /// Run once a frame before the texts are drawn: hides each text not drawn since the last run.
    /// </summary>
    public void HideUndrawnTexts()
    {
        foreach (UILabel label in mTexts.Values)
        {
            label.gameObject.active = mDrawn.Contains(label);
        }
        mDrawn.Clear();
    }
}
