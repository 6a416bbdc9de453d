/*
 * Marks a level trigger. In Start it drops destroyed entries from childs, turns each remaining
 * child into an is_child link with an empty list, and registers only non-child triggers in
 * G.GAME.level.TRIGGERS. The public methods are handlers that queue named events on G.EV, switch
 * tutorial UI or load levels, and many of them then destroy their own GameObject. OnDestroy takes
 * the children down too, unregisters the trigger and has G.GAME recheck its triggers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class trigger : MonoBehaviour {
	
	public GameObject mesh;
	
	public UnityEvent trigger_event;
	
	public List<Transform> childs;
	//трактуется как пустышка-сцепка
	public bool is_child;
	
	//срабатывает только от маленького робота
	public bool only_by_hero = true;

	// Use this for initialization
	void Awake () 
	{
		// The optional mesh is switched off before the first frame, so the trigger is not visible
		// during play.
		if(mesh!=null)
		{
			mesh.active = false;
		}
	}

	void Start () 
	{
		//работает с уничтоженными
		//убир€ем null(уничтоженные)
		childs.RemoveAll(delegate (Transform child) 
		{ 
			return child == null; } );
			//помечаем детей
			foreach(Transform CHILD in childs)
			{
				// The component is used without a check, so every listed child must carry a
				// trigger.
				trigger _T = CHILD.GetComponent<trigger>();
				// Emptying the child's list keeps its own OnDestroy from destroying anything
				// further; only the parent's OnDestroy removes it.
				_T.childs = new List<Transform>(); //не удал€ем, просто чистим
				
				// Marked children are skipped by the registration below. This holds only if the
				// parent's Start runs before the child's own Start; otherwise the child has
				// already added itself.
				_T.is_child = true;
		
		}
		//добавл€ем родител€
		if(!G.GAME.level.TRIGGERS.Contains(this)&!is_child)
			G.GAME.level.TRIGGERS.Add(this);
			
		//сигнал
		G.GAME.level.XEV_TRIGGERS = true;
		
		

	}

	// Update is called once per frame
	void Update () {
		
	

	}


	public void clear_total_lvl_victims()
	{
		G.PL.total_lvl_victims = 0;
	}

	public void enable_tutor_grenade()
	{
		G.NUI.tutor_item.target = G.NUI.tutor_item.target_gren;
		G.NUI.tutor_item.gameObject.SetActive(true) ;
		Destroy(gameObject);
	}
	public void enable_tutor_jetpack()
	{
		G.NUI.tutor_item.target = G.NUI.tutor_item.target_jet;
		G.NUI.tutor_item.gameObject.SetActive(true) ;
		Destroy(gameObject);
	}



	/// <summary>
	/// EV_fade_on is added after four EV_pause entries, so it sits behind them in G.EV's list.
	/// </summary>
	public void ADD_EV_fade_off()
	{
		G.EV.add_EV ("EV_pause");
		G.EV.add_EV ("EV_pause");
		G.EV.add_EV ("EV_pause");
		G.EV.add_EV ("EV_pause");
		G.EV.add_EV ("EV_fade_on");
	}

	public void enable_tutor_move(bool B)
	{
		G.NUI.tutor_move.active = B;
		Destroy(gameObject);
	}

	public void enable_tutor_attack(bool B)
	{
		G.NUI.tutor_attak.active = B;
		Destroy(gameObject);
	}

	public void all_victim_allert()
	{
		G.EV.add_EV ("EV_all_victim_allert");
	}
	public void add_EV_pause()
	{
		G.EV.add_EV ("EV_pause");
	}
	public void add_EV_check_hiders()
	{
		G.EV.add_EV ("EV_check_hiders");
	}

	/// <summary>
	/// The target is the camera root's current position shifted along z. For example, a root at
	/// (3,10,-5) with an offset of 2 gives (3,10,-3).
	/// </summary>
	public void fin_level_after_pause(float _Zoffset)
	{
		G.EV.add_EV_fin_level_after_pause(G.CamRoot.position + new Vector3(0f,0f,_Zoffset));
		
	}

	/// <summary>
	/// saved_lvl_victims grows by open_victims.Count, read before add_opened_victims runs. The
	/// interface report is built last, after the player totals are updated.
	/// </summary>
	public void fin_level_report()
	{	
		G.PL.evaq_victims = G.PL.open_victims;
		G.PL.saved_lvl_victims += G.PL.open_victims.Count;
		G.PL.add_opened_victims();
		G.NUI.report_level_stat(); //формирует в интерфейсе показ€ victims
	}

	/// <summary>
	/// EV_ene_eye_fin_lvl is queued only when the grid object at this trigger's position is the
	/// level's controllable enemy. If there is no object or no lvl, nothing happens.
	/// </summary>
	public void ene_eye_check_fin_lvl()
	{
		obj _O = G.GAME.get_obj(transform.position,null);
		if(_O!=null &G.GAME.level.lvl!=null)
		{
			if(_O == G.GAME.level.lvl.controlable_ene)
			{
				G.EV.add_EV("EV_ene_eye_fin_lvl");
			}
		}
	}

	public void load_level(string lvl)
	{
		G.GAME.load_level(lvl);
	}

	/// <summary>
	/// O is removed from the grid at its transform position and moved with pos2. Destroy(this)
	/// removes only this component and leaves the GameObject in place.
	/// </summary>
	public void to_checkpoint_place(obj O)
	{
		G.GAME.grid_remove_obj(O.transform.position,O);
		O.pos2(O.checkpoint_place);

		if(O.name == "battery")
		{
			G.EV.add_EV ("EV_check_gates");
		}
		
		Destroy(this);

	}

	public void load_next_level()
	{
		G.GAME.load_next_level();
	}

	public void report_screen_orintation()
	{
		G.ANAL.report_screen_orintation();
		Destroy (gameObject);
	}

	public void goto_main_menu()
	{
		G.GAME.goto_main_menu();
	}

	public void add_EV_boss2_start()
	{
		G.EV.add_EV ("EV_check_gates");
		G.EV.add_EV ("EV_pause");
		G.EV.add_EV ("EV_boss2_start");
	}
	public void add_EV_boss2_end()
	{
	}
	public void add_EV_level_01_end()
	{
		// DestroyImmediate runs OnDestroy at once, so this trigger is unregistered and
		// check_XEV_TRIGGERS runs before the events below are queued.
		G.NUI.show_group(string.Empty);
		DestroyImmediate(gameObject);
		G.EV.add_EV ("EV_check_hiden_ene");
		G.EV.add_EV ("EV_show_aims");
		G.EV.add_EV_level_01_end();
	}
	public void destroy_thisGO()
	{
		Destroy(gameObject);
	}
	public void destroy_thisGO_and_check_hiden_ene()
	{
		// As in add_EV_level_01_end, the trigger is unregistered immediately, before the two
		// events are queued.
		DestroyImmediate(gameObject);
		G.EV.add_EV ("EV_check_hiden_ene");
		G.EV.add_EV ("EV_show_aims");
	}
	public void show_game_object(GameObject Go)
	{
		// A null Go is skipped, but the trigger still destroys itself.
		if(Go!=null)
			Go.active = true;
		Destroy (gameObject);
	}
	
	public void show_group(string group_name)
	{
		G.NUI.show_group(group_name);
		Destroy (gameObject);
	}
	
	public void show_hiden_ene_focus(ene E)
	{
		G.EV.add_EV_show_hiden_ene_focus(E);
	}
	
	public void mine_bang()
	{
		G.EV.add_EV_mine_timer_bang(gameObject);
	}
	
	public void manual_morph2eye()
	{
		List<ene> _enes = new List<ene> ();
		obj _O = G.GAME.get_obj(transform.position,null);
		ene _E = _O ? _O.GetComponent<ene> () : null;
		// Only an ene whose obj has a negative npc is morphed. The list holds that single enemy
		// and is followed by two pauses.
		if(_E!=null && _O.npc<0)
		{
			_enes.Add(_E);
			G.EV.add_EV_eye_poison_morph(_enes);
			G.EV.add_EV ("EV_pause", true);
			G.EV.add_EV ("EV_pause", true);
		}
	}
	
	public void add_EV_lvl_24_phase2()
	{
		G.EV.add_EV ("EV_lvl_24_phase2");
		Destroy(gameObject);
	}
	/// <summary>
	/// Unlike to_checkpoint_place, O is removed at its Vto cell and added again at the checkpoint.
	/// Vfrom and Vto are both set there, so O is not left in the middle of a move. The whole
	/// GameObject is destroyed afterwards.
	/// </summary>
	public void move_obj_to_CP(obj O)
	{
		G.GAME.grid_remove_obj(O.Vto,O);
		O.transform.position = O.checkpoint_place;
		O.Vfrom = O.checkpoint_place;
		O.Vto = O.checkpoint_place;
		G.GAME.grid_add_obj(O.Vto,O);
		
		G.EV.add_EV ("EV_check_gates");
		
		Destroy(gameObject);
	}


	void OnDestroy()
	{
		// Destroying the parent also destroys every child link that still exists.
		foreach(Transform CHILD in childs)
		{
			// A child trigger may have destroyed itself already.
			if(CHILD) Destroy(CHILD.gameObject);
		}
		// When G.GAME is null, nothing is unregistered. Otherwise the trigger state is rechecked
		// after this trigger has left the list.
		if(G.GAME !=null)
		{
			G.GAME.level.TRIGGERS.Remove(this);
			G.GAME.check_XEV_TRIGGERS();
		}
	}
}
