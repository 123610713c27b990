/*
 * An academy building whose visitor operation always returns false.
 */
using UnityEngine;

public class BuildingAcademy : BuildingSuper
{

	public override bool VisterOperate()
	{ 

		return false;
	}
}
