/*
 * Fakes lightning while the UI shows the game_level group. At random intervals it brightens the
 * level's colour-theme materials and plays thunder, then lets the glow decay; outside that group
 * the timers pause.
 */
using UnityEngine;
using System;

public class lightning : MonoBehaviour {
	private float phase = 3;
	private float secondphase;
	private float light;
	
	private int thunder_sound = 0;
	public color_theme curCR;
	void OnEnable(){
		if (G.GAME && G.GAME.level.lvl)
			curCR = G.GAME.level.lvl.ColorTheme;
	}
	void Update () {
		if (G.NUI && G.NUI.cur_group=="game_level")
		{
			if (light > 0){
				light -= Time.deltaTime * 0.3f;
				if (light < 0)
					light = 0;
				// light falls by 0.3 per second. At light 0.3 most colours are scaled by 2.2 and
				// holes ground by 2.8, and because light is clamped to 0 before this runs, the
				// last frame writes the base colours back.
				float mm = (1+light*4f);
				
				
				curCR.MAT.water.SetColor ("_TintColor",  curCR.holes.water_color * mm); 
				curCR.MAT.C04.SetColor ("_TintColor", 			curCR.walls.C04* mm); 
				curCR.MAT.back.SetColor ("_Color", 			curCR.back.back* mm); 
				curCR.MAT.holes_ground.SetColor ("_TintColor",    curCR.holes.ground_color * (1+light * 6));
				curCR.MAT.shadow.SetColor ("_Color",Color.Lerp(curCR.shadows, curCR.back.back* mm, Mathf.Clamp01(light * 5)));
			}
			
			
			phase -= Time.deltaTime;
			if (phase < 0){
				phase = UnityEngine.Random.Range(5f,30f);
				light = UnityEngine.Random.Range(0.2f,0.35f);
				// Integer Random.Range excludes its top, so one time in five a second, brighter
				// flash follows 0.5 to 0.6 s later.
				if (UnityEngine.Random.Range(0,5)==0){
					secondphase = UnityEngine.Random.Range(0.5f,0.6f);
				}
				// Adds 1 or 2 and wraps past 3, so the clip number stays 1 to 3 and never repeats
				// twice running; for example, 3 + 2 = 5 becomes 2.
				thunder_sound += UnityEngine.Random.Range(1,3);
				if (thunder_sound > 3)
					thunder_sound -= 3;
				G.GAME.play_sound("thunder0"+thunder_sound);
			}
			
			if (secondphase > 0){
				secondphase -= Time.deltaTime;
				if (secondphase <= 0){
					light = 0.5f;
					G.GAME.play_sound("thunder04");
				}
			}
		}
		
		
		
	}
}
