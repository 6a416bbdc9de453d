/*
 * Turn-based grid enemy AI driven by start_phase and end_phase. Start registers the enemy in
 * level.ENES, clones its aim into AIMS, and hides the mesh while show_after still holds objects.
 * start_phase skips enemies far from the camera and defers to isboss when set. Otherwise it
 * patrols when not alarmed, or chases the target by one grid step. end_phase then either fires a
 * queued attack or reruns the alarm check and plays its effect. check_alarm keeps a decaying
 * counter and the closest target.
 */
using UnityEngine;
using System.Collections.Generic;

public class ene : MonoBehaviour {
	
	/// <summary>
	/// Alarm countdown: set to 5 on first sighting and lowered by one per check_alarm call. It is
	/// held at 2 while the target is within 3.1 on both axes, and dropped to 0 when there is no
	/// target.
	/// </summary>
	public int alarmed;
	public Transform target;
	internal obj OBJ;
	public bool floating_patrol_range;
	
	
	[System.Serializable]
	public class _anim
	{
		public int stay;
		public int fall;
		public int walk;
		public int veloc;
		public int attack;
		public float attack_speed = 1;
		public float start_attack_time = 0.1f;
		public AnimationCurve attack_curve;
		public string attack_sound;
		public string attak_effect = string.Empty; 
		
	}
	
	internal bool wait_attak;
	internal bool wait_alarm;
	 
	[SpaceAttribute(10)]
	public aim AIM;
	public bool bang_attak;
	public GameObject sucker_morph;
	
	public bool fall_rnd_place = true;
	[Range(1, 10)]
	public int alarm_range = 3;
	[Range(0, 10)]
	public int patrol_range = 1;
	public bool use_patrol_range = true;
	public int damage = 1;

	public bool shooting_aiming;

	public List<GameObject> show_after = new List<GameObject>();

	public boss isboss;

	/// <summary>
	/// Set in start_phase for enemies far from the camera, so the matching end_phase does nothing
	/// either.
	/// </summary>
	bool skip_end_phase;

	public string dead_trail = "bloob_trail";

		internal float event_phase;


	public bool cinematic;

	public ene._anim anim;

	// Use this for initialization
	void Start () {
		if(!G.GAME.level.ENES.Contains(this)) G.GAME.level.ENES.Add (this);
		
		OBJ = transform.GetComponent<obj>();

		if(AIM)
		{
			// The serialized AIM is replaced by an inactive clone placed under the same parent,
			// with root pointing back to this enemy.
			AIM = (Instantiate(AIM.gameObject, transform.position, Quaternion.identity) as GameObject).GetComponent<aim>();
			AIM.gameObject.SetActive(false);
			AIM.transform.parent = transform.parent;
			AIM.npc = -1;
			AIM.root = transform;
			
			if(!G.GAME.level.AIMS.Contains(AIM)) G.GAME.level.AIMS.Add (AIM);
		}

		// Null or destroyed entries are dropped first, so only live objects keep the enemy hidden.
		show_after.RemoveAll(GO => GO == null);
		if(show_after.Count>0)
		{
			OBJ.hide_from_get_obj = true;
			OBJ.enable_meshrender(false);
		}
	
	}

	void Update () {

		// While cinematic and visible, the camera root eases toward this enemy's target cell.
		if(cinematic && show_after.Count == 0 && OBJ.hit_meshs[0].enabled)
		{
			G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, OBJ.Vto, Time.deltaTime*3);
		}

	}

	public void walk_anim () {

		float X = 0;
		float Z = 0;
		float coff = 0;

		if(G.EV.EVS.Count>0)
		{
			// coff goes from 1 to 0 as the first event's phase goes from 0 to 1, and it squashes
			// the first child. For example, phase 0.5 moving in +z gives X = sin(63°) ≈ 0.89 and Z
			// = 0, so scale x ≈ 1 - 0.89*0.5*0.3 ≈ 0.87.
			coff = 1- G.EV.EVS[0].phase; 

			if(OBJ.Vfrom.z<OBJ.Vto.z) 
			{
				X = Mathf.Sin((coff -0.15f)*180 * Mathf.Deg2Rad);
				Z = Mathf.Cos(coff *180 * Mathf.Deg2Rad);
			}
			if(OBJ.Vfrom.z>OBJ.Vto.z) 
			{
				X = -Mathf.Sin((coff -0.15f)*180 * Mathf.Deg2Rad);
				Z = -Mathf.Cos(coff *180 * Mathf.Deg2Rad);
			}
			if(OBJ.Vfrom.z==OBJ.Vto.z) 
			{
				X = Mathf.Cos((coff - 0.25f)*180 * Mathf.Deg2Rad);
				Z = Mathf.Sin((coff*0.75f - 0.25f)*180 * Mathf.Deg2Rad)*0.5f;
			}
		}

		transform.GetChild(0).localScale = new Vector3(1,1,1) - new Vector3(X,0,Z)*coff*0.3f;

		// The walk frame shows only in the middle of the move, for phase between 0.2 and 0.8.
		if(G.EV.EVS.Count>0 && G.EV.EVS[0].phase > 0.2f  &&  G.EV.EVS[0].phase < 0.8f) OBJ.AUV.frame = anim.walk;
		else OBJ.AUV.frame = anim.stay;

		OBJ.AUV.setframe ();

	}
	public void veloc_anim () {

		// && binds tighter than ||, so veloc shows during the first 90% of the event or while a
		// life-enabled object has life below 1.
		if(G.EV.EVS.Count>0 && G.EV.EVS[0].phase < 0.9f || OBJ.life_enable && OBJ.life<1) OBJ.AUV.frame = anim.veloc;
		else OBJ.AUV.frame = anim.stay;
		
		OBJ.AUV.setframe ();
		
	}


	public void start_phase () {

		skip_end_phase = false;

		float range =  15;
		// More than 15 units from CamRoot on either x or z skips this turn.
		if(Mathf.Abs(G.CamRoot.position.x-(transform.position.x )) > range || Mathf.Abs(G.CamRoot.position.z -transform.position.z) > range)
		{
			skip_end_phase = true;
		}


		bool wait_start_to_door = false;
		if(G.GAME.level.heroS && G.GAME.level.heroS.hit_door) wait_start_to_door = true;
		
		if(!skip_end_phase && !OBJ.skip_this_AI)
		{
		
		
		if(show_after.Count==0 && isboss) isboss.start_phase ();

		if(show_after.Count==0 && !isboss)
		{
		
		// With skip_AI_start set, only alarmed enemies act.
		if(!G.GAME.skip_AI_start || (G.GAME.skip_AI_start  && alarmed > 0))
		{
			if(AIM) AIM.gameObject.SetActive(false);

			// While the hero is at a door, the alarm is not re-checked, but the enemy still moves.
			if(!wait_start_to_door )if(AIM){check_alarm();}

			if(alarmed >0 &&  AIM) 
			{
				AIM.transform.position = transform.position;
				AIM.show_aim();
			}
			
			if(alarmed ==0)
			{
				go_patrol();
			}
			else
			{
				// An aimed target queues the attack for end_phase and keeps the enemy in place; a
				// sucker_morph enemy also queues a morph event.
				if(AIM && AIM.check_aimed(target))
				{	

					if(sucker_morph) G.EV.add_EV_sucker_morphing(this);
					wait_attak = true;
				}
				else
				{

					wait_attak = false;

					// Shooting enemies always step directly; others choose a direct step or A*
					// with equal odds.
					if(shooting_aiming || Random.Range(0, 2) == 0) //usual atacking
					{
						Vector3 TO = (target.GetComponent<obj>().Vfrom - transform.position).normalized;
						
						if(shooting_aiming)
						{
							obj TOB = target.GetComponent<obj>();
							
							// When the offset on one axis is between 0.2 and 1.2, the shooter
							// steps along that axis to line up with the target.
							if(Mathf.Abs(TOB.Vto.x - transform.position.x) < 1.2f) 
							{
								if(Mathf.Abs(TOB.Vto.x - transform.position.x) > 0.2f)	
								TO = (new Vector3(TOB.Vto.x, TOB.Vto.y, transform.position.z) - transform.position).normalized;
							}
							if(Mathf.Abs(TOB.Vto.z - transform.position.z) < 1.2f) 
							{
								if(Mathf.Abs(TOB.Vto.z - transform.position.z) > 0.2f)	
								TO =	 (new Vector3(transform.position.x, TOB.Vto.y, TOB.Vto.z) - transform.position).normalized;
							}
						}
						
						Vector3 arrow = G.get_arrow(TO);
						
						// A blocked step falls back to a random step, and to staying put if that
						// is also blocked.
						if(!G.GAME.get_obj(OBJ.Vfrom + arrow, OBJ))
						{
							OBJ.Vto = OBJ.Vfrom + arrow;
						}
						else{
							
							OBJ.Vto = OBJ.Vfrom + G.rnd_arrow();
							
							if(G.GAME.get_obj (OBJ.Vto, OBJ))
							{
								OBJ.Vto = OBJ.Vfrom ;
							}
							
						}
					}
					else //использовать a*
					{
						
						Vector3 TO = G.GAME.astar(OBJ.Vfrom, target.GetComponent<obj>(), 10);
						// The A* result is used only when its x is above -1 and the cell is free.
						if(TO.x > -1 && !G.GAME.get_obj(TO, OBJ)) OBJ.Vto = TO;
						
					}
					

					
				}
			}
			
			// A move out of the world cancels itself, on patrol as in a chase.
			if(G.GAME.out_of_world(OBJ.Vto)) OBJ.Vto = OBJ.Vfrom;
			
			
			
			// The grid is updated only for an actual move.
			if(OBJ.Vto != OBJ.Vfrom) G.GAME.grid_move_obj (OBJ.Vfrom, OBJ.Vto, OBJ);
		}
		
			}
		}
	}

	public void end_phase () {
		
		if(!skip_end_phase && !OBJ.skip_this_AI)
		{
			
		if(show_after.Count==0 && isboss) isboss.end_phase ();

		if(show_after.Count==0 && !isboss)
		{
			if(wait_attak )  // мы будем простреливать 
			{
				// The attack fires only if a target remains; wait_attak is cleared either way.
				if(target) G.EV.add_EV_ene_attak(this, target.GetComponent<obj>());
				
				wait_attak = false;
			}
			else
			{
				if(AIM){check_alarm();}
				// check_alarm sets wait_alarm on a new sighting, so the effect and sound play once
				// per alarm.
				if(wait_alarm) 
				{ 
					G.GAME.add_effect("red_alarm", transform.position + new Vector3(0,1,0),1);
					G.GAME.play_sound("jelly_alarm",false, true);
					OBJ.switch_stretch = 1;
					wait_alarm = false;
				}
				if(alarmed >0 &&  AIM)  AIM.show_aim();
			}
		}
		}
		// skip_this_AI lasts a single turn and is cleared even on skipped turns.
		OBJ.skip_this_AI = false;
	}

	/// <summary>
	/// Same alarm pass as end_phase without the attack branch, for visible non-boss enemies.
	/// </summary>
	public void after_hider () {
		
		if(show_after.Count==0 && !isboss)
		{
			if(AIM){check_alarm();}
			
			if(wait_alarm) 
			{ 
				G.GAME.add_effect("red_alarm", transform.position + new Vector3(0,1,0),1);
				G.GAME.play_sound("jelly_alarm",false, true);
				OBJ.switch_stretch = 1;
				wait_alarm = false;
			}
			if(alarmed >0 &&  AIM)  AIM.show_aim();
		}
	}
	

	public void go_patrol () {

		if(use_patrol_range)
		{
			Vector3 range_point = OBJ.Vstart;
			// Picks a point in a random direction from Vstart, at 1 to patrol_range steps;
			// patrol_range 3 gives 1, 2 or 3. The enemy steps toward it only when the point is
			// more than 0.5 away.
			if(patrol_range >0) range_point = OBJ.Vstart + G.rnd_arrow()*(Random.Range(1, patrol_range + 1));
		
			if( (range_point - transform.position).magnitude > 0.5f)
			{
				Vector3 TO = (range_point - transform.position).normalized;
				Vector3 arrow = G.get_arrow(TO);
				OBJ.Vto = OBJ.Vfrom + arrow;
		
				if(G.GAME.get_obj (OBJ.Vto, OBJ))
				{
					OBJ.Vto = OBJ.Vfrom + G.rnd_arrow();
				}
			}
		}
		else
		{
			OBJ.Vto = OBJ.Vfrom + G.rnd_arrow();
		}

		// A target cell that is still occupied cancels the move.
		if(G.GAME.get_obj (OBJ.Vto, OBJ))
		{
			OBJ.Vto = OBJ.Vfrom ;
		}
	}

	/// <summary>
	/// Returns true only when the alarm has just begun (0 to above 0) or just ended (1 to 0).
	/// </summary>
	public bool check_alarm () {

		int old_alarmed = alarmed;
		
		if(alarmed>0) alarmed --;
		if(alarmed<1)  target = null;
		
		foreach(obj TARGET in G.GAME.level.ENE_TARGETS)
		{
			bool wow = false;
			if(target)	
			{
			// An existing target is swapped for one closer by Vto distance. With no target, a
			// candidate must lie within alarm_range + 0.1 on both axes and pass astar_alarm with
			// range alarm_range + 2.
			if((TARGET.Vto - transform.position).magnitude < (target.GetComponent<obj>().Vto - transform.position).magnitude )
				{
					target = TARGET.transform;
					wow = true;
				}
			}
			if(!target)
			{
				if(Mathf.Abs (TARGET.transform.position.x - transform.position.x) < alarm_range + 0.1f)
				{
					if(Mathf.Abs (TARGET.transform.position.z - transform.position.z) < alarm_range + 0.1f && G.GAME.astar_alarm (transform.position, TARGET, alarm_range + 2, true))
					{
						target = TARGET.transform; wow = true;
						
					}
				}
			}
			// A sighting while not alarmed sets the counter to 5 and queues the alarm effect.
			if(wow && alarmed <1) {alarmed = 5;  wait_alarm = true;}
			
		}
		
		if(alarmed<2 & target)
		{
			if(Mathf.Abs (target.position.x - transform.position.x) < 3.1f)
			{
				if(Mathf.Abs (target.position.z - transform.position.z) < 3.1f){alarmed = 2;}}
		}
		
		if(!target) alarmed = 0;

		// With floating_patrol_range, the patrol centre moves to the cell where the chase ended.
		if(old_alarmed == 1 && alarmed == 0 && floating_patrol_range) OBJ.Vstart = OBJ.Vto;
		
		if(old_alarmed < 1 && alarmed >0 || (old_alarmed == 1 && alarmed == 0))	{ return true;}
		
		return false;
	}

	
	void OnDestroy () {

		// A killed cinematic enemy adds the end-cinematic event only if none exists yet; any death
		// leaves dead_trail 1.75 below the enemy.
		if(cinematic && OBJ && OBJ.life < 1 && !G.EV.EV_exist ("EV_end_cinematic")) G.EV.add_EV_end_cinematic (this);

		if(OBJ && OBJ.life < 1)     
		{
			G.GAME.add_effect(dead_trail, transform.position - new Vector3(0,1.75f,0),1);
		}

		G.GAME.level.ENES.Remove(this);

		// The cloned aim is destroyed along with its enemy.
		if(OBJ && AIM) {Destroy(AIM.gameObject);}
		
	}
}
