/*
 * Counts frames on each update and turns the count into an fps figure once per interval. It draws
 * that figure and a short-lived tip text through UIDrawer.
 */
using UnityEngine;

public class Debugger : MonoBehaviour
{
	public float updateInterval = 1f;

	public double lastTime;

	public int frames;

	public double fps;

	public bool drawOnTop = true;

	private float tipsTimer;

	private string tips;

	public string Tips
	{
		set
		{
			this.tips = value;
			// A tip stays on screen for five seconds after it is set.
			this.tipsTimer = 5f;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		this.tipsTimer -= Time.deltaTime;
		this.frames++;
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		if (realtimeSinceStartup > this.lastTime + this.updateInterval)
		{
			// This is the frame count over one interval: with updateInterval 1 it is frames per
			// second, with 2 it is frames per two seconds.
			this.fps = (double)this.frames;
			this.frames = 0;
			this.lastTime = (double)realtimeSinceStartup;
		}
	}

	private void OnGUI()
	{
		if (GameData.GlobalData.bShowFPS)
		{
			UIDrawer.Singleton.DrawText("bShowFPS", Screen.width / 2 + 330, 80, "FPS:" + this.fps.ToString("f2"));
		}
		if (this.tipsTimer > 0f)
		{
			if (this.drawOnTop)
			{
				UIDrawer.Singleton.DrawText("tipstext", Screen.width / 2, Screen.height / 4, this.tips);
			}
			else
			{
				UIDrawer.Singleton.DrawText("tipstext", Screen.width / 2, Screen.height * 3 / 4, this.tips);
			}
		}
	}
}
