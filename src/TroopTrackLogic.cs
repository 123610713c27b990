/*
 * Drives the map display of one marching troop along a straight route. Init shortens the route,
 * picks effect and footprint prefab names from the knight's expedition action, and places and
 * rotates the flag object. PlayEffect then spawns the entry effects and, for Forward or Return,
 * lays out the footprint trail. CallUpdate runs every frame until server time reaches begin plus
 * duration: it moves the flag, swaps passed footprints for crossed ones, draws the countdown tip
 * and fades the flag. Every effect except Finish needs the flag that Init creates, and Destroy
 * tears down the flag, trail, action prefab and clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TroopTrackLogic
{
    /// <summary>
    /// Counts frame time up to mTime; on the first frame past it, it plays the Forward effect on
    /// its owner and returns true so the owner drops it.
    /// </summary>
    public class AutoAnimationStop
    {
        public float mTime;
        
        public float mTimepiece;

        public AutoAnimationStop()
        {
            
        }
        
        public TroopTrackLogic TroopLogic{ get; set; }

        public bool CallUpdate()
        {
            mTimepiece += Time.deltaTime;

            if (mTimepiece > mTime)
            {
                TroopLogic.PlayEffect(Enum_PlayTroopEffect.Forward);

                return (true);
            }

            return (false);
        }
    }

    /// <summary>
    /// World units between footprints; an 80-unit route gets 16 of them.
    /// </summary>
    private const float SpherePreDistance = 5f;
    /// <summary>
    /// Seconds for a full fade in or out, and also the remaining trip time at which the fade-out
    /// and Target effect begin.
    /// </summary>
    private const float m_alphaChangeDuration = 1.3f;

    /// <summary>
    /// Footprints in order from the source end; entries below m_passedPoint have already been
    /// replaced by crossed prefabs.
    /// </summary>
    private List<GameObject> m_sphereIDList = new List<GameObject>();

    public GameObject m_troopObj = null;
    private Vector3 m_targetPos = new Vector3();
    private Vector3 m_destPos = new Vector3();
	private Vector3 m_srcPos = new Vector3();
	private Vector3 m_direction = new Vector3();
    private Vector3 m_effectPos = new Vector3();
	private float m_beginTime = 0;
	private float m_duration = 0;
	/// <summary>
	/// Seconds per footprint, equal to duration divided by footprint count.
	/// </summary>
	private float m_preTime = 0;
    private int m_passedPoint = 0;

	private string m_title = string.Empty;

    private string m_effect;
    private string m_footPrint;
    private string m_footPrintAim;
    private string m_footPrintCross;
    
    private GameObject m_fightFlag = null;
    private int m_currentFightTroopID = 0;
    
	/// <summary>
	/// Clones the given prefab at the origin; Destroy removes the clone.
	/// </summary>
	public TroopTrackLogic( int knightID, GameObject obj )
	{
        KnightID = knightID;
      
        m_troopObj = GameObject.Instantiate( obj, new Vector3( 0, 0, 0 ), Quaternion.identity ) as GameObject;
	}

    /// <summary>
    /// Shared by all instances; each new trail takes the next value, so tip keys differ between
    /// trails.
    /// </summary>
    static int m_fightTroopID = 1000;
    public int KnightID { get; private set; }

    /// <summary>
    /// The route is pulled in 10 units at each end: src (0,0,0) and dest (100,0,0) become (10,0,0)
    /// and (90,0,0). m_targetPos keeps the unshortened destination for the finish and action
    /// effects.
    /// </summary>
    public void Init( Vector3 destPos, Vector3 srcPos, float beginTime, float duration, string title, Enum_PlayTroopEffect effectState )
	{
        m_targetPos = destPos;

		m_direction = destPos - srcPos;
		m_direction.Normalize();
		m_srcPos = srcPos + 10*m_direction;
		m_destPos = destPos - 10*m_direction;
		m_beginTime = beginTime;
		m_duration = duration;
		m_title = title;

        m_effectPos = m_targetPos + new Vector3( 0.0f, 8.0f, 0.0f );
        // Prefab names are only assigned when an expedition exists for this knight; otherwise the
        // effect and footprint names stay unset.
        Data_Expedition item = GameData.GameLogic.CurrentTerritory.FindExpedition( KnightID );
        if ( null != item )
        {
            if ( Enum_PlayTroopEffect.Return == effectState )
            {
                m_footPrint = "FootprintD";
                m_footPrintCross = "FootprintD_cross";
            }
            else
            {
                // The action is matched by name, ignoring case. A name with no
                // ExpeditionSchemaAction member makes Enum.Parse throw, and actions not listed
                // below leave the names unset.
                var state = (ExpeditionSchemaAction)Enum.Parse(typeof(ExpeditionSchemaAction), item.SchemaAction.ToString(), true);
                switch (state)
                {
                    case ExpeditionSchemaAction.Battle:
                        // 出征盾兵
                        m_effect = "Barrack_FootMan";
                        m_footPrint = "FootprintA";
                        m_footPrintCross = "FootprintA_cross";
                        break;
                    case ExpeditionSchemaAction.Build:
                        // 出征建造突击
                        m_effectPos -= new Vector3( 0.0f, 8.0f, 0.0f );
                        m_effect = "canbuilt_Knight";
                        m_footPrint = "FootprintB";
                        m_footPrintCross = "FootprintB_cross";
                        break;
                    case ExpeditionSchemaAction.DeDefense:
                        // 解除保护
                        m_effect = "Defence_walk";
                        m_footPrint = "FootprintC";
                        m_footPrintCross = "FootprintC_cross";
                        break;
                    case ExpeditionSchemaAction.Expedition:
                        // 征讨先锋
                        m_effectPos -= new Vector3( 0.0f, 8.0f, 0.0f );
                        m_effect = "Telescope_walk";
                        m_footPrint = "FootprintB";
                        m_footPrintCross = "FootprintB_cross";
                        break;
                    case ExpeditionSchemaAction.Scout:
                        // 侦察
                        m_effect = "Telescope";
                        m_footPrint = "FootprintA";
                        m_footPrintCross = "FootprintA_cross";
                        break;
                }
            }
        }
        m_footPrintAim = "FootprintAim";

        GameObject knight = GameData.GetSystemPrefabByName("Knight");
        if (null != knight)
        {
            // On a repeat Init the flag is reused and keeps its old x and z; only its rotation and
            // height are reset.
            if (null == m_fightFlag)
            {
                m_fightFlag = GameObject.Instantiate(knight, m_srcPos, Quaternion.identity) as GameObject;
            }

            // 朝向部队移动方向
            m_fightFlag.transform.rotation = Quaternion.LookRotation(m_direction) * Quaternion.LookRotation(Vector3.forward);
            // The height matches what SphereMove uses, so the flag does not jump when movement
            // starts.
            m_fightFlag.transform.position = new Vector3(m_fightFlag.transform.position.x, GameState.Instance.mCurGameArea.currentGameAreaHeight + 1.0f, m_fightFlag.transform.position.z);
        }

        // Every Init starts a fade-in from alpha 0.
        StartAutoAlpha(true);
    }

    /// <summary>
    /// Direction of the current fade: true fades in, false fades out.
    /// </summary>
    private bool m_isShow = true;

    public void PlayEffect( Enum_PlayTroopEffect effectState )
    {
        switch ( effectState )
        {
            case Enum_PlayTroopEffect.Appear:
                PlayTroopEffectAppear();
                break;
            case Enum_PlayTroopEffect.Forward:
                PlayTroopEffectForward();
                break;
            case Enum_PlayTroopEffect.Finish:
                PlayTroopEffectFinish();
                break;
            case Enum_PlayTroopEffect.Return:
                PlayTroopEffectReturn();
                break;
            case Enum_PlayTroopEffect.Target:
                PlayTroopEffectTarget();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the jump once and arms the stopper with the length of the flag's default clip, after
    /// which the stopper triggers Forward.
    /// </summary>
    private void PlayTroopEffectAppear()
    {
        if( null != m_fightFlag )
        {
            Global_Func.PlayEffect( "TroopEffect_01", 1.0f, m_fightFlag.transform.position, m_fightFlag.transform.rotation );

            m_fightFlag.animation[ "Jump" ].wrapMode = WrapMode.Once;
            m_fightFlag.animation.Play( "Jump" );
            
            // An existing stopper is reused with its timer reset, so a repeated Appear delays
            // Forward instead of queuing a second one.
            if( null == m_autoStop)
            {
                m_autoStop = new AutoAnimationStop();
                m_autoStop.TroopLogic = this;
            }
            
            m_autoStop.mTime = m_fightFlag.animation.clip.length;
            m_autoStop.mTimepiece = 0;
        }
    }

    private AutoAnimationStop m_autoStop;

    /// <summary>
    /// Ticked from CallUpdate; the stopper is dropped after firing so Forward plays once per
    /// Appear.
    /// </summary>
    private void UpdateAnimationStop()
    {
        if( null != m_autoStop)
        {
            if( m_autoStop.CallUpdate ())
            {
                m_autoStop = null;
            }
        }
    }

    private GameObject m_actionPrefab = null;

    /// <summary>
    /// Rebuilds the trail, spawns the action prefab at the effect position, attaches an effect to
    /// the flag and loops Run.
    /// </summary>
    private void PlayTroopEffectForward()
    {
        if( null != m_fightFlag )
        {
            CreateSpherePath();

            m_actionPrefab = GameObject.Instantiate( GameData.GetSystemPrefabByName( m_effect ), m_effectPos, Quaternion.identity ) as GameObject;

            GameObject effect = NewBuildingMgr.Copy( GameData.GetEffectByName( "TroopEffect_02" ) );
            effect.transform.rotation = m_fightFlag.transform.rotation;
            effect.transform.position = m_fightFlag.transform.position;
            effect.transform.parent = m_fightFlag.transform;

            m_fightFlag.animation.Play( "Run");
            m_fightFlag.animation[ "Run" ].wrapMode = WrapMode.Loop;
        }
    }

    private void PlayTroopEffectFinish()
    {
        if( null != m_troopObj )
        {
            // A target at the origin counts as unset and skips AddProcessedNumber.
            if( m_targetPos != new Vector3( 0, 0, 0 ) )
            {
                Global_Func.AddProcessedNumber( m_targetPos, 10 );
            }
            // Uses the clone's rotation rather than the flag's, so this works before Init has
            // created a flag.
            Global_Func.PlayEffect( "TroopEffect_03", 2, m_targetPos + new Vector3( 0, 5, 0 ), m_troopObj.transform.rotation );
        }
    }

    /// <summary>
    /// Same trail rebuild and looping Run as Forward, but with no action prefab.
    /// </summary>
    private void PlayTroopEffectReturn()
    {
        if( null != m_fightFlag )
        {
            CreateSpherePath();

            GameObject effect = NewBuildingMgr.Copy( GameData.GetEffectByName( "TroopEffect_04" ) );
            effect.transform.position = m_fightFlag.transform.position;
            effect.transform.parent = m_fightFlag.transform;
            effect.transform.rotation = m_fightFlag.transform.rotation;

            m_fightFlag.animation[ "Run" ].wrapMode = WrapMode.Loop;
            m_fightFlag.animation.Play( "Run" );
        }
    }

    private void PlayTroopEffectTarget()
    {
        if( null != m_fightFlag )
        {
            GameObject effect = NewBuildingMgr.Copy( GameData.GetEffectByName( "TroopEffect_05" ) );
            effect.transform.rotation = m_fightFlag.transform.rotation;
            effect.transform.position = m_fightFlag.transform.position;
            effect.transform.parent = m_fightFlag.transform;
        }
    }

	/// <summary>
	/// The footprint count is the floor of the distance divided by 5. For an 80-unit route that
	/// gives 16 prints at 5, 10 and so on up to 80 from the shortened source, and the last one is
	/// the aim marker. Under 5 units the count is 0, no prints are made and the float division
	/// gives an infinite m_preTime.
	/// </summary>
	private void CreateSpherePath()
	{
		if(null != m_sphereIDList)
		{
            m_sphereIDList.ForEach( item => { GameObject.Destroy( item ); } );
            m_sphereIDList.Clear();
		}

		Vector3 pos1 = m_destPos;
		Vector3 pos2 = m_srcPos;
		float dis = Vector3.Distance(pos1, pos2);
        int count = (int)(dis / SpherePreDistance);
		m_preTime = m_duration / count;

        Quaternion rot;
        rot = new Quaternion();
        // Footprints are turned from facing back to facing the travel direction, on top of each
        // prefab's own rotation.
        rot.SetFromToRotation(Vector3.back, m_direction);

		for(int i = 1; i <= count; ++i)
		{
            Vector3 pos = pos2 + m_direction * i * SpherePreDistance;
			Ray ray = new Ray(new Vector3(pos.x, 100, pos.z), -Vector3.up);
			RaycastHit hit;
            hit = new RaycastHit();
			Physics.Raycast(ray, out hit, 1000);

            GameObject footPrint = null;
            if( i != count )
            {
                footPrint = GameObject.Instantiate( GameData.GetSystemPrefabByName( m_footPrint ), new Vector3( pos.x, 1.0f, pos.z ), Quaternion.identity ) as GameObject;
            }
            else
            {
                footPrint = GameObject.Instantiate( GameData.GetSystemPrefabByName( m_footPrintAim ), new Vector3( pos.x, 1.0f, pos.z ), Quaternion.identity ) as GameObject;
            }

            footPrint.transform.rotation = rot * footPrint.transform.rotation;

			m_sphereIDList.Add(footPrint);
		}

		// A new trail starts with nothing crossed.
		m_passedPoint = 0;

        m_currentFightTroopID = m_fightTroopID++;
        // Re-arms the fade without resetting its start time or direction, so after a finished
        // fade-in the alpha clamps back to 1 on the next update.
        m_isTroopAutoAlpha = true;
	}

    /// <summary>
    /// Centres a 150x40 tip on the flag's screen point. Its y is flipped against Screen.height,
    /// because WorldToScreenPoint counts from the bottom, and shifted 30 pixels.
    /// </summary>
    private void RefreshWindow()
    {
        if (null == m_fightFlag)
        {
            return;
        }

        Vector3 pos = Camera.main.WorldToScreenPoint(m_fightFlag.transform.position);

        Rect rect = new Rect(0, 0, 150, 40);
        rect.x = pos.x - rect.width * 0.5f;
        rect.y = Screen.height + 30 - pos.y;

		float time = m_duration - (SafeTime.ServerElapseTime - m_beginTime);

        // This only fires while no fade is running. The fade-out it starts lasts the same 1.3 s,
        // so it normally runs once and ends with the trip.
        if (time <= m_alphaChangeDuration && !m_isTroopAutoAlpha)
        {
            StartAutoAlpha(false);
            PlayEffect(Enum_PlayTroopEffect.Target);
        }

		// For example, 3725.4 s gives second 5 and minute 62, which becomes hour 1 and minute 2,
		// shown as "01:02:05".
		int second = (int)(time % 60);
		int minute = (int)(time / 60);
		int hour = minute / 60;
		minute = minute % 60;
		string str = string.Format("{0}:{1}:{2}", hour.ToString("D2"), minute.ToString("D2"), second.ToString("D2"));

        // rect.x is pos.x minus 75, so adding 80 puts the tip 5 pixels right of the flag. The key
        // carries the trail ID.
        BuildingTipsManager.Current.DrawKnightMoveTip(string.Format("KnightMove{0}", m_currentFightTroopID), (int)rect.x + 80, (int)rect.y, m_title, str);
    }

    private bool m_isTroopAutoAlpha = false;
    private float m_startAlphaChangeTime = 0f;

    /// <summary>
    /// The fade is linear: alpha is elapsed/1.3 when fading in or 1 minus that when fading out, so
    /// 0.65 s into a fade-in gives 0.5. It clamps and stops at either end.
    /// </summary>
    private void RefreshAlpha()
    {
        if (m_isTroopAutoAlpha)
        {
            float deltaTime = SafeTime.ServerElapseTime - m_startAlphaChangeTime;
            float alphaValue = 0f;

            if (m_isShow)
            {
                alphaValue = deltaTime / m_alphaChangeDuration;
                if (alphaValue >= 1f)
                {
                    alphaValue = 1f;
                    m_isTroopAutoAlpha = false;
                }
            }
            else
            {
                alphaValue = 1f - deltaTime / m_alphaChangeDuration;
                if (alphaValue <= 0f)
                {
                    alphaValue = 0f;
                    m_isTroopAutoAlpha = false;
                }
            }

            SetKnightAlpha(alphaValue);
        }
    }

    private void SetKnightAlpha(float alphaValue)
    {
        SetAlpha(m_fightFlag.transform, alphaValue);
    }

    /// <summary>
    /// Recurses through the hierarchy and sets alpha on every material whose shader is not additive
    /// particles, switching each to the shared alpha-blend shader. An object with a particle
    /// emitter returns before recursing, so its children are skipped too.
    /// </summary>
    private void SetAlpha(Transform trans, float alphaValue)
    {
        if (trans.gameObject.renderer != null)
        {
            // Unity's materials property returns per-renderer instances, so shared material assets
            // are not changed.
            Material[] materials = trans.gameObject.renderer.materials;
            foreach (var m in materials)
            {
                if (trans.particleEmitter != null)
                {
                    return;
                }

                if (m.shader.name != "Particles/Additive")
                {
                    m.shader = GameData.GlobalData.AlphaBlend;
                    m.color = new Color(m.color.r, m.color.g, m.color.b, alphaValue);
                }
            }
        }

        foreach (Transform t in trans)
        {
            SetAlpha(t, alphaValue);
        }
    }

    public void StartAutoAlpha(bool isShow)
    {
        m_isTroopAutoAlpha = true;
        m_isShow = isShow;
        m_startAlphaChangeTime = SafeTime.ServerElapseTime;
    }

	/// <summary>
	/// Returns true once server time reaches begin plus duration, and the manager then destroys
	/// this object. Before the begin time the updates still run, but SphereMove leaves the flag
	/// where it is.
	/// </summary>
	public bool CallUpdate()
	{
        if (SafeTime.ServerElapseTime < m_beginTime + m_duration)
		{
			ChangeSphereColor();
			SphereMove();
            RefreshWindow();
            RefreshAlpha();

            UpdateAnimationStop();
			return false;
		}
		return true;
	}

	public void Destroy()
	{
		DestroySpherePath();

        GameObject.Destroy( m_troopObj );
        m_troopObj = null;
	}

	/// <summary>
	/// Footprint i is crossed once elapsed time is at least (i+1) times preTime. With a duration of
	/// 32 and 16 prints, preTime is 2, so at 5 s prints 0 and 1 are crossed. Each crossed print
	/// takes the old one's slot, position and rotation.
	/// </summary>
	private void ChangeSphereColor()
	{
		float passedTime = SafeTime.ServerElapseTime - m_beginTime;
		while(m_passedPoint < m_sphereIDList.Count)
		{
			if ((m_passedPoint + 1) * m_preTime > passedTime)
			{
				break;
			}

			GameObject sphere = m_sphereIDList[m_passedPoint];
			Vector3 pos = sphere.transform.position;
			Quaternion rot = sphere.transform.rotation;
			GameObject.Destroy( sphere );

            GameObject footPrint = GameObject.Instantiate( GameData.GetSystemPrefabByName( m_footPrintCross ), pos, rot ) as GameObject;

            m_sphereIDList[ m_passedPoint ] = footPrint;

            m_passedPoint++;
        }
	}

	/// <summary>
	/// Lerps by the elapsed fraction, so halfway through the duration the flag is at the midpoint
	/// of the shortened route, pinned to area height plus 1.
	/// </summary>
	private void SphereMove()
	{
		if (SafeTime.ServerElapseTime > m_beginTime &&
			SafeTime.ServerElapseTime < m_beginTime + m_duration)
		{
            Vector3 pos = Vector3.Lerp(m_srcPos, m_destPos, (SafeTime.ServerElapseTime - m_beginTime) / m_duration);
            pos.y = GameState.Instance.mCurGameArea.currentGameAreaHeight + 1.0f;
            if (null != m_fightFlag)
            {
                m_fightFlag.transform.position = pos;
            }
		}
	}
    
	/// <summary>
	/// Removes the flag, the action prefab and every footprint, and leaves the list empty for
	/// reuse.
	/// </summary>
	private void DestroySpherePath()
	{
        GameObject.Destroy( m_fightFlag );
        m_fightFlag = null;

        GameObject.Destroy( m_actionPrefab );
        m_actionPrefab = null;

        m_sphereIDList.ForEach( item => { GameObject.Destroy( item ); } );
        m_sphereIDList.Clear();
    }
}
