/*
 * Drives a selfie backdrop. prepare attaches it under the selfie root and shows the current hero's
 * skin. Update then moves the deep layers in a parallax driven by device tilt and gamepad input,
 * and the gamepad buttons can also flip the hero or take the shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class selfie_frame : MonoBehaviour {
	public bool flip_hero = false;
	public Color ft_lable_color;
	public List<Transform> deep = new List<Transform> ();
	
	public void prepare()
	{
		// The hero goes first, so it takes the first shift and scale factors in Update.
		deep.Insert (0, G.NUI.hero_selfie);
		transform.parent = G.NUI.selfie_root;
		transform.localPosition = new Vector3 (0,0,0);
		transform.localEulerAngles = new Vector3 (0,0,0);
		transform.localScale = new Vector3(1,1,1);
		
		G.NUI.hero_selfie.transform.localScale = new Vector3(1,1,1);
		// All of the hero's children are hidden, and then only the face child and the hero's
		// selfie skin are turned back on.
		foreach (Transform T in G.NUI.hero_selfie.transform) 
		{
			T.gameObject.active = false;
		}
		if(G.GAME.CHARS[G.PL.cur_hero].selfie_skin_face)
			G.NUI.hero_selfie.GetChild(0).gameObject.active = true;
		if(G.GAME.CHARS[G.PL.cur_hero].selfie_skin)
			G.GAME.CHARS[G.PL.cur_hero].selfie_skin.active = true;
		
		if(flip_hero)
			G.NUI.hero_selfie.transform.localScale = new Vector3(-1,1,1);
		else
			G.NUI.hero_selfie.transform.localScale = new Vector3(1,1,1);
		
		G.SC.ft_lable.color = ft_lable_color;
		
		promo_reset ();
	}
	
	Vector3 offset;
	float greater = 50;
	void OnEnable()
	{
		promo_reset();
		// The tilt at the moment the frame is enabled becomes neutral.
		offset = Input.acceleration;
	}
	
	void promo_reset()
	{
		foreach (Transform T in deep) 
		{
			T.localPosition = new Vector3(0,0,0);
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Factors run -1, 1, 3, 5 and so on. The first layer is not scaled, and the later ones
		// grow to 1.05, 1.15, 1.25.
		float scale_factor = -1;
		foreach (Transform T in deep) 
		{
			if(scale_factor>0)
				T.localScale = new Vector3(1,1,1)*(1+scale_factor*0.05f);
			
			scale_factor+=2;
		}
		
		Vector3 direction =  Input.acceleration - offset;
		if (G.GP.GPconnected)
		{
			// Because offset is re-based below, stick input adds up by 0.02 per frame until it
			// hits the clamp, and it stays there after release.
			direction += new Vector3(G.GP.myGP.GetAxis("move_horizontal"), G.GP.myGP.GetAxis("move_vertical"), 0) * 0.02f;
			if (G.GP.myGP.GetButtonDown("cancel"))
			{
				G.GAME.play_sound("throwing", true, true);
				G.SC.switch_hero_position();
			}
			if (G.GP.myGP.GetButtonDown("confirm"))
			{
				G.GAME.play_sound("photo_selfie", true, true);
				G.SC.shot ();
			}
		}
		float danger_zone = 0.2f;
		direction = new Vector3(
			Mathf.Clamp(direction.x, -danger_zone, danger_zone),
			Mathf.Clamp(direction.y, -danger_zone, danger_zone),
			0
		);
		// Re-basing drags the neutral point once the tilt passes the clamp. With offset 0 and a
		// tilt x of 0.5, direction clamps to 0.2 and offset becomes 0.3.
		offset = Input.acceleration - direction;
		direction *= -greater;
		// Layers shift by -1, 1, 3 and so on times direction, so the hero moves opposite to the
		// rest. A clamped input gives 10 units per factor.
		float shift_factor = -1;
		foreach (Transform T in deep) 
		{
			T.localPosition = Vector3.Lerp(T.localPosition, direction*shift_factor, Time.deltaTime*3.5f);
			shift_factor+=2;
		}
	}
	
}
