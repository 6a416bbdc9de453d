/*
 * Runs a boss enemy whose body fills several grid cells (BODYOBJS) and whose life is a shared
 * counter drawn from damage to those cells. Start, Update, start_phase and end_phase do the shared
 * work and then fire UnityEvents, while the boss1 and boss2 methods are public handlers of the
 * same shape. In each turn, start_phase picks an action and sets flags such as wait_add_child or
 * ENE.wait_attak, and end_phase turns those flags into queued G.EV events. Around its own grid
 * checks the boss hides its body cells from get_obj, so they don't block its own moves, and then
 * shows them again. Boss2 also has a falling state, counted by fall_culldown, which decides
 * whether its body can be aimed at and damaged.
 */
using UnityEngine;
using System.Collections.Generic;

public class boss : MonoBehaviour {


/// <summary>
/// Grid objects that make up the body. Every move steps all of them together, and check_life reads
/// their damage.
/// </summary>
public	obj[] BODYOBJS; 

public string boss_name = "";
public ene ENE;
/// <summary>
/// Spawned minions. Destroyed entries are pruned before counting, and a new spawn is tried only
/// while fewer than 5 are left.
/// </summary>
public List<GameObject> childs;
/// <summary>
/// Boss1 uses this to count turns until the next spawn attempt. Boss2 reuses it to count turns
/// until a forced attack.
/// </summary>
internal int child_culldown = 5;
/// <summary>
/// Set by try_to_add_ene and consumed in end_phase_boss1, which queues the spawn event at
/// add_child_v3.
/// </summary>
bool wait_add_child = false;
 Vector3 add_child_v3 = new Vector3();


/// <summary>
/// Boss hit points, shown in TM. check_life lowers it and clamps it at 0.
/// </summary>
public int life =10;
public TextMesh TM;
/// <summary>
/// Counts boss1's blocked moves in a row; a successful step resets it to 0.
/// </summary>
public int trap;
public GameObject help_mesh;

public Transform turnable;
internal  Vector3 turnable_sc;

public UnityEngine.Events.UnityEvent _start;
public UnityEngine.Events.UnityEvent _start_phase;
public UnityEngine.Events.UnityEvent _update;
public UnityEngine.Events.UnityEvent _end_phase;

public _sounds sounds;

[System.Serializable]
public class _sounds
    {
        public string start;
        public string attack;
        public string attack2;
        public string start_dead;
        public string end_dead;
    }

	// Use this for initialization
	void Start () {
        turnable_sc = turnable.localScale;
        foreach(obj b in BODYOBJS) b.hide_from_get_obj = false;
		ENE.alarmed =5;
		help_mesh.active=false;
		// Runs before TM is hidden, so the text already holds the starting life.
		check_life();
		TM.gameObject.active=false;
		_start.Invoke();
		
	}
	
	// Update is called once per frame
	void Update () {
		_update.Invoke();
	}
// boss   2
	public void start_boss2()
        {
        ENE.OBJ = GetComponent<obj>();
        ENE.OBJ.AUV.setframe(2);

    }

    public float boss2_flying;
    public bool boss2_registred = false;
    /// <summary>
    /// Fires only while fall_culldown is 0, when V3 lies within a little over one cell around the
    /// boss. With the boss at x=10, x values from 8.9 to 12.1 pass, which is cells 9 to 12. A hit
    /// queues the fall event, sets fall_culldown to 5 and tints the hit meshes red for 0.1.
    /// </summary>
    public void check_boss2_falling(Vector3 V3)
        {

        if (fall_culldown == 0)
            if (V3.x > transform.position.x - 1.1f)
                if (V3.x < transform.position.x + 2.1f)
                    if (V3.z > transform.position.z - 1.1f)
                        if (V3.z < transform.position.z + 2.1f)
                        {
                            G.EV.add_EV("EV_boss2_start_fall_culldown",true, ENE);
                            fall_culldown = 5;
                            ENE.OBJ.hit_mesh_timer = 0.1f;
                            foreach (MeshRenderer M in ENE.OBJ.hit_meshs)
                                M.material.SetColor("_TintColor", new Color(1, 0, 0, 1));
                        }

        }

    public float pupil_timer = 2;
    public float glaz_timer = 3;
    public void update_boss2()
        {
        // While the first queued event is EV_move, the shadow follows the current position;
        // otherwise it sits under the move target Vto.
        if(G.EV.EVS.Count>0 && G.EV.EVS[0].name =="EV_move")
            boss2_shadow.transform.position = transform.position + new Vector3(0.65f, -2, 0.05f);
        else
            boss2_shadow.transform.position = ENE.OBJ.Vto + new Vector3(0.65f, -2, 0.05f);

        // The shadow sways by an amount scaled by boss2_flying, with the z sway half as large and
        // opposite in sign to x.
        boss2_shadow.transform.position += new Vector3(Mathf.Sin(Time.time * 3.5f) * boss2_flying, 0, -Mathf.Sin(Time.time * 3.5f) * boss2_flying * 0.5f) * 0.1f;

        // Wings flap only on frame 0. The angle is (0.3 + sin·0.2)·90, so it swings between 9 and
        // 45 degrees.
        if (ENE.OBJ.AUV.frame == 0)
            {
            boss2_wings.active = true;
            float delta = Time.time * 50;

            delta = (0.3f + Mathf.Sin(delta) * 0.2f) * 90;
            boss2_wing_left.localEulerAngles = new Vector3(0, 180, delta); ;
            boss2_wing_right.localEulerAngles = new Vector3(0, 180, -delta); ;
            // The sign of a phase-shifted cosine flips the wings' y scale at each half cycle.
            if (Mathf.Cos(Time.time * 50 + 15) < 0)
                {
                boss2_wing_left.localScale = new Vector3(-0.54f, 0.63f, 0.63f);
                boss2_wing_right.localScale = new Vector3(0.63f, 0.63f, 0.63f);
                }
            else
                {
                boss2_wing_left.localScale = new Vector3(-0.54f, -0.63f, 0.63f);
                boss2_wing_right.localScale = new Vector3(0.63f, -0.63f, 0.63f);
                }

            }
        else
            boss2_wings.active = false;

           
        // On frame 3 the eye blinks: it is hidden in the last 0.1 s before glaz_timer reaches 0,
        // then shown again once the timer is below 0, which also resets it to 0.5–4 s.
        if (ENE.OBJ.AUV.frame == 3)
            {
            glaz_timer -= Time.deltaTime;
            if (glaz_timer > 0 && glaz_timer < 0.1f)
                if (boss2_glaz.active)
                    boss2_glaz.active = false;
            if (glaz_timer < 0 && glaz_timer > -1)
                {
                glaz_timer = Random.Range(0.5f, 4);
                boss2_glaz.active = true;
                }
            }

        // The pupil jumps to a random small offset every 0.2–2 s.
        if(boss2_pupil.gameObject.active)
        {
            pupil_timer -= Time.deltaTime;
            if (pupil_timer < 0)
                {
                boss2_pupil.localPosition = new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.05f, 0.05f), 0.1f);
                pupil_timer = Random.Range(0.2f, 2f);
                }
            
        }

        // boss2_flying blends child 0 from a fixed rest position (0 means resting) to one that
        // bobs along z by ±0.15 (1 means flying).
        transform.GetChild(0).localPosition = Vector3.Lerp(new Vector3(0.5f, 0, -0.45f), new Vector3(0.5f, 0, -0.05f + Mathf.Sin(Time.time * 3.5f) * 0.15f),boss2_flying);

        }

    public GameObject boss2_glaz;
    public Transform boss2_pupil;
    public GameObject boss2_wings;
    public Transform boss2_wing_left;
    public Transform boss2_wing_right;
    public Transform boss2_shadow;
    public ene boss2_eye;
    public gate boss2_GATE;
    public gate boss2_GATE2;
    [Header("boss2")]
    public bool boss2_active = false;

    // boss 2
    public int fall_culldown = 1;


    /// <summary>
    /// Returns true and sets wait_add_child when a spawn cell is found. The cooldown resets to 5
    /// only on success.
    /// </summary>
    public bool try_to_add_ene()
        {
        // Unity-destroyed minions compare equal to null and are dropped here.
        childs.RemoveAll(GO => GO == null);
        // Starting at 5 and lowered before each call, the cooldown first goes below 0 on the sixth
        // boss1 turn.
        if (childs.Count < 5)
            if (child_culldown < 0)
                {
                // Body cells are made visible for this check so the spawn cell can't land on the
                // boss. They are hidden again on both exits, because the caller expects them
                // hidden.
                foreach (obj OBJ in BODYOBJS) OBJ.hide_from_get_obj = false;
                // Each axis offset is 1–3 times ±1, so the candidate is 1 to 3 cells away on both
                // axes and never in the hero's row or column.
                Vector3 V3 =  G.GAME.level.heroT.position +new Vector3(Random.Range(1, 4) *  (Random.Range(0, 2) * 2 -1 ) , 0, Random.Range(1, 4) *  (Random.Range(0, 2) * 2  -1));
                if(! G.GAME.get_obj(V3))
									if(! G.GAME.out_of_world( V3))
										if(G.GAME.astar_alarm(V3,G.GAME.level.heroO,8))
											{
								wait_add_child = true;
                            	add_child_v3 = V3;

                            	child_culldown = 5;
                            	foreach(obj OBJ in BODYOBJS) OBJ.hide_from_get_obj = true;
                            	return true;
											}

                foreach(obj OBJ in BODYOBJS) OBJ.hide_from_get_obj = true;}
		return false;
        }




    /// <summary>
    /// Boss1's turn, in order of priority: spawn a minion, attack if the hero is aimed at, step
    /// toward the hero, and when blocked either attack or try a random step.
    /// </summary>
    public void start_phase_boss1()
        {
        
        // Hiding the body keeps the boss's own cells from counting as obstacles to its moves.
        foreach (obj OBJ in BODYOBJS) OBJ.hide_from_get_obj = true;
        
        child_culldown--;
        if (!try_to_add_ene())
            {
            if (ENE.AIM.check_aimed(G.GAME.level.heroT))
                ENE.wait_attak = true;
            else
                {
                bool can_move = true;
                // The direction runs from the body centre (position + 0.5, 0, 0.5) to the hero,
                // and G.get_arrow turns it into one step used for every cell.
                Vector3 V3 = (G.GAME.level.heroT.position - transform.position - new Vector3(0.5f, 0, 0.5f)).normalized;
                Vector3 arrow = G.get_arrow(V3);

                // The body moves only as a whole: one blocked or out-of-world target cell cancels
                // the step.
                foreach (obj OBJ in BODYOBJS)
                if (G.GAME.get_obj(OBJ.Vfrom+arrow) || G.GAME.out_of_world(OBJ.Vfrom + arrow))
                    {
                    can_move = false; break;
                }

                if (can_move)
                {
                foreach (obj OBJ in BODYOBJS)
                    {
                    OBJ.Vto = OBJ.Vfrom + arrow;
                    G.GAME.grid_move_obj(OBJ.Vfrom, OBJ.Vto, OBJ);
                    }
                trap = 0;
                }
                else
                {
                    trap++;
                    // Once trap passes 2, Random.Range(0,10)>3 gives a 6-in-10 chance to attack;
                    // otherwise one random direction is tried.
                    if (trap > 2 && Random.Range(0, 10) > 3)
                    {
                            trap=0;
                            ENE.wait_attak = true;
                    }else           

                    {
                    arrow = G.rnd_arrow();
                    can_move = true;
                    foreach (obj OBJ in BODYOBJS)  if (G.GAME.get_obj(OBJ.Vfrom + arrow) || G.GAME.out_of_world(OBJ.Vfrom + arrow))
                            {
                            can_move = false; break;
                            }
                     if (can_move)
                        {
                        foreach (obj OBJ in BODYOBJS)
                            {
                             OBJ.Vto = OBJ.Vfrom + arrow;
                             G.GAME.grid_move_obj(OBJ.Vfrom, OBJ.Vto, OBJ);
                                    }
                            }




                    }
                }
            }
            }
        foreach (obj OBJ in BODYOBJS) OBJ.hide_from_get_obj = false;
        // The aim marker is hidden here and shown again by ENE.AIM.show_aim in end_phase_boss1.
        ENE.AIM.gameObject.active=false;
        }
    public void start_phase_boss2()
        {
        // Registers this boss once as the level's BOSS2.
        if (!boss2_registred)
            {
            G.GAME.level.lvl.BOSS2 = this;
            boss2_registred = true;
            }
        foreach (obj OBJ in BODYOBJS) OBJ.hide_from_get_obj = true;


        // The body can be aimed at and damaged only while fallen (fall_culldown above 0).
        if (fall_culldown == 0)
            {
                foreach (obj OBJ in BODYOBJS)
                    {
                    OBJ.aiming = false;
                    OBJ.aim_block = false;
                    OBJ.life_enable = false;
                    }
            }
        else
            {
                foreach (obj OBJ in BODYOBJS)
                    {
                    OBJ.aiming = true;
                    OBJ.aim_block = true;
                    OBJ.life_enable = true;
                    }
            }

        // falling
        child_culldown--;
        // The else belongs to the inner if, so movement happens only while airborne and not
        // attacking. The attack fires when the counter has run out, or when the hero is aimed at
        // with a 5-in-6 chance. It then resets the counter to 8–15.
        if (fall_culldown == 0) if (child_culldown < 1 || ENE.AIM.check_aimed(G.GAME.level.heroT) && Random.Range(0, 6) != 0)
            {
            ENE.wait_attak = true;
            child_culldown = Random.Range(8, 16);
            }
        else
            {
            Vector3 V3 = (G.GAME.level.heroT.position - transform.position - new Vector3(0.5f, 0, 0.5f)).normalized;
            Vector3 arrow = G.get_arrow(V3);

            // When the hero is within 5 units on both axes, half the time a random direction
            // replaces the chase direction.
            float near_range = 5;
            if (Random.Range(0, 2) == 0)
                if (Mathf.Abs(G.GAME.level.heroT.position.x - transform.position.x) < near_range)
                    if (Mathf.Abs(G.GAME.level.heroT.position.z - transform.position.z) < near_range)
                        arrow = G.rnd_arrow();

            bool can_move = true;
            foreach (obj OBJ in BODYOBJS)
                if (G.GAME.get_obj(OBJ.Vfrom + arrow) || G.GAME.out_of_world(OBJ.Vfrom + arrow))
                    {
                    can_move = false; break;
                    }
            if (can_move)
                {
                foreach (obj OBJ in BODYOBJS)
                    {
                    OBJ.Vto = OBJ.Vfrom + arrow;
                    G.GAME.grid_move_obj(OBJ.Vfrom, OBJ.Vto, OBJ);
                    }
                }
            else
                {
                // If the chosen step is blocked, one random direction is tried, and the boss stays
                // put if that is blocked too.
                arrow = G.rnd_arrow();
                can_move = true;
                foreach (obj OBJ in BODYOBJS)
                    if (G.GAME.get_obj(OBJ.Vfrom + arrow) || G.GAME.out_of_world(OBJ.Vfrom + arrow))
                        {
                        can_move = false; break;
                        }
                if (can_move)
                    {
                    foreach (obj OBJ in BODYOBJS)
                        {
                        OBJ.Vto = OBJ.Vfrom + arrow;
                        G.GAME.grid_move_obj(OBJ.Vfrom, OBJ.Vto, OBJ);
                        }
                    }
                }
            }




        foreach (obj OBJ in BODYOBJS) OBJ.hide_from_get_obj = false;
        ENE.AIM.gameObject.active = false;
        }
	/// <summary>
	/// check_life runs first so damage from the last turn is counted. Only a living boss shows TM
	/// and fires _start_phase, and only while the hero object exists.
	/// </summary>
	public void start_phase()
	{
		check_life();
		if(life>0)
		{
		TM.gameObject.active=true;
		if(G.GAME.level.heroO)
		
			if(!G.GAME.skip_AI_start || G.GAME.skip_AI_start)
			{
				
			_start_phase.Invoke();
		}
		}
	}
	/// <summary>
	/// TM is shown before check_life, which may then bring life to 0; for boss2 that death path
	/// hides TM again. _end_phase fires in any case.
	/// </summary>
	public void end_phase()
	{
		if(life>0)
		{
			TM.gameObject.active=true;
		}
		
		check_life();
		_end_phase.Invoke();
	}
	
	public void end_phase_boss1()
	{
		if(life>0)
		{
		// The spawn event is queued before the attack event.
		if(wait_add_child)
		{
			wait_add_child = false;
			G.EV.add_EV_boss1_add_child(ENE,add_child_v3);
		}
			
		if(ENE.wait_attak)
		if(G.GAME.level.heroT)
		{
		ENE.target=G.GAME.level.heroT;
		G.EV.add_EV_ene_attak(ENE,ENE.target.GetComponent<obj>());
		ENE.wait_attak=false;
		}
		ENE.AIM.show_aim();
		}
	}
	/// <summary>
	/// Once life is below 1, the boss2 fight ends when boss2_eye sits inside the same area as the
	/// falling check: the eye is killed, the end events are queued and gate 2's battery places are
	/// cleared.
	/// </summary>
	public void end_phase_boss2()
	{
		if(life<1)
		if(boss2_eye)
		if(boss2_eye.transform.position.z > transform.position.z -1.1f)
		if(boss2_eye.transform.position.z < transform.position.z +2.1f)
			if(boss2_eye.transform.position.x > transform.position.x -1.1f)
				if(boss2_eye.transform.position.x < transform.position.x +2.1f)
					{
					G.NUI.show_group("");	
				boss2_eye.OBJ.life =0;
				boss2_eye.OBJ.switch_stretch = 1;
				G.EV.add_EV_check_npc_lifes(false);
                G.EV.add_EV("EV_pause", false);
				G.EV.add_EV("EV_boss2_dead",false,ENE); 
					boss2_GATE2.battery_places = new List<Transform>();
					}
		
		if(life>0)
		{
			// demage of falling
		if(fall_culldown>0)
			{
			// The falling countdown moves only while boss2_active. On reaching 0 it makes the body
			// aimable and queues the end-of-fall event.
			if(boss2_active)
			fall_culldown--;
			if(fall_culldown==0)
				{
				foreach (obj OBJ in BODYOBJS)
                      OBJ.aiming = true;

				G.EV.add_EV("EV_boss2_end_fall_culldown",true, ENE);
				}
			}
		// not falling - ai
		if(fall_culldown==0)
		{
			ENE.AIM.show_aim();
		}



		if(ENE.wait_attak )
			if(G.GAME.level.heroT)
			{
				G.EV.add_EV("EV_boss2_attak",true,ENE);
				ENE.wait_attak=false;
			}

		
		}
		
	}

	/// <summary>
	/// Each body cell is reset to 10 life, but only the first damaged cell in BODYOBJS order lowers
	/// the boss life. Cells at 8 and 7 take life down by 2, not 5.
	/// </summary>
	public void check_life()
	{
		bool counted = false;
		foreach(obj OBJ in BODYOBJS) if(OBJ.life<10)
        {
            if (!counted) { life -= 10 - OBJ.life; counted = true; }
            OBJ.life= 10;
            
        }
        // Death clamps life to 0, stops the ambient audio and branches on boss_name.
        if (life < 1)
        {
            life = 0;
            G.GAME.audio.ambient.Stop();
            switch (boss_name)
            {

                case "boss1":
                    G.EV.add_EV_boss_dead(ENE);
                    break;
                case "boss2":// falling_eye
                    
                    // boss2_active is cleared inside, so this death sequence runs only once.
                    if (boss2_active)
                    {
                        G.GAME.play_sound("boss1_dead_start", false, false);
                        
                        TM.gameObject.active = false;
                        G.NUI.show_group("");

                        G.GAME.cam_shake = 1;
                        ENE.OBJ.switch_stretch = 1;

                        ENE.OBJ.npc = 0;
                        boss2_active = false;
                        G.GAME.level.heroO.life_enable = false;
                        G.GAME.level.heroO.moveable = true;
                        // Non-boss enemies with npc below 0 are killed along with the boss.
                        foreach (ene E in G.GAME.level.ENES) if (!E.isboss)
                                if (E.OBJ.npc < 0)
                                    E.OBJ.life = 0;

                        // Walls whose obj has life_enable are destroyed.
                        foreach (wall W in G.GAME.level.WALLS) if (W)
                                if (W.GetComponent<obj>().life_enable)
                                    W.GetComponent<obj>().life = 0;

                        // battery destroy
                        boss2_GATE.battery_places = new List<Transform>();

                        // Three pause events are queued before the level checks that follow.
                        G.EV.add_EV("EV_pause", true);
                        G.EV.add_EV("EV_pause", true);
                        G.EV.add_EV("EV_pause", true);

                        G.EV.add_EV("EV_check_hiders", true);
                        G.EV.add_EV_check_npc_lifes(true);
                        G.EV.add_EV("EV_check_gates", true);
                        G.EV.add_EV("EV_boss1_end_switch_to_eye", false);
                        G.EV.add_EV("EV_check_hiden_ene", false);
                        G.EV.add_EV("EV_check_triggers", false);


                    }
                    break;
            }
        }
        if (TM)
			TM.text = life.ToString();
	}
	// boss //
	
	void OnDestroy()
	{
	}

}
