/*
 * Spawns copies of named effects under the UI's centre anchor. Flying effects are tweened from a
 * start point to a destination, and the resource UI then flashes the matching icon. A single
 * instance, created lazily, is reached through Singleton. It keeps only the latest surround effect
 * in mDoober so that RemoveSurroundEffect can destroy it. Each Add method copies the effect
 * through GameData and NewBuildingMgr, parents it, and attaches AutoDie, either at once or in the
 * tween's finished callback.
 */
using UnityEngine;

/// <summary>
/// FlyEffect is attached, and ResourceUI is flashing
/// </summary>
public class FlyEffectManager
{
    private static FlyEffectManager mInstance;

    /// <summary>
    /// Holds only the newest surround effect, so a second AddSurroundEffect call replaces the
    /// reference and RemoveSurroundEffect destroys only that latest copy.
    /// </summary>
    public GameObject mDoober;

    public static FlyEffectManager Singleton
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new FlyEffectManager();
            }
            return mInstance;
        }
    }

        public void AddSurroundEffect(string resName)
        {
            GameObject resObj = GameData.GetEffectByName(resName);
            mDoober = NewBuildingMgr.Copy(resObj);
            mDoober.transform.parent = GameObject.Find("CenterAnchor").transform;
            UIToolkits.SetUILayer(mDoober, GameLayer.UIRoot);
            mDoober.transform.localPosition = new Vector3(0, 0, -30);
            // A Y scale of 0 flattens the effect, while X and Z are stretched to 240 each.
            mDoober.transform.localScale = new Vector3(240, 0, 240);
            mDoober.AddComponent<AutoDie>();
            mDoober.GetComponent<AutoDie>().life =3;
        }
     public void RemoveSurroundEffect()
        {
            Object.Destroy(mDoober);
        }
     public void AddEffect(Vector3 startPos, Vector3 destPos, float duration, string resName, FlyEffectType flyType)
     {
         GameObject resObj = GameData.GetEffectByName(resName);
         GameObject resDooberObject = NewBuildingMgr.Copy(resObj);
         // Positions set below are local to the object named "CenterAnchor", which is looked up by
         // name on every call.
         resDooberObject.transform.parent = GameObject.Find("CenterAnchor").transform;
         UIToolkits.SetUILayer(resDooberObject, GameLayer.UIRoot);
         resDooberObject.transform.localPosition = Vector3.zero;
         resDooberObject.transform.localScale = Vector3.one;
         resDooberObject.transform.localPosition = startPos;
         // A copied effect may already carry a tween; it is reused and Reset before from, to and
         // duration are assigned.
         AocTweenPosition tweenPos = resDooberObject.GetComponent<AocTweenPosition>();
         if (null == tweenPos)
         {
             tweenPos = resDooberObject.AddComponent<AocTweenPosition>();
         }
         tweenPos.Reset();
         tweenPos.from = startPos;
         tweenPos.to = destPos;
         tweenPos.duration = duration;
         tweenPos.Play(true);
         // The closure captures flyType and this copy, so each finished flight flashes its own
         // resource icon and then gives that copy a 0.8 life.
         tweenPos.CallWhenFinished = delegate()
         { 
             //call resourceui to flash
             UI_Main.ResourceUI.PlayIconAnime(flyType);
             resDooberObject.AddComponent<AutoDie>();
             resDooberObject.GetComponent<AutoDie>().life = 0.8f;
         };
     }
     public void AddEffectOnBuilding(GameObject obj, float duration, string resName)
     {
         GameObject resObj = GameData.GetEffectByName(resName);
         GameObject resDooberObject = NewBuildingMgr.Copy(resObj);
         // Unlike AddEffect, the copy is parented to the given object and no UI layer is set.
         resDooberObject.transform.parent = obj.transform;
         resDooberObject.transform.localPosition = Vector3.zero;
         resDooberObject.transform.localScale = Vector3.one;
         resDooberObject.transform.localPosition = Vector3.zero;
         AocTweenPosition tweenPos = resDooberObject.GetComponent<AocTweenPosition>();
         if (null == tweenPos)
         {
             tweenPos = resDooberObject.AddComponent<AocTweenPosition>();
         }
         tweenPos.Reset();
         // From and to are the same point, so no travel is requested; what matters is the finished
         // callback that adds AutoDie.
         tweenPos.from = Vector3.one;
         tweenPos.to = Vector3.one;
         tweenPos.duration = duration;
         tweenPos.Play(true);
         tweenPos.CallWhenFinished = delegate()
         {
             resDooberObject.AddComponent<AutoDie>();
             resDooberObject.GetComponent<AutoDie>().life = 0.8f;
         };
     }
    
}
