/*
 * Plain data record pairing a resource type with a count kept as text.
 */
using UnityEngine;

public class ScoutResource
{
	public Enum_ResourceType type;
	public string count;
}
