/*
 * Plain data record pairing a military type with a count kept as text.
 */
using UnityEngine;

public class ScoutMilitary
{
	public Enum_MilitaryType type;
	public string count;
}
