/*
 * Links a component to its building, and TMaterial pairs a shader with a material.
 */
using UnityEngine;
public class BuildingWork:MonoBehaviour
{
	 
	public BuildingSuper buildingPointer;
	public void Update()
	{
		
	}
} 

public class TMaterial
{
	public Shader shader;
	public  Material mat;
 
}
