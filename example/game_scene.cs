using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired.Integration.UnityUI;

/// <summary>
/// The "GAME" scene, built in code as the scene file would set it: G (first: save_load.Awake reads
/// its statics) with every share, then player before save_load, then the rest. The UI is in
/// game_ui.cs.
/// </summary>
public static partial class game_scene
{
	static G g;
	static player pl;
	static localization loc;
	static debug dbg;
	static links lnk;
	static my_UnityAds uads;
	static Purchaser iap;
	static selfie_cam sc;
	static nui N;

	// Effects the game fires by name (G.add_effect).
	static string[] EFFECTS = { "add_checkpoint", "add_coin", "add_grenade", "add_grenade_powerUP", "add_health",
		"add_jetpack", "add_plus", "add_shotgun", "add_shotgun_powerUP", "bang", "bang_eye", "bang_eye_small",
		"bang_glow", "bang_small", "bang_trail", "bang_wave", "bloob_trail", "bloob_trail_eye", "blue_alarm",
		"blue_question", "boss1_add_child", "box_pieces", "burn_eye", "burning", "burning_glow",
		"burning_place_fire", "crack_wall_pieces", "dead_effect", "dust", "dust_floor", "energy", "gilz", "glow",
		"hero_shoot", "hero_shoot2", "jelly_bloob", "kill_blob", "kill_blob_big", "red_alarm", "success" };

	// Sounds the game plays by name (G.play_sound, play_sound_volume).
	static string[] SOUNDS = { "bang", "battery_on", "bloob_fall", "bloob_fotstep", "boss1_dead_start", "boss2_attack",
		"boss2_eye", "boss2_fall", "boss2_morph", "boss2_start", "boss2_wake_up", "burning_place_start",
		"burning_start", "click", "copter_start", "copter_turn_up", "daily_close", "daily_pump", "earthsquake",
		"eye_born", "eye_generator", "eye_poof", "gate_close", "gate_open", "get_checkpoint", "ground_break",
		"hit_body", "item_jetpack", "jelly_alarm", "jetpack", "jetpack_charging", "load_gun", "mine_timer",
		"move_obj", "open_new_stuff", "photo_selfie", "shotgun_fire", "shotgun_fire_pup", "smoke_bomb_start",
		"step_1", "step_2", "step_3", "step_4", "step_5", "step_6", "throwing", "thunder01", "thunder02",
		"thunder03", "thunder04", "tube", "victim_find_target", "wall_break" };

	public static void build()
	{
		GameObject GO = new GameObject("GAME");
		g = GO.AddComponent<G>();
		events ev = GO.AddComponent<events>();
		pl = GO.AddComponent<player>();
		save_load sl = GO.AddComponent<save_load>();
		loc = GO.AddComponent<localization>();
		joystick js = GO.AddComponent<joystick>();
		gamepad gp = GO.AddComponent<gamepad>();
		dbg = GO.AddComponent<debug>();
		lnk = GO.AddComponent<links>();
		my_AdMob admob = GO.AddComponent<my_AdMob>();
		uads = GO.AddComponent<my_UnityAds>();
		iap = GO.AddComponent<Purchaser>();
		analytic anal = GO.AddComponent<analytic>();
		sc = make.add<selfie_cam>("selfie", GO.transform);
		sc.album_MAT = new Material { name = "album" };

		// A first run: each group opens at its first level (levels counted over all groups from 1, as
		// save_load.reset_all does); the daily opens after lvl_2 (or the last level of a shorter group 0).
		G._levels_group[] groups = level_maps.levels_groups();
		int first = 1;
		foreach (G._levels_group LG in groups)
		{
			if (LG.cur_lvl == 0) LG.cur_lvl = first;
			foreach (string L in LG.levels) if (!string.IsNullOrEmpty(L)) first++;
		}
		int n = groups.Length > 0 ? System.Array.FindAll(groups[0].levels, L => !string.IsNullOrEmpty(L)).Length : 0;
		pl.daily_open_after_level = System.Math.Min(2, n);
		// Boots to the main menu (true would send a first run straight into lvl_1).
		pl.start_from_first_lvl = false;

		loc.all = new TextAsset[] { lang("en"), lang("ru") };
		admob.interstitial_android = "ca-app-pub-test/interstitial";
		// The debug hotkeys (Q, R) stay off as in a release: the debug screen toggles the paid checkpoint unlock.
		dbg.use_hotkey = false;
		uads.rewardeds = new my_UnityAds._rewardeds[] {
			reward("continue_daily", g, "hero_continue_daily"),
			reward("coins", pl, "add_rewarded_coins", "check_add_coin_back_to_shop") };

		// Cameras: G.LateUpdate shakes the main camera around local (0,25,0); set_fps sizes it.
		Transform CamRoot = make.go("CamRoot").transform;
		Camera cam = make.add<Camera>("Main Camera", CamRoot, 0, 25, 0);
		cam.transform.localEulerAngles = new Vector3(90, 0, 0);
		set_fps sfps = cam.gameObject.AddComponent<set_fps>();
		// The hi-res screenshot (K) renders this camera into the project's screenshots folder under
		// Application.dataPath, which it does not create: the folder is kept there, as in the project.
		cam.gameObject.AddComponent<make_screenshot>();
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "screenshots"));

		GameObject ES = make.go("EventSystem");
		gp.ES = ES.AddComponent<EventSystem>();
		gp.SIM = ES.AddComponent<RewiredStandaloneInputModule>();
		gp.SIM.submitButton = "confirm";

		build_ui(GO.transform, js, gp, sfps);

		sc.NShare = sc.gameObject.AddComponent<NativeShare>();
		sc.RTphoto = new RenderTexture(512, 512, 24);
		sc.selfie_help_cam = make.add<Camera>("selfie_cam", sc.transform);
		sc.selfie_help_cam.targetTexture = sc.RTphoto;
		sc.ft_lable = make.add<SpriteRenderer>("ft_lable", sc.transform);
		sc.share_game_tex = new Texture2D(64, 64);
		// The album: one photo for each selfie backdrop (the file is named after it), and the level
		// whose selfie place has it.
		sc.photos = new string[] { "selfie_back_jungle", "selfie_back_cliffs" };
		sc.photos_lvls = new int[] { 2, 8 };

		iap.wait = N.post.wait.GetComponent<wait_purchaise>();

		G._shares S = g.shares;
		S.GAME = g; S.CamRoot = CamRoot; S.Cam = cam; S.JS = js; S.EV = ev; S.NUI = N; S.DBG = dbg; S.PL = pl;
		S.Uads = uads; S.AdMob = admob; S.SL = sl; S.LINKS = lnk; S.IAP = iap; S.ANAL = anal; S.SFPS = sfps;
		S.SC = sc; S.GP = gp; S.LOC = loc;

		g.cur_font = new Font();
		g.effects_pool = make.go("effects", GO.transform).transform;
		foreach (string E in EFFECTS) make.add<ParticleSystem>(E, g.effects_pool);

		Transform A = make.go("audio", GO.transform).transform;
		foreach (string s in SOUNDS) g.audio.Aclip.Add(new AudioClip { name = s });
		g.audio.ambient = make.add<AudioSource>("ambient", A);
		g.audio.ambient.loop = true;
		g.audio.Asource = new AudioSource[8];
		for (int i = 0; i < 8; i++) g.audio.Asource[i] = make.add<AudioSource>("source_" + i, A);

		G._curves C = g.curves;
		C.phase_go = make.curve(0, 0, 1, 1);
		C.phase_go_ene = make.curve(0, 0, 1, 1);
		C.phase_veloc = make.curve(0, 0, 1, 1);
		C.phase_obj_from_box = make.curve(0, 0, 0.4f, 1.2f, 0.8f, 0);
		C.copter_evacuation_x = make.curve(0, -6, 1, 0, 2, 0, 3.2f, 4);
		C.copter_evacuation_z = make.curve(0, 14, 1, 4, 2, 4, 3.2f, 16);
		C.copter_rope = make.curve(0, 0, 0.5f, 1, 1, 0);
		C.sucker_jump = make.curve(0, 0, 0.5f, 1.5f, 1, 0);
		C.jetpack = make.curve(0, 0, 0.5f, 2, 1, 0);
		C.show_ene = make.curve(0, 0, 0.5f, 1, 1, 0);
		C.ene_eye_fin_lvl = make.curve(0, 0, 0.5f, 1, 1, 0);
		C.boss2_attack = make.curve(0, 0, 0.3f, -0.5f, 0.6f, 1, 1, 0);
		C.boss2_falling = make.curve(0, 3, 0.7f, 0, 1, 0);

		Transform selfie = N.hero_selfie;
		g.CHARS = new G._chars[] {
			hero("Rex", 0, 1, 1, 1, 1, selfie),
			hero("Bolt", 10, 2, 1, 1, 1, selfie),
			hero("Nova", 25, 2, 2, 2, 1, selfie),
			hero("Titan", 40, 3, 3, 2, 2, selfie) };
		g.CHARS[3].infinity_shotgun_powerUP = true;
		g.levels_group = groups;

		// Shared objects: the evacuation copter, the jelly wave, rain, the copter sound, the menu water.
		G._share_objs SO = g.share_objs;
		jelly_wave JW = make.add<jelly_wave>("jelly_wave", GO.transform);
		JW.CHS = new Transform[] { make.go("wave_0", JW.transform, -1).transform, make.go("wave_1", JW.transform, 0).transform, make.go("wave_2", JW.transform, 1).transform };
		SO.jelly_wave = JW.gameObject;
		SO.copter_big = copter(GO.transform);
		SO.copter_loop = make.add<AudioSource>("copter_loop", A);
		SO.copter_loop.loop = true;
		SO.copter_loop.clip = new AudioClip { name = "copter_loop" };
		SO.menu_water = make.go("menu_water", GO.transform);
		g.weatherFX = make.go("weatherFX", GO.transform).transform;
		SO.rain = make.add<ParticleSystem>("rain", g.weatherFX).gameObject;
		// The storm's flashes and thunder while it rains.
		SO.rain.AddComponent<lightning>();
		make.add<ParticleSystem>("snow", g.weatherFX);

		G._level LV = g.level;
		LV.border_L = make.go("border_L", GO.transform).transform;
		LV.border_R = make.go("border_R", GO.transform).transform;
		LV.border_U = make.go("border_U", GO.transform).transform;
		LV.border_D = make.go("border_D", GO.transform).transform;
		g.color_themes = new color_theme[] { theme("menu", GO.transform), theme("storm", GO.transform, "rain"), theme("winter", GO.transform, "snow") };
		LV.Menu_theme = g.color_themes[0];

		_editor ed = make.add<_editor>("editor", GO.transform);
		ed.cursor = make.go("cursor", ed.transform).transform;
		ed.objects = prefabs.all;
		S.ed = ed;
	}

	static TextAsset lang(string name)
	{
		return new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "lang", name + ".txt"))) { name = name };
	}

	static my_UnityAds._rewardeds reward(string name, Object target, params string[] methods)
	{
		my_UnityAds._rewardeds R = new my_UnityAds._rewardeds { name = name, if_pc = new UnityEvent(), if_ready = new UnityEvent(),
			if_not_ready = new UnityEvent(), if_finished = new UnityEvent(), if_skipped = new UnityEvent(), if_failed = new UnityEvent() };
		foreach (string M in methods)
		{
			make.listen(R.if_finished, target, M);
			make.listen(R.if_pc, target, M);
		}
		return R;
	}

	// A hero: its skin, its selfie kit under hero_selfie, and its daily limits.
	static G._chars hero(string name, int cost, int life, int shotgun, int grenade, int jetpack, Transform selfie)
	{
		G._chars C = new G._chars { name = name, cost = cost, opened = cost == 0, NEW = cost != 0, max_health = life,
			max_shotgun = shotgun, max_grenade = grenade, max_jetpack = jetpack };
		C.skin = new Material { name = "skin_" + name, mainTexture = new Texture2D(16, 16) };
		C.selfie_skin = make.go("kit_" + name, selfie);
		C.selfie_skin.SetActive(false);
		return C;
	}

	// The big copter: child(0) the body, a rope of 8 nodes (the evacuation hangs objects on 1..6),
	// each node after the first with its segment as child(0).
	static Transform copter(Transform parent)
	{
		copter_big CB = make.add<copter_big>("copter_big", parent);
		make.add<MeshRenderer>("body", CB.transform);
		CB.rope_root = make.go("rope", CB.transform);
		for (int i = 0; i < 8; i++)
		{
			Transform node = make.go("node_" + i, CB.rope_root.transform).transform;
			if (i > 0) make.add<MeshRenderer>("segment", node);
			CB.rope.Add(new copter_big._rope { node = node });
		}
		return CB.transform;
	}

	// The colour themes (a level's theme prefab too) share one set of materials, as the material
	// assets are shared in the game.
	static color_theme._mat MAT;
	public static color_theme._mat theme_materials()
	{
		if (MAT == null)
		{
			MAT = new color_theme._mat();
			foreach (System.Reflection.FieldInfo F in typeof(color_theme._mat).GetFields())
				F.SetValue(MAT, new Material { name = F.Name });
		}
		return MAT;
	}

	static color_theme theme(string name, Transform parent, params string[] weather)
	{
		color_theme T = make.add<color_theme>("theme_" + name, parent);
		day_colours(T, name);
		T.weatherFXstring.AddRange(weather);
		return T;
	}

	// The day colours, with the shared materials and an ambient sound of that name.
	public static void day_colours(color_theme T, string name)
	{
		T.MAT = theme_materials();
		T.ambient = new AudioClip { name = "ambient_" + name };
		T.holes.water_color = new Color(0.2f, 0.5f, 0.8f, 1);
		T.holes.reflect_color = new Color(0.6f, 0.8f, 1, 1);
		T.holes.line_color = new Color(1, 1, 1, 1);
		T.holes.ground_color = new Color(0.3f, 0.25f, 0.2f, 1);
		T.walls.C01 = new Color(0.5f, 0.5f, 0.55f, 1);
		T.walls.C02 = new Color(0.4f, 0.4f, 0.45f, 1);
		T.walls.C03 = new Color(0.3f, 0.3f, 0.35f, 1);
		T.walls.C04 = new Color(0.2f, 0.2f, 0.25f, 1);
		T.back.back = new Color(0.15f, 0.2f, 0.25f, 1);
		T.back.grid = new Color(0.25f, 0.3f, 0.35f, 1);
		T.shadows = new Color(0, 0, 0, 0.5f);
		T.menu_water_line = new Color(1, 1, 1, 1);
	}
}
