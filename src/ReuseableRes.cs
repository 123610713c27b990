/*
 * Base for pooled resources; subclasses override update, completion, cloning and loading.
 */
using UnityEngine;

public class ReuseableRes
{
	public float freeStateStartTime;
	public bool bFree;
	
	public string Name;
	
	public virtual void Update ()
	{
		
	}
	
	public virtual bool IsFinish ()
	{
		return false;
	}
	
	public virtual ReuseableRes Clone()
	{
		return null;
	}
	
	public virtual void LoadRes ()
	{
		
	}
}
