/****************************************
 * description： the fight logical area and fight time bar will update and draw here.
 ****************************************/
using UnityEngine;

public class TroopFightLogic
{
    private string m_title;
    private Vector3 m_position;//the position of the Message
    /// <summary>
    /// m_beginTime and m_duration are seconds on the SafeTime.ServerElapseTime scale, so the
    /// countdown and the finish test compare them with it directly.
    /// </summary>
    private float m_beginTime;
    private float m_duration;

    //the fight action template
    private GameObject m_fightAction;
    private GameObject m_fightFlag;

    private static int count = 0;

    //knight troop id
    public int KnightID { get; set; }

    //logical area id
    public int FightID { get; set; }

    //init fightLogic
    public void Init(Vector3 pos, float beginTime, float duration,int id)
    {
        // The title text is looked up once here and reused on every redraw.
        m_title = GameData.Language["TEXTID_LABEL_FinishBattle"];
        m_beginTime = beginTime;
        m_duration = duration;
        m_position = pos;

        GameObject fightingPrefab = GameData.GetSystemPrefabByName("Fighting");//battle action
        GameObject flag = GameData.GetSystemPrefabByName("Flag_03");//battle flag
        m_fightAction = UnityEngine.Object.Instantiate(fightingPrefab, pos, Quaternion.identity) as GameObject;
        // Half a grid cell, scaled by the building scale, is subtracted on both x and z.
        Vector3 flagPos = pos - new Vector3(FACESELECT.grdwid * 0.5f * NewBuildingMgr.mBuildingLocalScale, 0.0f, FACESELECT.grdwid * 0.5f * NewBuildingMgr.mBuildingLocalScale);//start from left down
        m_fightFlag = UnityEngine.Object.Instantiate(flag, flagPos, Quaternion.identity) as GameObject;
        // Parented to the action, so destroying the action also removes the flag.
        m_fightFlag.transform.parent = m_fightAction.transform;
        m_fightFlag.transform.position = flagPos;
        FightID = id;
    }

    //refresh the window of time value
    private void RefreshWindow()
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(this.m_position);
        Rect rectWindow = new Rect(0, 0, 150, 40);
        rectWindow.x = pos.x;
        // Screen points count y upward while GUI counts it downward from the top, so y is flipped
        // here with a 30 pixel shift.
        rectWindow.y =  Screen.height + 30 - pos.y;

        // Remaining seconds; with a duration of 3725 and no time elapsed, the label reads
        // 01:02:05.
        float delta = m_duration - (SafeTime.ServerElapseTime - m_beginTime);
        // Nothing is drawn once the time is used up.
        if (delta <= 0) return;

        int second = (int)delta % 60;
        int min = (int)(delta / 60);
        int hour = min / 60;
        min %= 60;

        string timeString = hour.ToString("D2") + ":" + min.ToString("D2") + ":" + second.ToString("D2");

        BuildingTipsManager.Current.DrawFinishBattle(string.Format("finishBattle{0}bg", this.FightID), (int)rectWindow.x, (int)rectWindow.y, 
            string.Format("{0}\n{1}", m_title, timeString));
    }

    //call for update
    public bool CallUpdate()
    {
        // Returns true once server time reaches begin plus duration, and until then redraws the
        // window on every call.
        if (SafeTime.ServerElapseTime < (this.m_beginTime + this.m_duration))
        {
            RefreshWindow();
            return false;//return false meaning not finish
        }

        return true;
    }

    //destroy
    public void Destroy()
    {
        // The null checks and the cleared fields let Destroy be called more than once.
        if (null != m_fightFlag)
        {
            GameObject.Destroy(m_fightFlag);
            m_fightFlag = null;
        }

        if (null != m_fightAction)
        {
            GameObject.Destroy(m_fightAction);
            m_fightAction = null;
        }
    }
}
