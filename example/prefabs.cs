using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs, built once as assets (Engine.Prefab): every level piece the levels and the game spawn,
/// as a prefab file would hold it. Art is a blank placeholder: a child "body" with a MeshRenderer and
/// an AnimatedUV. The GameObject name is what G.add_obj and level.build_daily look up; obj.name is
/// the type tag the game compares.
/// </summary>
public static class prefabs
{
	public static List<GameObject> all = new List<GameObject>();

	public static GameObject get(string name)
	{
		foreach (GameObject GO in all) if (GO.name == name) return GO;
		return null;
	}

	public static void build()
	{
		if (all.Count > 0) return;

		// ---- aims: parts are whole-cell offsets from the owner's cell, listed from the owner outward ----
		GameObject aim_shotgun = aim_prefab("aim_shotgun", false, line(1, 0, 3), line(-1, 0, 3), line(0, 1, 3), line(0, -1, 3));
		GameObject aim_grenade = aim_prefab("aim_grenade", false, new[] { 2, 0, 3, 0 }, new[] { -2, 0, -3, 0 }, new[] { 0, 2, 0, 3 }, new[] { 0, -2, 0, -3 });
		GameObject aim_jetpack = aim_prefab("aim_jetpack", true, new[] { 2, 0 }, new[] { -2, 0 }, new[] { 0, 2 }, new[] { 0, -2 });
		GameObject aim_melee = aim_prefab("aim_melee", false, line(1, 0, 1), line(-1, 0, 1), line(0, 1, 1), line(0, -1, 1));
		GameObject aim_line = aim_prefab("aim_line", false, line(1, 0, 3), line(-1, 0, 3), line(0, 1, 3), line(0, -1, 3));
		// The ring of cells around a 2x2 body whose root is its lower left cell.
		List<int[]> ring = new List<int[]>();
		for (int x = -1; x < 3; x++)
			for (int z = -1; z < 3; z++)
				if (x < 0 || x > 1 || z < 0 || z > 1) ring.Add(new[] { x, z });
		GameObject aim_boss = aim_prefab("aim_boss", false, ring.ToArray());

		// ---- the hero and the living ----
		GameObject hero = add("hero", g =>
		{
			obj O = alive(piece(g, "hero"), 2, 0);
			mesh("jet", g.transform, true);
			hero H = g.AddComponent<hero>();
			H.skin = O.hit_meshs[0];
			H.AUV_jet = g.transform.GetChild(1).GetComponent<AnimatedUV>();
			H.items.Add(item("shotgun", aim_shotgun, 1, 2, "select_shotgun"));
			H.items.Add(item("grenade", aim_grenade, 3, 4, "select_grenade"));
			H.items.Add(item("jetpack", aim_jetpack, 5, 6, "select_jetpack"));
			anims(O, H);
		});
		add("victim", g =>
		{
			obj O = alive(piece(g, "victim"), 1, 1);
			O.moveable = true;
			anims(O, g.AddComponent<victim>());
		});
		// Looks like a victim and draws the enemies, but is no one to rescue.
		add("fake_victim", g => alive(piece(g, "fake_victim"), 1, 1).moveable = true);

		// ---- enemies ----
		add("ene", g => enemy(g, aim_melee, 1));
		add("spider", g => enemy(g, aim_line, 1).shooting_aiming = true);
		add("mops", g => enemy(g, aim_melee, 1).damage = 2);
		add("exploder", g =>
		{
			ene E = enemy(g, aim_melee, 1);
			E.bang_attak = true;
			g.GetComponent<obj>().bang_on_death = true;
			g.GetComponent<obj>().burnable = true;
		});
		GameObject kraken = add("kraken", g => enemy(g, aim_melee, 2).patrol_range = 0);
		// A sucker leaps onto its target and becomes a kraken.
		add("sucker", g => enemy(g, aim_melee, 1).sucker_morph = kraken);
		// The eye: a friend the player steers when there is no hero; enemies hunt it, and its death
		// spreads the eye poison that turns the enemies around it into eyes.
		add("eye", g =>
		{
			ene E = enemy(g, null, 1);
			obj O = g.GetComponent<obj>();
			O.name = "fake_victim";
			O.npc = 1;
			O.aiming = false;
			O.eye_poison = true;
			O.bang_on_death = true;
			// the steered eye swaps places with another eye
			O.moveable = true;
			E.patrol_range = 0;
			E.dead_trail = "bloob_trail_eye";
		});
		boss_prefab("boss1", aim_boss, B =>
		{
			B.sounds.start = "boss1_start";
			B.sounds.attack = "boss1_attack";
			B.sounds.attack2 = "boss1_attack2";
			B.sounds.start_dead = "boss1_dead_start";
			B.sounds.end_dead = "boss1_dead_end";
			B._start_phase.AddPersistentListener(B, "start_phase_boss1");
			B._end_phase.AddPersistentListener(B, "end_phase_boss1");
		});
		boss_prefab("boss2", aim_boss, B =>
		{
			Transform T = B.transform;
			B.boss2_shadow = mesh("shadow", T).transform;
			B.boss2_wings = make.go("wings", T);
			B.boss2_wing_left = mesh("wing_left", B.boss2_wings.transform).transform;
			B.boss2_wing_right = mesh("wing_right", B.boss2_wings.transform).transform;
			B.boss2_glaz = mesh("glaz", T).gameObject;
			B.boss2_pupil = mesh("pupil", B.boss2_glaz.transform).transform;
			B.sounds.start = "boss2_start";
			B.sounds.start_dead = "boss1_dead_start";
			B.sounds.end_dead = "boss1_dead_end";
			B._start.AddPersistentListener(B, "start_boss2");
			B._start_phase.AddPersistentListener(B, "start_phase_boss2");
			B._end_phase.AddPersistentListener(B, "end_phase_boss2");
			B._update.AddPersistentListener(B, "update_boss2");
		});
		// The other three cells of a boss's 2x2 body (boss.BODYOBJS, set by the level).
		add("boss_part", g => body_part(piece(g, "boss")));

		// ---- things ----
		GameObject coin = add("coin", g => piece(g, "coin"));
		GameObject health = add("health", g => piece(g, "health"));
		foreach (string n in new[] { "shotgun", "grenade", "jetpack" }) add(n, g => piece(g, n));
		GameObject shotgun_powerUP = add("shotgun_powerUP", g => piece(g, "shotgun_powerUP"));
		GameObject grenade_powerUP = add("grenade_powerUP", g => piece(g, "grenade_powerUP"));
		add("door", g => piece(g, "door").aim_block = true);
		// A box's random content: entry 0 is skipped while the hero is hurt.
		add("rnd_powerUP", g => g.AddComponent<rnd_obj>().RND.AddRange(new[] { coin, health, shotgun_powerUP, grenade_powerUP }));
		add("box", g =>
		{
			obj O = piece(g, "box");
			O.moveable = O.life_enable = O.aiming = O.velocable = true;
			g.AddComponent<box>();
		});
		// Blows up when it dies or burns out.
		add("barrel", g =>
		{
			obj O = piece(g, "barrel");
			O.moveable = O.life_enable = O.aiming = O.velocable = O.burnable = O.bang_on_death = true;
			// a shot sets it alight and it burns out a turn later
			O.life = 2;
		});
		add("battery", g =>
		{
			obj O = piece(g, "battery");
			O.moveable = O.velocable = true;
			g.AddComponent<battery>();
		});
		add("gate", g =>
		{
			obj O = piece(g, "gate");
			O.aim_block = true;
			gate Gt = g.AddComponent<gate>();
			Gt.MR = O.hit_meshs[0];
			Gt.shadow = mesh("shadow", g.transform).gameObject;
			Gt.shadowT = Gt.shadow.transform;
		});
		add("wall", g => wall(g, false));
		// A wall that a blast breaks.
		add("crack_wall", g => wall(g, true));
		add("hole", g =>
		{
			piece(g, "hole");
			g.AddComponent<hole>().holes = variants(g.transform);
		});
		add("ground_block", g =>
		{
			obj O = piece(g, "ground_block");
			O.moveable = O.velocable = true;
		});
		// A pillar that a level script moves away (catch_ene_eye_lvl.TRAP).
		add("trap", g => piece(g, "trap").aim_block = true);
		// The small copter at the end of a cinematic level (EV_level_01_end): child(0) the body with
		// the still rotor (child 1, blades child 0) and the spinning one (child 2); the animator flies it off.
		add("copter", g =>
		{
			obj O = piece(g, "copter");
			Transform B = g.transform.GetChild(0);
			mesh("hull", B);
			mesh("blades", mesh("rotor", B).transform);
			mesh("rotor_spin", B).gameObject.SetActive(false);
			g.AddComponent<Animator>().enabled = false;
			g.AddComponent<copter_small>().copter_root = mesh("searchlight", g.transform).transform;
		});

		// ---- floor places (Fobj) ----
		add("mine", g =>
		{
			place(g, "mine");
			trigger T = g.AddComponent<trigger>();
			T.mesh = mesh("mine_mesh", g.transform).gameObject;
			T.only_by_hero = false;
			T.trigger_event.AddPersistentListener(T, "mine_bang");
		});
		add("burning_place", g => place(g, "burning_place").AUV = mesh("fire", g.transform, true).GetComponent<AnimatedUV>());
		add("broken_place", g => place(g, "broken_place"));
		add("battery_place", g => place(g, "battery_place"));
		add("charging_place", g =>
		{
			place(g, "charging_place").AUV = mesh("pad", g.transform, true).GetComponent<AnimatedUV>();
			mesh("energy", g.transform).gameObject.AddComponent<energy_block>();
		});
		// child(0).child(0..2): the smoke the evacuation turns off and on.
		add("evacuation_point", g =>
		{
			GameObject smoke = make.go("smoke", g.transform);
			for (int i = 0; i < 3; i++) make.add<ParticleSystem>("smoke_" + i, smoke.transform);
			place(g, "evacuation_point");
		});
		add("checkpoint", g =>
		{
			Fobj F = place(g, "checkpoint");
			check_point C = g.AddComponent<check_point>();
			C.open_mesh = mesh("open", g.transform).gameObject;
			C.open_mesh.SetActive(false);
			F.is_checkpoint = C;
		});

		// ---- triggers: fire while the hero (or anything, without only_by_hero) stands on their cell ----
		add("trigger", g => g.AddComponent<trigger>());
		add("helppoint", g =>
		{
			trigger T = g.AddComponent<trigger>();
			helppoint H = g.AddComponent<helppoint>();
			H.HELP_IMG = new Sprite();
			H.oppened = mesh("opened", g.transform).gameObject;
			H.oppened.SetActive(false);
			T.trigger_event.AddPersistentListener(H, "open_helppoint");
		});
		GameObject selfie_back = add("selfie_back_jungle", g =>
		{
			selfie_frame S = g.AddComponent<selfie_frame>();
			S.ft_lable_color = new Color(1, 0.9f, 0.4f, 1);
			S.deep.Add(mesh("trees", g.transform).transform);
			S.deep.Add(mesh("hills", g.transform).transform);
		});
		// lvl_8's place sets this backdrop: the hero faces the other way.
		add("selfie_back_cliffs", g =>
		{
			selfie_frame S = g.AddComponent<selfie_frame>();
			S.flip_hero = true;
			S.ft_lable_color = new Color(1, 1, 1, 1);
			S.deep.Add(mesh("rocks", g.transform).transform);
		});
		add("selfie_place", g =>
		{
			trigger T = g.AddComponent<trigger>();
			selfie_place S = g.AddComponent<selfie_place>();
			S.SELFIE_BACK = selfie_back;
			mesh("sign", g.transform);
			T.trigger_event.AddPersistentListener(S, "open_selfie_place");
		});
		// A roof over a room: it fades when one of its targets is gone or is an opened gate.
		add("hider", g =>
		{
			hider H = g.AddComponent<hider>();
			H.root = make.go("root", g.transform);
			H.MESHS = mesh("roof", g.transform).gameObject;
		});

		// A level's story pictures: each child scene is an Animator with a cutscene_set (its state named
		// as the object). cutscene_intro (lvl_1) comes after the language asked on its first viewing;
		// cutscene_eye (lvl_6) opens the eye level's intro (lvl_24).
		foreach (string n in new[] { "cutscene_intro", "cutscene_eye" })
			add(n, g =>
			{
				cutscene C = g.AddComponent<cutscene>();
				C.lang_asc = n == "cutscene_intro";
				for (int i = 1; i < 3; i++)
				{
					GameObject S = make.go("scene_" + i, g.transform);
					S.AddComponent<Animator>();
					S.AddComponent<cutscene_set>();
				}
			});

		// A bare mark with a MeshRenderer (e.g. catch_ene_eye_lvl's victim pointer vdT / vdMR).
		add("marker", g => g.AddComponent<MeshRenderer>());

		// The level colour themes (level.ColorTheme): the shared materials, colours, weather.
		add("theme_day", g => game_scene.day_colours(g.AddComponent<color_theme>(), "day"));
		add("theme_night", g =>
		{
			color_theme C = g.AddComponent<color_theme>();
			C.MAT = game_scene.theme_materials();
			C.holes.water_color = new Color(0.1f, 0.2f, 0.5f, 1);
			C.holes.reflect_color = new Color(0.3f, 0.4f, 0.7f, 1);
			C.holes.line_color = new Color(0.6f, 0.7f, 0.9f, 1);
			C.holes.ground_color = new Color(0.2f, 0.2f, 0.3f, 1);
			C.walls.C01 = new Color(0.3f, 0.3f, 0.5f, 1);
			C.walls.C02 = new Color(0.25f, 0.25f, 0.45f, 1);
			C.walls.C03 = new Color(0.2f, 0.2f, 0.4f, 1);
			C.walls.C04 = new Color(0.15f, 0.15f, 0.35f, 1);
			C.back.back = new Color(0.1f, 0.1f, 0.2f, 1);
			C.back.grid = new Color(0.2f, 0.2f, 0.3f, 1);
			C.shadows = new Color(0, 0, 0.1f, 0.5f);
			C.menu_water_line = new Color(0.5f, 0.6f, 0.9f, 1);
			C.weatherFXstring.Add("rain");
		});

		// ---- the daily pieces: 9 cells wide (walls at x 0 and 8), 5 rows ----
		// The hero is the daily scene's own (its Start must run before prepare_level), not daily_start's.
		daily("daily_start", false, g => { });
		daily("daily_corridor", true, g => { put(get("wall"), g, 2, 2); put(get("wall"), g, 6, 2); });
		// A sleeping guard (as lvl_1's): it keeps its place and strikes whoever steps next to it.
		daily("daily_ene", true, g =>
		{
			ene E = put(get("ene"), g, 4, 3).GetComponent<ene>();
			E.alarm_range = 2;
			E.patrol_range = 0;
		});
		daily("daily_box", true, g => put(get("box"), g, 4, 2).GetComponent<box>().content = get("rnd_powerUP"));
		daily("daily_coin", true, g => { put(coin, g, 3, 2); put(coin, g, 5, 2); });
		daily("daily_end", true, g => make.add<ParticleSystem>("pump", g.transform, 4, 0, 2));
	}

	static GameObject add(string name, System.Action<GameObject> build)
	{
		GameObject g = Engine.Prefab(name, build);
		all.Add(g);
		return g;
	}

	// A blank art placeholder under parent.
	static MeshRenderer mesh(string name, Transform parent, bool animated = false)
	{
		MeshRenderer M = make.add<MeshRenderer>(name, parent);
		if (animated) M.gameObject.AddComponent<AnimatedUV>().MR = M;
		return M;
	}

	// The grid object with its type tag; child(0) "body" is its art (hit mesh and AUV).
	static obj piece(GameObject g, string tag)
	{
		MeshRenderer M = mesh("body", g.transform, true);
		obj O = g.AddComponent<obj>();
		O.name = tag;
		O.hit_meshs = new[] { M };
		O.AUV = M.GetComponent<AnimatedUV>();
		return O;
	}

	static obj alive(obj O, int life, int npc)
	{
		O.life_enable = O.velocable = O.turnable = true;
		O.life = life;
		O.npc = npc;
		O.dead_effect = "dead_effect";
		return O;
	}

	// walk_anim / veloc_anim of the obj call the same methods of the kind's component.
	static void anims(obj O, Component C)
	{
		O.walk_anim.AddPersistentListener(C, "walk_anim");
		O.veloc_anim.AddPersistentListener(C, "veloc_anim");
	}

	static hero._item item(string name, GameObject AIM, int stay, int walk, string select_sound)
	{
		hero._item I = new hero._item();
		I.name = name;
		I.AIM = AIM.GetComponent<aim>();
		I.stay_frame = stay;
		I.walk_frame = walk;
		I.select_sound = select_sound;
		// The attack frame while EV_hero_attak runs.
		I.use = make.curve(0, stay, 0.2f, 7, 1, 7);
		return I;
	}

	static ene enemy(GameObject g, GameObject AIM, int life)
	{
		obj O = alive(piece(g, "ene"), life, -1);
		O.aiming = true;
		ene E = g.AddComponent<ene>();
		if (AIM) E.AIM = AIM.GetComponent<aim>();
		E.anim.stay = 0;
		E.anim.fall = 1;
		E.anim.walk = 2;
		E.anim.veloc = 3;
		E.anim.attack = 4;
		E.anim.attack_sound = "jelly_attack";
		// The lunge toward the target and back while EV_ene_attak runs (0 .. 0.4).
		E.anim.attack_curve = make.curve(0, 0, 0.2f, 0.5f, 0.4f, 0);
		anims(O, E);
		return E;
	}

	static void body_part(obj O)
	{
		O.life_enable = O.aiming = O.aim_block = true;
		O.life = 10;
		O.npc = -1;
		O.dead_effect = "dead_effect";
	}

	// A 2x2 boss: this cell (the lower left) with obj, ene and boss; the level adds the other three
	// cells (boss_part) to BODYOBJS. The GameObject name is the boss's name (events compare it).
	static void boss_prefab(string name, GameObject AIM, System.Action<boss> more)
	{
		add(name, g =>
		{
			ene E = enemy(g, AIM, 10);
			obj O = g.GetComponent<obj>();
			O.name = "boss";
			O.velocable = O.turnable = false;
			body_part(O);
			boss B = g.AddComponent<boss>();
			B.boss_name = name;
			B.ENE = E;
			E.isboss = B;
			B.BODYOBJS = new[] { O };
			B.turnable = g.transform.GetChild(0);
			B.TM = make.add<TextMesh>("life", g.transform, 0.5f, 2, 0.5f);
			B.help_mesh = mesh("help_mesh", g.transform).gameObject;
			more(B);
		});
	}

	static void wall(GameObject g, bool breaks)
	{
		obj O = piece(g, "wall");
		O.aim_block = true;
		O.life_enable = breaks;
		g.AddComponent<wall>().walls = variants(g.transform);
	}

	// The 16 looks of a wall or hole, picked by its neighbours.
	static GameObject[] variants(Transform parent)
	{
		GameObject[] V = new GameObject[16];
		for (int i = 0; i < 16; i++) V[i] = make.go("v" + i, parent);
		return V;
	}

	static Fobj place(GameObject g, string tag)
	{
		Fobj F = g.AddComponent<Fobj>();
		F.name = tag;
		return F;
	}

	static GameObject aim_prefab(string name, bool free_only, params int[][] chains)
	{
		return add(name, g =>
		{
			aim A = g.AddComponent<aim>();
			A.free_only = free_only;
			foreach (int[] xz in chains)
			{
				aim._chain C = new aim._chain();
				for (int i = 0; i < xz.Length; i += 2)
				{
					aim._chain_part P = new aim._chain_part();
					P.MR = mesh("part", g.transform);
					P.T = P.MR.transform;
					P.G = P.T.gameObject;
					P.T.localPosition = new Vector3(xz[i], 0, xz[i + 1]);
					P.G.AddComponent<BoxCollider>();
					C.GO.Add(P);
				}
				A.chain.Add(C);
			}
		});
	}

	// n cells from the owner in direction (dx, dz), as x, z pairs.
	static int[] line(int dx, int dz, int n)
	{
		int[] xz = new int[n * 2];
		for (int i = 0; i < n; i++)
		{
			xz[i * 2] = dx * (i + 1);
			xz[i * 2 + 1] = dz * (i + 1);
		}
		return xz;
	}

	// A copy of a prefab placed inside another prefab at cell (x, z), named as the prefab.
	static GameObject put(GameObject prefab, GameObject parent, int x, int z)
	{
		GameObject g = Object.Instantiate(prefab, parent.transform.position + new Vector3(x, 0, z), Quaternion.identity) as GameObject;
		g.name = prefab.name;
		g.transform.parent = parent.transform;
		return g;
	}

	static void daily(string name, bool point, System.Action<GameObject> more)
	{
		add(name, g =>
		{
			for (int z = 0; z < 5; z++)
			{
				put(get("wall"), g, 0, z);
				put(get("wall"), g, 8, z);
			}
			if (point) make.add<daily_point>("daily_point", g.transform, 4, 0, 0);
			more(g);
		});
	}
}
