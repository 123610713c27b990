/*
 * things added to the number
 * this should be add to target immediately
 * in update it floats upward and is destroyed at the height of 15
 */
 
using UnityEngine;
/// <summary>
/// Attach to a spawned number object; while visible it rises each frame and destroys itself once
/// its world y reaches 15.
/// </summary>
public class NumAutoHide : MonoBehaviour {
	public bool visible ;//is visible
	public float lift = 3.0f;//floating high
	public float alpha = 1.0f;//alpha
    /// <summary>
    /// Recursively fades this transform and every child; each material gets the shared alpha-blend
    /// shader so the alpha value takes effect.
    /// </summary>
    public void bSetAlpha(Transform tf,float alpha)
    {
        if(tf.gameObject.renderer!=null)
       {
           foreach(Material mm in tf.gameObject.renderer.materials)//one object can have more than one materials
           {
             mm.shader=GameData.GlobalData.AlphaBlend;//use blend alpha show fasde shader
             mm.color=new Color(mm.color.r,mm.color.g,mm.color.b,alpha);
           }
       }
       foreach(Transform t in tf)
       bSetAlpha(t,alpha);
    }
    //update to increase by frame
	public  void Update()
	{
		if(visible)
		{			
					// Rises 10 units per second, independent of frame rate; lift is not used here.
					gameObject.transform.Translate(Vector3.up * Time.deltaTime * 10);
			
				if(alpha < 0)
				alpha = 0;
				// With a start at y 0 the object lives about 1.5 seconds (15 / 10).
				if(gameObject.transform.position.y >=15)
				  Destroy(gameObject);
		}
	}
}
