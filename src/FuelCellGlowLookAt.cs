/*
 * Turns the object to face the main camera each frame and swings alpha between about 0.3 and 0.8
 * at five units per second. Updates stop while the object is off screen.
 */
using UnityEngine;

public class FuelCellGlowLookAt : MonoBehaviour
{
	private float alpha;

	private float xf = 1f;

	private float maxv = 0.8f;

	private float minv = 0.3f;

	public void Update()
	{
		base.transform.LookAt(UnityEngine.Camera.main.transform);
		this.alpha += Time.deltaTime * this.xf * 5f;
		if (this.xf > 0f)
		{
			if (this.alpha > this.maxv)
			{
				this.xf = -1f;
			}
		}
		else if (this.alpha < this.minv)
		{
			this.xf = 1f;
		}
	}

	public void OnBecameVisible()
	{
		base.enabled = true;
	}

	public void OnBecameInvisible()
	{
		base.enabled = false;
	}
}
