/*
 * Builds the UI tree of the "GAME" scene under a "UI" object carrying nui, and fills the fields of
 * nui, joystick, gamepad, set_fps and selfie_cam that the game reads. Each screen is a group:
 * group() makes a hidden root, registers it in N.groups and makes it current, and btn() then
 * stacks buttons down that group and lists them as pad-pointer starts if the group allows it.
 * build_ui runs inside build after pl, g, lnk, sc, uads, iap, loc, dbg and sc.album_MAT are
 * assigned, since buttons and materials here take them. Item buttons and pad hints are built in a
 * fixed child order that later lines read back by index.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "GAME" scene's UI: nui with one root per group and the buttons a player clicks (each wired,
/// as a scene's persistent listener, to the method the game calls), the in-game controls, the
/// gamepad pointer and hints, the tutors and the post-effects.
/// </summary>
public static partial class game_scene
{
	static nui._group cur;	// the group being built: its buttons are where the pad pointer may start
	/// <summary>
	/// Whether btn adds its buttons to cur.GP_start_from_button; set from group's pad argument.
	/// </summary>
	static bool pad_start;
	/// <summary>
	/// Buttons made by btn since the last group() call, giving each its vertical slot; group()
	/// resets it to 0.
	/// </summary>
	static int row;

	/// <summary>
	/// Needs N (set in build_ui) to exist, because the root is parented to N and added to N.groups;
	/// any btn after this call joins this group.
	/// </summary>
	static Transform group(string name, bool pad = true, bool title = true)
	{
		cur = new nui._group { name = name, root = make.go(name, N.transform) };
		// Every group root starts hidden.
		cur.root.SetActive(false);
		N.groups.Add(cur);
		pad_start = pad;
		row = 0;
		// The title's text key is "t_" plus the group name, e.g. "t_settings", placed above the
		// button column.
		if (title) make.text("title", cur.root.transform, "t_" + name).transform.localPosition = new Vector3(0, 700, 0);
		return cur.root.transform;
	}

	// A button with a translated label (ID = its name unless given), listed for the pad pointer.
	static Button btn(string name, Transform parent, Object target, string method, object arg = null, string ID = null)
	{
		Button B = make.button(name, parent, target, method, arg);
		// Slot y = 450 - 150·row: rows 0, 1, 3 give 450, 300, 0. Buttons under child holders of
		// the group (the d-pad, the hero buy holder) still use and advance this shared counter,
		// and it advances even when the caller moves the button afterwards.
		B.transform.localPosition = new Vector3(0, 450 - 150 * row++, 0);
		// The label key is ID when given, else the name, so "daily_locked" shows the "daily" text.
		make.text("label", B.transform, ID ?? name);
		// Uses the current group, not the parent, so a button placed under a holder still counts
		// for the group.
		if (pad_start) cur.GP_start_from_button.Add(B);
		return B;
	}

	/// <summary>
	/// The returned Text is collected in coin_texts, which becomes N.coins_text.
	/// </summary>
	static Text coins(Transform parent)
	{
		Text T = make.text("coins", parent);
		make.text("label", T.transform, "coins");
		return T;
	}

	static void build_ui(Transform GAME, joystick js, gamepad gp, set_fps sfps)
	{
		GameObject UI = make.go("UI");
		// N is assigned here, so no group can be built before this line.
		N = UI.AddComponent<nui>();
		Transform U = UI.transform;
		var coin_texts = new System.Collections.Generic.List<Text>();

		// main_menu: level select, daily, heroes, settings.
		Transform M = sfps.MAIN.main = group("main_menu").gameObject.AddComponent<RectTransform>();
		sfps.MAIN.scale = make.curve(0.4f, 1, 2.4f, 1);
		sfps.MAIN.GAMELABLE = make.text("logo", M, "game_name").gameObject;
		Transform LV = sfps.MAIN.levels = make.go("levels", M).AddComponent<RectTransform>();
		N.levels.title = make.text("group_name", LV);
		N.levels.in_developing = make.text("in_developing", LV, "in_developing").gameObject;
		// 25 level buttons, one per level slot that levels_groups fills for each group.
		N.levels.buttons = new nui._lvl_btn[25];
		for (int i = 0; i < 25; i++)
		{
			nui._lvl_btn L = N.levels.buttons[i] = new nui._lvl_btn();
			// Each calls N.select_level with its 0-based index i, while its name counts from 1.
			L.button = make.button("lvl_" + (i + 1), LV, N, "select_level", i);
			// A 5×5 grid: column i%5 gives x -300..300, row i/5 gives y 300..-300; e.g. i=7 sits
			// at (0,150).
			L.button.transform.localPosition = new Vector3(-300 + 150 * (i % 5), 300 - 150 * (i / 5), 0);
			// Added directly rather than through btn, so the grid leaves row unchanged.
			cur.GP_start_from_button.Add(L.button);
			L.name = make.text("number", L.button.transform);
			L.victims = make.text("victims", L.button.transform);
			L.coins = make.text("coins", L.button.transform);
			L.locked = make.image("locked", L.button.transform).gameObject;
		}
		// The group arrows call change_cur_levels_group with -1 and 1; btn gives them rows 0 and
		// 1, which the next two lines override.
		N.levels.prev = btn("prev_group", LV, pl, "change_cur_levels_group", -1, "prev");
		N.levels.next = btn("next_group", LV, pl, "change_cur_levels_group", 1, "next");
		// The group arrows beside the level grid (the pad pointer moves to the nearest button).
		N.levels.prev.transform.localPosition = new Vector3(-450, 0, 0);
		N.levels.next.transform.localPosition = new Vector3(450, 0, 0);
		Transform OT = sfps.MAIN.other = make.go("other", M).AddComponent<RectTransform>();
		N.MM_daily = btn("daily", OT, N, "daily_btn").gameObject;
		// The locked daily shares the daily label and click method and is moved onto the open one,
		// so at most one of the two needs to be visible.
		N.MM_daily_close = btn("daily_locked", OT, N, "daily_btn", null, "daily").gameObject;
		N.MM_daily_close.transform.localPosition = N.MM_daily.transform.localPosition;
		N.MM_daily_focus = make.image("daily_focus", OT);
		N.MM_daily_focus.gameObject.SetActive(false);
		btn("heroes", OT, N, "open_select_hero");
		btn("settings", OT, N, "show_group", "settings");
		btn("more_games", OT, lnk, "open_more_games");
		btn("site", OT, lnk, "open_quavevan_games_site");
		btn("social", OT, lnk, "open_quavevan_games_twitter");
		btn("share_game", OT, sc, "share_game");
		Button AL = btn("album", OT, N, "show_group", "album");
		// These listeners come after btn's show_group, so the album group is requested before the
		// photo is started and the count refreshed.
		make.listen(AL.onClick, sc, "start_album");
		make.listen(AL.onClick, sc, "update_menu_photo_count");
		coin_texts.Add(coins(OT));
		N.victims_text = new Text[] { make.text("victims", OT) };
		make.text("label", N.victims_text[0].transform, "victims");

		// game_level: pause, the moving controls, the items.
		Transform GL = group("game_level", false, false);
		btn("PauseButton", GL, N, "start_pause", null, "pause");
		N.move_control = make.go("move_control", GL, -300, -700).transform;
		js.stick = make.image("stick", N.move_control).transform;
		js.temp_helper = make.go("temp_helper", N.move_control).transform;
		d_pad D = js.Dpad = make.add<d_pad>("Dpad", N.move_control);
		D.dpad_circle = make.image("circle", D.transform).transform;
		D.dpad_light = make.image("light", D.transform).transform;
		// The d-pad buttons pass ±1 per axis; after PauseButton took row 0 they take rows 1..4 of
		// the shared counter.
		btn("d_up", D.transform, D, "set_Yaxe", 1, "up");
		btn("d_down", D.transform, D, "set_Yaxe", -1, "down");
		btn("d_left", D.transform, D, "set_Xaxe", -1, "left");
		btn("d_right", D.transform, D, "set_Xaxe", 1, "right");
		N.items_control = make.go("items_control", GL, 300, -700).transform;
		// Only shotgun and grenade get a power-up badge.
		N.it_shotgun = item("shotgun", true);
		N.it_grenade = item("grenade", true);
		N.it_jetpack = item("jetpack", false);

		Transform P = group("pause");
		btn("continue", P, N, "show_group", "game_level");
		btn("restart", P, g, "restart_level");
		btn("menu", P, g, "goto_main_menu");
		btn("settings", P, N, "show_group", "settings");

		Transform S = group("settings");
		// Each switch button carries an "on" image that nui keeps as the setting's indicator.
		N.settings.sound_on = make.image("on", btn("sound", S, N, "switch_sound").transform).gameObject;
		N.settings.music_on = make.image("on", btn("music", S, N, "switch_music").transform).gameObject;
		N.settings.dpad_on = make.image("on", btn("dpad", S, N, "switch_dpad").transform).gameObject;
		N.settings.flip_on = make.image("on", btn("flip", S, N, "switch_flip_control").transform).gameObject;
		btn("orientation", S, pl, "switch_hold_screen_orintation");
		// The argument indexes loc.all, which build fills as English then Russian.
		btn("lang_en", S, loc, "set_lang_N", 0, "english");
		btn("lang_ru", S, loc, "set_lang_N", 1, "russian");
		btn("no_ads", S, N, "show_group", "purchase_noADS");
		btn("reset", S, pl, "reset_game");
		btn("back", S, N, "previous_group");

		Transform X = group("exit_game");
		btn("yes", X, g, "exit_game");
		btn("no", X, N, "previous_group");

		Transform DB = group("debug_screen");
		// The button is made first because its own Image is the argument of the debug listener
		// added next.
		Button UC = btn("unlock_cp", DB, null, null);
		make.listen(UC.onClick, dbg, "switch_unlock_CP", UC.GetComponent<Image>());
		btn("back", DB, N, "show_group", "game_level");
		dbg.TXT = make.text("log", DB);

		Transform FL = group("fin_level_screen");
		N.stat_victims = make.text("victims", FL);
		N.stat_coins = make.text("coins", FL);
		btn("next", FL, g, "load_next_level");
		btn("restart", FL, g, "restart_level");
		btn("menu", FL, g, "goto_main_menu");

		Transform R = group("rate_game_1");
		// Opening the rating link is followed by moving on to the level-end screen, the same
		// destination as "later".
		make.listen(btn("rate", R, lnk, "open_rate_game").onClick, N, "show_group", "fin_level_screen");
		btn("later", R, N, "show_group", "fin_level_screen");

		Transform FD = group("fin_daily_screen");
		// One click adds the daily coins, returns to the menu and then calls fin_daily, in the
		// order the listeners are added.
		Button OK = btn("ok", FD, pl, "add_fin_daily_coins");
		make.listen(OK.onClick, g, "goto_main_menu");
		make.listen(OK.onClick, g, "fin_daily");

		Transform DS = group("dead_screen");
		btn("restart", DS, g, "load_level", "");	// reloads the level keeping a bought checkpoint
		btn("menu", DS, g, "goto_main_menu");
		btn("no_ads", DS, N, "show_group", "purchase_noADS");

		Transform CD = group("continue_daily");
		// The string selects the rewarded entry of that name in uads.rewardeds, whose finished and
		// pc events call g.hero_continue_daily.
		btn("watch", CD, uads, "show_rewarded", "continue_daily");
		btn("no", CD, g, "goto_main_menu");

		Transform CP = group("checkpoint_screen");
		btn("buy", CP, N, "buy_checkpoint");
		btn("skip", CP, N, "show_group", "game_level");
		btn("no_ads", CP, N, "show_group", "purchase_noADS");
		coin_texts.Add(coins(CP));

		Transform NA = group("purchase_noADS");
		// Buys the "no_ads" product through the Purchaser.
		btn("buy", NA, iap, "Purchase", "no_ads");
		btn("back", NA, N, "previous_group");

		Transform HP = group("helppoint");
		N.helppoint_image = make.image("help", HP);
		btn("close", HP, N, "show_group", "game_level");

		Transform HS = group("helppoint_shop");
		btn("buy", HS, N, "buy_helppoint");
		btn("close", HS, N, "show_group", "game_level");
		coin_texts.Add(coins(HS));

		Transform CS = group("coin_shop");
		// Selects the "coins" rewarded entry, wired to add_rewarded_coins and
		// check_add_coin_back_to_shop.
		btn("watch", CS, uads, "show_rewarded", "coins");
		btn("back", CS, N, "previous_group");
		coin_texts.Add(coins(CS));

		// select_hero: browse with prev/next; buy (coins) and buy_store are under the buy holder.
		Transform SH = group("select_hero");
		nui._select_hero H = N.NUI_select_hero;
		H.name = make.text("name", SH);
		H.preview = make.image("preview", SH);
		H.NEW = make.text("new", SH, "new").gameObject;
		btn("prev", SH, N, "change_hero", -1);
		btn("next", SH, N, "change_hero", 1);
		H.buy = make.go("buy_holder", SH);
		H.cost = make.text("cost", H.buy.transform);
		btn("buy", H.buy.transform, N, "buy_hero");
		btn("buy_store", H.buy.transform, pl, "try_to_purchase_char");
		H.select = btn("select", SH, N, "select_hero").gameObject;
		H.selected = make.text("selected", SH, "selected").gameObject;
		btn("info", SH, N, "show_group", "select_hero_help");
		btn("back", SH, N, "show_group", "main_menu");
		coin_texts.Add(coins(SH));

		Transform SHH = group("select_hero_help");
		make.text("text", SHH, "hero_help");
		btn("close", SHH, N, "previous_group");

		Transform DC = group("daily_calendar");
		N.daily.date = make.text("date", DC);
		N.daily.done = make.text("done", DC, "done").gameObject;
		// The day arrows call change_player_CurDate with -1 and +1.
		N.daily.prev = btn("prev_day", DC, pl, "change_player_CurDate", -1, "prev");
		N.daily.next = btn("next_day", DC, pl, "change_player_CurDate", 1, "next");
		N.daily.play = btn("play", DC, N, "start_daily");
		btn("back", DC, N, "show_group", "main_menu");

		// group() returns its root, so one-button groups are built inline.
		btn("ok", group("daily_unlocked"), N, "show_group", "daily_calendar");
		btn("ok", group("laboratory"), N, "show_group", "main_menu");

		// lang_set: the language asked before the first cutscene; the cutscene (a level's) adds its
		// start_cutscene to these buttons.
		Transform LS = group("lang_set");
		btn("lang_en", LS, loc, "set_lang_N", 0, "english");
		btn("lang_ru", LS, loc, "set_lang_N", 1, "russian");

		// cutscene: the group's root is the cutscene panel; the level's cutscene adds its
		// fin_cutscene to the skip button, where the pad pointer starts.
		Transform CU = group("cutscene", true, false);
		N.cutscene.cutscene = CU.gameObject;
		N.cutscene._root = make.go("_root", CU).transform;
		N.cutscene.back_button = btn("skip", CU, null, null).gameObject;
		N.cutscene.hend = make.go("hend", CU);
		N.cutscene.hend_im = N.cutscene.hend.AddComponent<Image>();
		N.cutscene.hend.SetActive(false);

		// An empty group with no buttons or title.
		group("cinematic", false, false);

		Transform CE = group("confirm_evacuation");
		btn("leave", CE, N, "set_confirm", 1);
		btn("stay", CE, N, "set_confirm", -1);

		// selfie_place: selfie_root holds the place's frame; hero_selfie (face first, then each
		// hero's kit) stays outside it, since opening a place clears selfie_root. No pad pointer:
		// the frame itself reads the pad's confirm and cancel.
		Transform SP = group("selfie_place", false);
		N.selfie_root = make.go("selfie_root", SP).transform;
		N.hero_selfie = make.go("hero_selfie", SP).transform;
		make.image("face", N.hero_selfie);
		btn("shot", SP, sc, "shot");
		btn("flip", SP, sc, "switch_hero_position", null, "turn");
		btn("close", SP, N, "show_group", "game_level");

		Transform SR = group("selfie_result");
		btn("share", SR, sc, "share");
		btn("close", SR, N, "show_group", "game_level");

		// album: the photos of the selfie places, one at a time, under the count of those taken.
		Transform AB = group("album", true, false);
		make.text("title", AB, "t_album");
		sc.menu_photo_count = make.text("taken", AB);
		Image PH = make.image("photo", AB);
		// sc.album_MAT must already exist; build creates it before calling build_ui.
		PH.material = sc.album_MAT;
		sc.album_photo_GO = PH.gameObject;
		sc.photo_count = make.text("photo_count", AB);
		sc.photo_need_lvl = make.text("photo_need_lvl", AB);
		btn("prev", AB, sc, "change_photo", -1);
		btn("next", AB, sc, "change_photo", 1);
		btn("share", AB, sc, "share_album");
		btn("back", AB, N, "show_group", "main_menu");

		// Taken after every coins() call; coin texts made after this line would not be in the
		// array.
		N.coins_text = coin_texts.ToArray();

		// Outside the groups: cinematic planes, tutors, input blocker, post-effects, pad pointer.
		N.cinematic_planes = new Image[] { make.image("plane_top", U), make.image("plane_bottom", U) };
		// The cinematic bars start fully transparent.
		foreach (Image I in N.cinematic_planes) I.color = new Color(0, 0, 0, 0);
		N.tutor_move = tutor_of(tutor._typ.move, "tutor_move", U).gameObject;
		tutor TA = tutor_of(tutor._typ.attack, "tutor_attak", U);
		N.tutor_attak = TA.gameObject;
		N.tutor_item = tutor_of(tutor._typ.item, "tutor_item", U);
		N.tutor_item.focusIM = make.image("focus", N.tutor_item.transform);
		// child(0).child(0) of an item is the selection mark under its count Text, as item()
		// builds it.
		N.tutor_item.target_gren = N.it_grenade.GetChild(0).GetChild(0);
		N.tutor_item.target_jet = N.it_jetpack.GetChild(0).GetChild(0);

		N.screen_holder = make.image("screen_holder", U).gameObject;
		N.screen_holder.SetActive(false);
		N.post.black = make.image("black", U);
		N.post.black.color = new Color(0, 0, 0, 1);
		N.post.glow = make.image("glow", U);
		N.post.glow.gameObject.AddComponent<glow_post>().GIM = N.post.glow;
		N.post.glow.gameObject.SetActive(false);
		N.post.parachutist = make.go("parachutist", U);
		make.image("parachute", N.post.parachutist.transform);
		make.image("hero", N.post.parachutist.transform);
		N.post.parachutist.SetActive(false);
		N.post.wind = make.image("wind", U).gameObject;
		N.post.wind.SetActive(false);
		// build later reads wait_purchaise from this object for the Purchaser.
		N.post.wait = make.add<wait_purchaise>("wait", U).gameObject;
		make.text("label", N.post.wait.transform, "wait");
		N.post.wait.SetActive(false);

		gp.finger = make.go("pad_pointer", U).transform;
		// Both hand images sit under this child that carries the finger component, not directly
		// under the pointer.
		Transform bounce = make.add<finger>("bounce", gp.finger).transform;
		gp.finger_MR = make.image("pad_hand", bounce);
		gp.finger_mesh = gp.finger_MR.gameObject;
		gp.alter_finger_mesh = make.image("touch_hand", bounce).gameObject;
		gp.finger.gameObject.SetActive(false);
		// Attack hints live in the world (show_attack_button puts them on the target cell).
		gp.root = make.go("pad_hints", GAME);
		gp.Y = hint("Y", gp);
		gp.B = hint("B", gp);
		gp.A = hint("A", gp);
		gp.X = hint("X", gp);
		// The order Y, B, A, X matches the hint objects above.
		gp.TMbutton = new TextMesh[] { label(gp.Y), label(gp.B), label(gp.A), label(gp.X) };
		gp.circle = new Material { name = "circle" };
		gp.color_themes = new gamepad._color_themes[] {
			new gamepad._color_themes { name = "android", Y = new Color(1, 0.8f, 0, 1), B = new Color(0.9f, 0.1f, 0.1f, 1), A = new Color(0.1f, 0.8f, 0.2f, 1), X = new Color(0.1f, 0.4f, 1, 1) },
			new gamepad._color_themes { name = "ios", Y = new Color(1, 1, 1, 1), B = new Color(1, 1, 1, 1), A = new Color(1, 1, 1, 1), X = new Color(1, 1, 1, 1) } };
	}

	// An item button: child(0) the count Text with child(0) the selection mark (SpriteRenderer) and,
	// for shotgun and grenade, child(1) the power-up badge whose child(0) is its count Text.
	static Transform item(string name, bool badge)
	{
		// Calls g.select_hero_item_if_no_ev with the item name; made without btn, so it takes no
		// row, no label and no pad start.
		Button B = make.button(name, N.items_control, g, "select_hero_item_if_no_ev", name);
		Text count = make.text("count", B.transform);
		make.add<SpriteRenderer>("mark", count.transform);
		if (badge) make.text("count", make.image("badge", count.transform).transform);
		return B.transform;
	}

	static tutor tutor_of(tutor._typ typ, string name, Transform parent)
	{
		tutor T = make.add<tutor>(name, parent);
		// Only the attack tutor gets a RectTransform.
		if (typ == tutor._typ.attack) T.gameObject.AddComponent<RectTransform>();
		T.typ = typ;
		T.root = make.go("root", T.transform).transform;
		T.hend = make.go("hand", T.root).transform;
		T.hendIM = T.hend.gameObject.AddComponent<Image>();
		T.PS = make.add<ParticleSystem>("trail", T.hend);
		T.gameObject.SetActive(false);
		return T;
	}

	static Transform hint(string name, gamepad gp)
	{
		Transform T = make.go(name, gp.root.transform).transform;
		// The hint shows its own name as the letter, on a TextMesh under a "circle" child.
		make.add<TextMesh>("label", make.go("circle", T).transform).text = name;
		return T;
	}

	static TextMesh label(Transform hint)
	{
		// Relies on hint's layout: child(0) is the circle, whose child(0) holds the TextMesh.
		return hint.GetChild(0).GetChild(0).GetComponent<TextMesh>();
	}
}
