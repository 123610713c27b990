/*
 * Request to recruit a candidate knight at a cost. On success the territory records the recruit
 * and the UI refreshes. If the knight then appears in the global knight list, a recruit quest task
 * is added with that knight's level.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_RecruitKnight : RequestPackage
    {
        public RPC_C2GS_RecruitKnight()
        {
        }

        public int candidateKnight;
        public int cost;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            if (response.result == 0)
            {
                session.Territory.RecruitedKnight(candidateKnight);
                GameData.GameLogic.updatePlayerUI();
                // The lookup runs after RecruitedKnight, so the new knight is searched for under
                // its candidate ID.
                Data_Knight knight = GameData.Instance.mKnightList.Find((i) => { return i.ID == candidateKnight; });
                if (knight != null)
                {
                    QuestManager.Singleton.AddTask_Recruit(6, knight.Level);
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning("RPC_C2GS_RecruitKnight error = "+ response.result);
            }
        }
    }
}
