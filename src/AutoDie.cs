//------------------------------------------------------------------------------------------
using UnityEngine;
//------------------------------------------------------------------------------------------
public class AutoDie : MonoBehaviour
{
//------------------------------------------------------------------------------------------
	public float life = 2;

//------------------------------------------------------------------------------------------

	// Update is called once per frame
	public void Update ()
	{
		// Subtracts the seconds since the last frame, so life counts down in seconds at any frame
		// rate; with the default of 2 the object lasts about two seconds.
		life -= Time.deltaTime;

		if(life < 0)
		{
			// Destroys the whole GameObject this component sits on, not just the component; Unity
			// carries out the destroy after the current update loop.
			GameObject.Destroy(this.gameObject);
		}
	}

//------------------------------------------------------------------------------------------

}
