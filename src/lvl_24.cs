/*
 * Runs a two-part cutscene. Until prepare_cutscene is called, the camera is pinned to
 * morf_trigger. That call starts a 2 s sequence that eases the camera onto gumster, fires frame,
 * sound and effect cues, then removes trigger and queues a hidden-enemy check. The second part
 * runs while EV_lvl_24_phase2 heads the event queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class lvl_24 : MonoBehaviour {
	public GameObject trigger;
	public obj gumster;
	public Transform morf_trigger;
	public Transform cactus;
	public obj[] cactuses;
	private bool cam_set_up = false;
	private float phase1 = -0.5f;
	
	private float phase2 = -0.5f;
	
	public AudioClip startsc;
	void Start () {
	}
	
	public void prepare_cutscene(){
		cam_set_up = true;
		gumster.AUV.setframe(10);
		// phase1 starts at exactly -0.5, which the Update test excludes, so this small step is
		// what starts the sequence.
		phase1 += 0.01f;
		G.NUI.click_sound();
		G.NUI.show_group("");
		G.GAME.play_AC(startsc);
		G.GAME.cam_shake = 1.25f;
	}
	
	void Update () {
		if (!cam_set_up)
			G.CamRoot.position = morf_trigger.position;
		if (phase1 > -0.5f && phase1 < 2){
			G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, gumster.transform.position, Time.deltaTime * 2); 
			float old_val = phase1;
			phase1 += Time.deltaTime;
			// Comparing the old and new values makes each cue fire only in the frame where its
			// time mark is crossed.
			if (phase1 >= 1 && old_val <= 1){
				gumster.AUV.setframe(0);
				gumster.switch_stretch = 1;
				G.GAME.play_sound("step_3");
			}
			if (phase1 >= 1.5f && old_val <= 1.5f){
				G.GAME.add_effect("blue_question", gumster.transform.position + new Vector3(0, 1, 0.5f));
				G.GAME.play_sound("victim_find_target");
			}
			// The phase1 < 2 test stops the block after this frame, so trigger is destroyed once.
			if (phase1 >= 2){
				Destroy(trigger);
				G.EV.add_EV("EV_check_hiden_ene", false);
			}
		}
		if (G.EV.EVS.Count > 0 && G.EV.EVS[0].name == "EV_lvl_24_phase2"){
			float old_val = phase2;
			// Runs at double speed from -0.5, so the first cue comes 0.25 s after the event
			// reaches the head of the queue.
			phase2 += Time.deltaTime*2f;
			if (phase2 >= 0 && old_val <= 0){
				gumster.switch_stretch = 1;
				G.GAME.add_effect("blue_alarm", gumster.transform.position + new Vector3(0, 1, 0.5f));
				G.GAME.play_sound("victim_find_target");
			}
			if (phase2 >= 1.25f && old_val <= 1.25f){
				gumster.AUV.setframe(8);
				gumster.switch_stretch = 1;
				G.GAME.play_sound("throwing");
				gumster.transform.localScale = new Vector3(1, 1, 1);
			}
			if (phase2 > 1.25f && phase2 < 2.25f){
				G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, cactus.position + new Vector3(2f, 0.0f, 2.0f), Time.deltaTime); 
				
				// phase2 - 1.25 goes from 0 to 1 across this half-second, carrying gumster from
				// its grid cell to just above the cactus.
				gumster.transform.position = Vector3.Lerp(gumster.Vto, cactus.position + new Vector3(0.5f, 0.5f, 0.5f), phase2-1.25f); 
			}
			if (phase2 >= 2.25f && old_val <= 2.25f){
				foreach (obj C in cactuses)
					C.switch_stretch = 1;
				G.GAME.play_sound("bloob_fall");
				// gumster is gone after this point; the 3.5 cue does not touch it.
				Destroy(gumster.gameObject);
			}
			if (phase2 >= 3.5f && old_val <= 3.5f){
				G.GAME.level.cinematic_mod = false;
				G.GAME.level.lvl.dont_dead_if_no_hero = false;
				// Replacing the queue drops EV_lvl_24_phase2 and everything behind it, which ends
				// this block. Only the enemy-eye check is then queued.
				G.EV.EVS = new List<events._events>();
				G.EV.add_EV("EV_check_ENES_EYE", false);
				G.NUI.show_group("game_level");
				G.NUI.tutor_move.active = true;
			}
		}
	}
}
