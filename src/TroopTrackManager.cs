/*
 * Keeps at most one track logic and one fight logic per knight ID, and creates them on request.
 * Every frame CallUpdate ticks each one, destroying and removing any that report finished.
 * CreateTroop turns a troop state into a start effect, then initialises the knight's track and
 * plays that effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class TroopTrackManager
{
    private List<TroopTrackLogic> m_logicList = new List<TroopTrackLogic>();
    private List<TroopFightLogic> m_fightList = new List<TroopFightLogic>();

    public void CallUpdate()
    {
		// The index only advances when nothing was removed, so RemoveAt does not skip the next
		// entry.
		for(int i = 0; i < m_logicList.Count; )
		{
			TroopTrackLogic logic = m_logicList[i];
			if (logic.CallUpdate())
			{
				logic.Destroy();
				m_logicList.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}

		for (int i = 0; i < m_fightList.Count; )
		{
			TroopFightLogic logic = m_fightList[i];
			if (logic.CallUpdate())
			{
				logic.Destroy();
				m_fightList.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
    }
    
    public void Init()
    {

	}

	/// <summary>
	/// Reuses the knight's existing track if there is one, re-initialising it with the new route.
	/// </summary>
	public void CreateTroop( int knightID, Data_Knight localKnightData, Vector3 destPos, Vector3 srcPos, float begintime, float duration, Enum_TroopState state )
	{
        TroopTrackLogic logic = CreateLogic( knightID );

		// 部队返回完成
		if (state == Enum_TroopState.ReturnComplete)
		{
			// This runs before Init, so it sees the target from an earlier Init of a reused track,
			// or the origin for a new one, which skips the number display.
			logic.PlayEffect( Enum_PlayTroopEffect.Finish );
		}

        // States other than the three below keep Default, which PlayEffect ignores and Init treats
        // as not returning.
        Enum_PlayTroopEffect effectState = Enum_PlayTroopEffect.Default;

        switch ( state )
        {
            case Enum_TroopState.Default:
                {
                    effectState = Enum_PlayTroopEffect.Return;
                    break;
                }
            case Enum_TroopState.FirstDispatch:
                {
                    effectState = Enum_PlayTroopEffect.Appear;
                    break;
                }
            case Enum_TroopState.SwitchingScene:
                {
                    effectState = Enum_PlayTroopEffect.Forward;
                    break;
                }
            default:
                break;
        }

        if( null != localKnightData )
        {
            logic.Init( destPos, srcPos, begintime, duration, localKnightData.Name + " Lv " + localKnightData.Level.ToString(), effectState );
        }
        else
        {
            // Without knight data the title is "Returning" only for a completed return, and empty
            // otherwise.
            logic.Init( destPos, srcPos, begintime, duration, state == Enum_TroopState.ReturnComplete ? "Returning" : string.Empty, effectState );
        }

        logic.PlayEffect( effectState );
	}

    /// <summary>
    /// If the knight already has a fight logic, it is left untouched and the arguments are ignored.
    /// </summary>
    public void CreateTroopFight( float begintime, int knightID, Vector3 destPos, float duration, int id )
	{
		TroopFightLogic fightLogic = LookupFight( knightID );
		if( null == fightLogic )
		{
			fightLogic = CreateFight( knightID );
			fightLogic.Init( destPos, begintime, duration, id );
		}
	}

	private TroopTrackLogic LookupLogic(int knightID)
	{
		return m_logicList.Find(item => item.KnightID == knightID);
	}
	
	/// <summary>
	/// Get-or-create, so there is never more than one track per knight ID.
	/// </summary>
	private TroopTrackLogic CreateLogic(int knightID)
	{
		TroopTrackLogic logic = LookupLogic(knightID);
        if ( logic == null )
        {
            logic = new TroopTrackLogic(knightID, GameData.GetSystemPrefabByName("Troops"));
            m_logicList.Add(logic);
        }
		
        return logic;
    }
	
	/// <summary>
	/// An unknown knight ID is ignored.
	/// </summary>
	public void ReleaseLogic(int knightID)
	{
        TroopTrackLogic logic = LookupLogic(knightID);
        if (logic == null)
        {
            return;
        }

        logic.Destroy();
        m_logicList.Remove(logic);
    }

    private TroopFightLogic LookupFight(int knightID)
    {
        return m_fightList.Find(item => item.KnightID == knightID);
    }

    private TroopFightLogic CreateFight(int knightID)
    {
        TroopFightLogic logic = LookupFight(knightID);
        if (logic == null)
        {
            logic = new TroopFightLogic();
            logic.KnightID = knightID;
            m_fightList.Add(logic);
        }
        
        return logic;
    }

    private void ReleaseFight(int knightID)
    {
        TroopFightLogic logic = LookupFight(knightID);
        if (logic == null)
        {
            return;
        }

        logic.Destroy();
        m_fightList.Remove(logic);
    }
}
