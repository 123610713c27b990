/*
 * Holds display flags, a shader and a font that persist across scene loads.
 */
using UnityEngine;

public class GlobalData : MonoBehaviour {

    public Shader AlphaBlend;

    public bool bShowFPS = false;
    public bool bShowGrid = false;
    public bool bEditGrid = false;
    public Font font18;

    void Awake()
    {
        // Without this, loading another scene would destroy it and reset the flags.
        DontDestroyOnLoad(this);
    }

}
