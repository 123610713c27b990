/*
 * Plain data record holding only a building type value.
 */
using UnityEngine;

public class ScoutBuilding
{
	public BuildingType type;
}
