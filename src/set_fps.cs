/*
 * Sets the frame-rate cap in Awake, then relays out the menu each time the screen aspect ratio
 * changes. Start caches the camera that Update resizes. When print_fps is on, Update also writes a
 * frame-rate estimate and the resolution into T about four times a second.
 */
using UnityEngine;
using System.IO.Compression;
using System;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class set_fps : MonoBehaviour {

	public bool print_fps;

	public int fps=60;
	public Text T;
	
	float updateRate = 4.0f;  // 4 updates per sec.
	float nextUpdate;
	int   frameCount; 

	// Use this for initialization
	
	void Awake () 
	{
		if(print_fps)
		{
			// While measuring, the cap is raised to 1000 so the counter is not held at the fps
			// value.
			Application.targetFrameRate = 1000;
		}
		else
		{
			Application.targetFrameRate = fps;
		}
		// Limits any single frame's Time.deltaTime to just under 0.05 s, so a stall cannot make
		// delta-time-driven motion jump further than that.
		Time.maximumDeltaTime = 0.0499f;
		
		if(!print_fps && T!=null)
		T.gameObject.active = false;
				

		
	}
	private Camera Cam;

	void Start () 
	{
		
		Cam = GetComponent<Camera>();

		nextUpdate = Time.time;
	}	

	private float old_aspect;
	

	
	[Serializable] public class _MAIN
	{
		public RectTransform
			levels,
			other,
			main;
			
			public AnimationCurve
			scale;
		public GameObject GAMELABLE;
	}
	
	public _MAIN MAIN;
	
	
	public float aspect;
	
		void Update () 
	{
		
		aspect = (float)Screen.width / (float)Screen.height;
		// old_aspect starts at 0, so the first Update always applies the layout, and later only a
		// change of shape reruns it. The size is 8.94 at 1.56 scaled by 0.645, for example
		// 8.94*0.645 ≈ 5.77, and about 5.10 at 16:9 (1.77).
		if(old_aspect != aspect)
		{
			//относительное масштабирование
			Cam.orthographicSize = 8.94f * (0.645f + (1.56f - aspect)*0.355f) ;
			
			//16)9=1.77
			//4)3=1.33
			if(aspect<1)
			{	
				// Portrait screens (aspect below 1) stack levels above other and hide the game
				// label; landscape places them side by side.
				MAIN.levels.localPosition = new Vector3(0f,135,0f);
				MAIN.other.localPosition = new Vector3(0f,-185,0f);
				MAIN.GAMELABLE.active = false;
			} 
			else
			{
				MAIN.levels.localPosition = new Vector3(190f,-35,0f);
				MAIN.other.localPosition = new Vector3(-190,-35,0f);
				MAIN.GAMELABLE.active = true;
			}
			MAIN.main.localScale = new Vector3(1,1,1) * MAIN.scale.Evaluate(aspect);
						
			
			old_aspect = aspect;
		}
		
		
		
		
		
		if(T!=null && print_fps) 
		{
			frameCount ++;
			// nextUpdate moves in fixed 0.25 s steps, so frameCount*4 estimates frames per second;
			// 15 frames counted in one window reads as 60.
			if(Time.time > nextUpdate ) {
				nextUpdate += 1/updateRate;
				T.text = "fps "+((int)(frameCount*updateRate)).ToString() + " size" + new Vector2(Screen.currentResolution.width,Screen.currentResolution.height ).ToString() +
					" / " + G.PL.default_resolution;
				frameCount = 0;
			}
		}
		
		
		
	}
}
