/*
 * Plain data record holding a name, a level and a portrait string.
 */
using UnityEngine;

public class ScoutKnight
{
	public string name;
	public int level;
	public string portrait;
}
