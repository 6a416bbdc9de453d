/*
 * Turns a pointer held on an on-screen circle into integer X and Y axis values. start_circle and
 * end_circle set the circle flag, and LateUpdate recomputes both axes every frame from the pointer
 * direction relative to the pad's screen position.
 */
using UnityEngine;

public class d_pad : MonoBehaviour {

	public int Yaxe;
	public int Xaxe;
	
	/// <summary>
	/// Non-zero only on the frame the direction returned by G.get_arrow changes, like a button-down
	/// event.
	/// </summary>
	public int Yaxe_down;
	public int Xaxe_down;

	public Transform dpad_circle;
	public bool circle;
	public Transform dpad_light;

	public Vector3 old_dpad = new Vector3(); 

	public void start_circle()
	{
		if(Input.GetMouseButton(0))
		{
			circle = true;
			control_circle_dpad();
		}
	}
	public void end_circle()
	{
		circle = false;
		
	}

	/// <summary>
	/// Sets the held value and the down value together. The next LateUpdate overwrites both unless
	/// circle is active.
	/// </summary>
	public void set_Xaxe(int X)
	{
		Xaxe = X;
		Xaxe_down = X;
	}
	public void set_Yaxe(int Y)
	{
		Yaxe = Y;
		Yaxe_down = Y;
	}

	void LateUpdate () {

		control_circle_dpad();
	}
	
	// Update is called once per frame
	void Update () {
	

	}
	void control_circle_dpad () {

		dpad_light.gameObject.SetActive(false);
		// Releasing the mouse button ends the drag and clears all axes and old_dpad.
		if(circle && !Input.GetMouseButton(0))
		{
			Yaxe = 0;
			Xaxe = 0;
			
			Yaxe_down = 0;
			Xaxe_down = 0;

			old_dpad = new Vector3(); 

			circle = false;
		}

		if(circle  &&   Input.GetMouseButton (0)){

			Vector3 S = RectTransformUtility.WorldToScreenPoint(G.Cam, transform.position);

			Vector3 to_pos = (Input.mousePosition - S).normalized;

		Vector3 arrow = G.get_arrow(new Vector3(to_pos.x, 0, to_pos.y));

			Yaxe = Mathf.RoundToInt(arrow.z);
			Xaxe = Mathf.RoundToInt(arrow.x);
			
			if(old_dpad != arrow) 
			{
				Yaxe_down = Yaxe;
				Xaxe_down = Xaxe;
			}
			else
			{
				Yaxe_down = 0;
				Xaxe_down = 0;
			}
			old_dpad = arrow;
		
			dpad_light.gameObject.SetActive(true);
			// The highlight turns in 90° steps; if both components exceed 0.5, the later check
			// wins.
			if(arrow.x > 0.5f) dpad_light.localEulerAngles = new Vector3(0,0,-90); 
			if(arrow.x < -0.5f) dpad_light.localEulerAngles = new Vector3(0,0,90); 
			if(arrow.z < -0.5f) dpad_light.localEulerAngles = new Vector3(0,0,180); 
			if(arrow.z > 0.5f) dpad_light.localEulerAngles = new Vector3(0,0,0); 

		}
		else
		{
			Yaxe = 0; 
			Xaxe = 0;
			
			Yaxe_down = 0;
			Xaxe_down = 0;
			old_dpad = new Vector3(); 
		}
	}
}
