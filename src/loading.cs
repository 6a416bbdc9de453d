using UnityEngine;

public class loading : MonoBehaviour {
	public UnityEngine.UI.Image IM;
	private float phase = 1;
	public int fps = 60;
	void Awake(){
		Application.targetFrameRate = fps;
		// Each frame's deltaTime is capped near 0.05 s, so the time-driven phases elsewhere never
		// jump further in one frame.
		Time.maximumDeltaTime = 0.0499f;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		IM.color = new Color(IM.color.r, IM.color.g, IM.color.b, phase);
		// The fade counts frames, not time: about 29 frames, roughly half a second at 60 fps.
		phase = Mathf.Clamp01(phase-0.035f);
		
		if (phase == 0)
			Application.LoadLevel("GAME");
	}
}
