using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Grid object on every level piece. The grid is keyed by Vto; EV_move slides the object from
/// Vfrom to Vto. Registers itself in the level lists and plays out the looks that only it keeps
/// (squash-and-stretch, hit tint, coming out of a box, hanging from the rope).
/// </summary>
public class obj : MonoBehaviour {
	// Type tag set on the prefab (hero, ene, victim, box, wall, hole, battery, coin...).
	public string name = string.Empty;
	public AnimatedUV AUV;
	// Every mesh of the body: hit tint and enable_meshrender act on them, [0] tells "visible".
	public MeshRenderer[] hit_meshs = new MeshRenderer[0];
	public UnityEvent walk_anim = new UnityEvent();
	public UnityEvent veloc_anim = new UnityEvent();

	[Header("grid")]
	public Vector3 Vfrom;
	public Vector3 Vto;
	// The first cell pos2 gives it (the scene cell after build_grid's shift); ignoreVstart keeps it.
	public Vector3 Vstart;
	public bool ignoreVstart;
	public Vector3 checkpoint_place;
	public bool use_checkpoint_place;
	public bool hide_from_get_obj;
	public bool moveable;
	public bool turnable;
	public Vector3 start_scale;

	[Header("life")]
	public int life = 1;
	public bool life_enable;
	// < 0 hostile, 0 hero or neutral, > 0 friendly.
	public int npc;
	public bool skip_dmg;
	public bool bang_on_death;
	public bool eye_poison;
	public bool burnable;
	public bool burning;
	public bool skip_burning_dmg;
	public string dead_effect = string.Empty;
	public bool velocable;
	public bool veloced;
	public bool ground_block_activate;
	public bool skip_this_AI;
	// aiming: the hero's aims may shoot it (their parts over it are tinted). aim_block: stops aims.
	public bool aiming;
	public bool aim_block;

	[Header("looks")]
	public float switch_stretch;
	public float hit_mesh_timer;
	public float phase_obj_from_box;
	public Transform rope_node;
	public Vector3 rope_node_offset;

	public hole is_hole;
	public wall is_wall;

	Color[] hit_tint = new Color[0];
	Transform hang_node;
	Vector3 hang;

	void Awake(){
		start_scale = transform.localScale;
		is_hole = GetComponent<hole>();
		is_wall = GetComponent<wall>();
		hit_tint = new Color[hit_meshs.Length];
		for(int i = 0; i < hit_meshs.Length; i++) hit_tint[i] = hit_meshs[i].material.GetColor("_TintColor");
	}

	void Start(){
		// Spawned objects register here; the level's own ones again in prepare_level.
		if(G.GAME) add_to_G_OBJS();
	}

	public void add_to_G_OBJS(){
		G._level L = G.GAME.level;
		add(L.OBJS);
		add(L.ALL_OBJS);
		if(name == "hero" || name == "victim" || name == "fake_victim") add(L.ENE_TARGETS);
		if(eye_poison) add(L.ENES_EYE);
		if(bang_on_death){
			add(L.ALL_BNG_ON_DEATH);
			L.XEV_ALL_BNG_ON_DEATH = true;
		}
	}

	void add(List<obj> L){
		if(!L.Contains(this)) L.Add(this);
	}

	/// <summary>
	/// Teleports to p and registers there, leaving the cells it was registered at.
	/// </summary>
	public void pos2(Vector3 p){
		grid_remove(Vfrom);
		grid_remove(Vto);
		transform.position = Vfrom = Vto = p;
		if(!ignoreVstart){
			Vstart = p;
			ignoreVstart = true;
		}
		G.GAME.grid_add_obj(p, this);
	}

	void grid_remove(Vector3 p){
		if(!G.GAME.out_of_world(p) && G.GAME.level.grid[Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.z)] != null)
			G.GAME.grid_remove_obj(p, this);
	}

	/// <summary>
	/// A hit of dmg (0 still hits): life goes down, the body squashes and flashes red.
	/// </summary>
	public void substract_life(int dmg){
		life -= dmg;
		switch_stretch = 1f;
		hit_mesh_timer = 0.1f;
		foreach(MeshRenderer M in hit_meshs) M.material.SetColor("_TintColor", new Color(1, 0, 0, 1));
	}

	public void enable_meshrender(bool B){
		foreach(MeshRenderer M in hit_meshs) M.enabled = B;
	}

	// EV_AI_end calls it on every object at the end of a turn; a plain object has nothing to do then.
	public void end_phase(){
	}

	void Update(){
		if(switch_stretch > 0){
			// A wobble that fades out in 0.4 s, keeping the side the object faces (sign of x).
			switch_stretch = Mathf.Clamp01(switch_stretch - Time.deltaTime * 2.5f);
			float s = Mathf.Sin(switch_stretch * 20f) * switch_stretch * 0.25f;
			float x = Mathf.Abs(start_scale.x) * (1f - s);
			if(transform.localScale.x < 0) x = -x;
			transform.localScale = new Vector3(x, start_scale.y * (1f + s), start_scale.z * (1f - s));
		}
		if(hit_mesh_timer > 0){
			hit_mesh_timer -= Time.deltaTime;
			if(hit_mesh_timer <= 0){
				hit_mesh_timer = 0;
				for(int i = 0; i < hit_meshs.Length; i++) hit_meshs[i].material.SetColor("_TintColor", hit_tint[i]);
			}
		}
		if(phase_obj_from_box > 0){
			// Pops out over 0.4 s: height curve(phase) above Vto, the phase running 0.8 -> 0.
			phase_obj_from_box -= Time.deltaTime * 2f;
			if(phase_obj_from_box < 0) phase_obj_from_box = 0f;
			transform.position = Vto + new Vector3(0, G.GAME.curves.phase_obj_from_box.Evaluate(phase_obj_from_box), 0);
		}
		if(rope_node){
			// Hangs where the evacuation handed it to the node.
			if(rope_node != hang_node){
				hang_node = rope_node;
				hang = transform.position - rope_node.position;
			}
			transform.position = rope_node.position + hang;
		}
		else hang_node = null;
	}

	void OnDestroy(){
		if(!G.GAME) return;
		G._level L = G.GAME.level;
		L.OBJS.Remove(this);
		L.ALL_OBJS.Remove(this);
		L.ENE_TARGETS.Remove(this);
		L.ENES_EYE.Remove(this);
		if(L.ALL_BNG_ON_DEATH.Remove(this)) G.GAME.check_XEV_ALL_BNG_ON_DEATH();
		grid_remove(Vfrom);
		grid_remove(Vto);
	}
}
