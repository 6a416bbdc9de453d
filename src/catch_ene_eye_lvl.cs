/*
 * Runs a level goal built around an eye object. Once every victim has found the hero, a trap
 * object moves to its checkpoint and a fading marker appears over a chosen victim. Later checks
 * look for all eight cells around the eye to be filled by npc objects. Success sets fin1part,
 * hides the marker and queues the stage events, and a second stage event fires once
 * eye_generator_trigger opens. Update only animates the marker through control_vd, and only until
 * fin1part is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class catch_ene_eye_lvl : MonoBehaviour {
	public bool main_door_open;
	public obj TRAP;
	public obj EYE;
	public Transform vdT;
	public MeshRenderer vdMR;
	public float vd_phase;
	public float vd_alpha;
	public int hide_after;
	public obj vic_VD;
	public bool fin1part;
	public bool fin2part;
	
	public Transform eye_generator;
	public gate eye_generator_trigger;
	public AnimatedUV eye_UV;
	
	public bool check_powerUP;
	public obj modifer_door_blocker;
	public GameObject rezerv_powerUP;
	public List<GameObject> fin1partDESTROY = new List<GameObject>();

	 
	void Start () {
	
		// Starts the marker fully transparent until show_vd raises vd_alpha.
		vdMR.material.SetColor ("_TintColor",new Color(0.5f,0.5f,0.5f,0));
	}
	
	/// <summary>
	/// After every victim has found the hero, the trap opens and the indicator shows. Later calls
	/// check the eye ring instead, until it has been closed once. An empty VICTIMS list counts as
	/// all victims found.
	/// </summary>
	public void add_EV_check_catch_ene_eye_lvl(){
		if (!main_door_open){
			main_door_open = true;
			foreach (victim V in G.GAME.level.VICTIMS){
				if (!V.find_hero){
					main_door_open = false;
					break;
				}
			}
			if (main_door_open){
				open_trap();
				show_vd();
			}
		}else{
			if (!fin1part)
				check_catch_eye();
			
			// vd_alpha keeps falling by one per second after the marker fades, so from its start
			// of 3 it passes -15 about 18 seconds after the grow animation ends; the next call
			// then points the marker at a victim again.
			if (vd_alpha < -15 && !fin1part)
				show_vd();
			if (fin1part){
				// Hides the marker once. Zeroing vd_alpha before control_vd makes the tint
				// transparent if the grow animation had finished, and deactivating the object
				// keeps this block from repeating.
				if (vdT.gameObject.active){
					vd_alpha = 0;
					control_vd();
					vdT.gameObject.active = false;
				}
				if (eye_generator_trigger.opened && !fin2part){
					G.EV.add_EV("EV_lvl_eye_catch_fin2part", false);
					fin2part = true;
				}
			}
		}
		
		// Runs on every call whatever the door state. Once the hero's item in slot 1 has a
		// modifier, the blocker moves to its checkpoint cell and the reserve power-up is
		// destroyed; check_powerUP keeps this from repeating.
		if (!check_powerUP && G.GAME.level.heroO && G.GAME.level.heroS.items[1].modifer_count > 0){
			G.GAME.grid_remove_obj(modifer_door_blocker.Vto, modifer_door_blocker);
			modifer_door_blocker.transform.position = modifer_door_blocker.checkpoint_place;
			modifer_door_blocker.Vfrom =  modifer_door_blocker.checkpoint_place;
			modifer_door_blocker.Vto = modifer_door_blocker.checkpoint_place;
			G.GAME.grid_add_obj(modifer_door_blocker.Vto, modifer_door_blocker);
			G.EV.add_EV("EV_check_gates", false);
			Destroy(rezerv_powerUP);
			check_powerUP = true;
		}
	}
	
	public void control_vd(){
		if (vic_VD){
			// Keeps the marker half a unit ahead in z of the victim as it moves. If that victim is
			// in the strip below the eye (smaller z, x within 2), alpha is cut to 0.5 so the fade
			// starts at once.
			vdT.position = vic_VD.transform.position + new Vector3(0, 0, 0.5f);
			if (vd_alpha > 0.5f && vic_VD.Vto.z < EYE.Vto.z && Mathf.Abs(vic_VD.Vto.x - EYE.Vto.x) < 2)
				vd_alpha = 0.5f;
		}if (vd_phase > 0){
			// vd_phase runs from 0.01 to 1 in about 0.28 s, and the wobble shrinks with visible =
			// 1 - vd_phase. At vd_phase 0.5 the x scale is 1 - sin(126°)*0.15 ≈ 0.88 and the z
			// scale is 1 + 0.15 = 1.15; at 1 the scale is exactly (1,1,1).
			vd_phase = Mathf.Clamp01(vd_phase + Time.deltaTime * 3.5f);
			float visible = 1-vd_phase;
			vdT.localScale = new Vector3(1,1,1) - new Vector3(Mathf.Sin((visible - 0.15f) * 360 * Mathf.Deg2Rad), 0, Mathf.Cos((visible) * 360 * Mathf.Deg2Rad)) * visible * 0.3f;
		}
		// Clamp01 yields exactly 1, so this test passes once growth ends. The visible alpha stays
		// 0.5 while vd_alpha falls from 3 to 0.5, then fades out over half a second.
		if (vd_phase == 1){
			vd_alpha -= Time.deltaTime;
			vdMR.material.SetColor ("_TintColor",new Color(0.5f,0.5f,0.5f,Mathf.Clamp(vd_alpha, 0, 0.5f)));
		}
	}
	public void show_vd(){
		obj sig = null;
		foreach (victim V in G.GAME.level.VICTIMS){
			// Victims in the strip below the eye (smaller z, x within 3) are skipped. Among the
			// rest the largest z wins, and the first one found is kept on ties. With no candidate
			// the marker is left as it was.
			if (V.OBJ.Vto.z < EYE.Vto.z && Mathf.Abs(V.OBJ.Vto.x - EYE.Vto.x) <= 3){
			}else{
				if (!sig || (sig && sig.Vto.z < V.OBJ.Vto.z))
					sig = V.OBJ;
			}
		}
		if (sig){
			G.GAME.play_sound("victim_find_target", false, true);
			vic_VD = sig;
			vdT.position = vic_VD.Vto + new Vector3(0, 0, 0.5f);
			vic_VD.switch_stretch = 1;
			// A small positive phase starts the grow animation in control_vd; vd_alpha 3 holds the
			// marker fully shown for about 2.5 s before it fades.
			vd_phase = 0.01f;
			vd_alpha = 3f;
			vdMR.material.SetColor ("_TintColor",new Color(0.5f,0.5f,0.5f,Mathf.Clamp(vd_alpha, 0, 0.5f)));
			control_vd();
		}
	}
	
	
	
	/// <summary>
	/// Counts the eight cells around the eye at its height, four straight and four diagonal; any
	/// occupant with npc below 1 clears all_friendly. Only eight occupied cells, all with npc of 1
	/// or more, complete the stage, which queues pause, alert, pause and the stage event in that
	/// order.
	/// </summary>
	public void check_catch_eye(){
		int taken = 0;
		bool all_friendly = true;
		
		obj select;
		select = G.GAME.get_obj(EYE.Vto + new Vector3( 1, 0, 0), null);
		if (select){
			taken++;
			if (select.npc < 1)
				all_friendly = false;
		}
		select = G.GAME.get_obj(EYE.Vto + new Vector3(-1, 0, 0), null);
		if (select){
			taken++;
			if (select.npc < 1)
				all_friendly = false;
		}
		select = G.GAME.get_obj(EYE.Vto + new Vector3( 0, 0, 1), null);
		if (select){
			taken++;
			if (select.npc < 1)
				all_friendly = false;
		}
		select = G.GAME.get_obj(EYE.Vto + new Vector3( 0, 0,-1), null);
		if (select){
			taken++;
			if (select.npc < 1)
				all_friendly = false;
		}
		select = G.GAME.get_obj(EYE.Vto + new Vector3( 1, 0, 1), null);
		if (select){
			taken++;
			if (select.npc < 1)
				all_friendly = false;
		}
		select = G.GAME.get_obj(EYE.Vto + new Vector3(-1, 0,-1), null);
		if (select){
			taken++;
			if (select.npc < 1)
				all_friendly = false;
		}
		select = G.GAME.get_obj(EYE.Vto + new Vector3(-1, 0, 1), null);
		if (select){
			taken++;
			if (select.npc < 1)
				all_friendly = false;
		}
		select = G.GAME.get_obj(EYE.Vto + new Vector3( 1, 0,-1), null);
		if (select){
			taken++;
			if (select.npc < 1)
				all_friendly = false;
		}
		if (taken == 8 && all_friendly){
			G.EV.add_EV("EV_pause", false);
			G.EV.add_EV("EV_all_victim_allert", false);
			G.EV.add_EV("EV_pause", false);
			G.EV.add_EV("EV_lvl_eye_catch_fin1part", false);
			fin1part = true;
		}
	}
	
	public void open_trap(){
		// Removes the trap from its current grid cell before moving it, so the old cell is freed.
		// It is then re-added at checkpoint_place and a gate check is queued.
		G.GAME.grid_remove_obj(TRAP.Vto, TRAP);
		TRAP.transform.position = TRAP.checkpoint_place;
		TRAP.Vfrom = TRAP.checkpoint_place;
		TRAP.Vto = TRAP.checkpoint_place;
		G.GAME.grid_add_obj(TRAP.Vto, TRAP);
		G.EV.add_EV("EV_check_gates", false);
		
	}
	
	void Update(){
		// Animation stops once fin1part is set, because the marker has been hidden.
		if (!fin1part)
			control_vd();
	}
}
