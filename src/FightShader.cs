/*
 * Switches emission of descendants named Particle System_06 over a countdown that starts at life
 * seconds: off for the first quarter, on until 60 percent has passed, then off for good as the
 * component disables itself.
 */
using UnityEngine;

public class FightShader : MonoBehaviour
{
    public float time;

    public float life = 7;
    // Use this for initialization
    void Start()
    {
        this.time = this.life;
    }

    /// <summary>
    /// Walks the whole hierarchy below x: each level checks its direct children by name, then
    /// recurses into every child.
    /// </summary>
    void SearchTransform(Transform x,bool IsShow)
    {
        if (x!=null)
        {
            foreach (Transform child in x)
            {
                if (child.name == "Particle System_06")
                {
                    if(child.particleEmitter !=null)
                        child.particleEmitter.emit = IsShow;
                }
            }
        }
        foreach (Transform child in x)
        {
            SearchTransform(child, IsShow);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // With the default life of 7, emission turns on after 1.75 seconds and stops for good
        // after 4.2 seconds.
        this.life -= Time.deltaTime;

        if (this.life <= this.time)
        {
            if (life <= 0.75f * this.time)
            {
                if (life <= 0.4f * this.time)
                {
                    SearchTransform(this.gameObject.transform, false);
                    this.enabled = false;
                }else
                    SearchTransform(this.gameObject.transform, true);
            }
            else
                SearchTransform(this.gameObject.transform, false);
        }
    }
}
