using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// UI controller (G.NUI): shows one group of screens at a time, fills the level select, result,
/// daily, hero and settings screens, and places the in-game controls.
/// </summary>
public class nui : MonoBehaviour {

	/// <summary>
	/// One screen: show_group(name) shows root and hides the other roots. The gamepad pointer starts
	/// from the first usable button of GP_start_from_button.
	/// </summary>
	[System.Serializable]
	public class _group
	{
		public string name = string.Empty;
		public GameObject root;
		public List<Button> GP_start_from_button = new List<Button>();
		public bool visible_finger = true;
	}
	[System.Serializable]
	public class _post
	{
		public Image black;
		public Image glow;
		public GameObject parachutist;
		public GameObject wind;
		public GameObject wait;
	}
	[System.Serializable]
	public class _cutscene_ui
	{
		public Transform _root;
		public GameObject cutscene;
		public GameObject back_button;
		public GameObject hend;
		public Image hend_im;
	}
	[System.Serializable]
	public class _select_hero
	{
		public int cur_shown;
		public Text name;
		public Text cost;
		public Image preview;	//its material gets the hero's skin texture
		public GameObject NEW;
		public GameObject buy;		//buttons buy_hero and player.try_to_purchase_char
		public GameObject select;	//button select_hero
		public GameObject selected;
	}
	[System.Serializable]
	public class _lvl_btn
	{
		public Button button;	//calls select_level(index)
		public Text name;
		public Text victims;
		public Text coins;
		public GameObject locked;
	}
	[System.Serializable]
	public class _levels
	{
		public Text title;
		public Button prev;		//player.change_cur_levels_group(-1)
		public Button next;		//player.change_cur_levels_group(1)
		public GameObject in_developing;
		public _lvl_btn[] buttons;
	}
	[System.Serializable]
	public class _daily
	{
		public Text date;
		public GameObject done;
		public Button prev;		//player.change_player_CurDate(-1)
		public Button next;		//player.change_player_CurDate(1)
		public Button play;		//start_daily
	}
	[System.Serializable]
	public class _settings
	{
		public GameObject sound_on;
		public GameObject music_on;
		public GameObject dpad_on;
		public GameObject flip_on;
	}

	public List<_group> groups = new List<_group>();
	public string cur_group = string.Empty;
	// The screens the player came through; the last one is last_group.
	List<string> way = new List<string>();
	public string last_group { get { return way.Count > 0 ? way[way.Count - 1] : string.Empty; } }
	[System.NonSerialized] public _group cur_group_S;	//null when the shown name has no group
	/// <summary>
	/// Answer of confirm_evacuation: 0 none yet, &lt; 0 stay, &gt; 0 leave.
	/// </summary>
	public int confirm;

	public GameObject screen_holder;
	public _post post;
	public _cutscene_ui cutscene;
	public _select_hero NUI_select_hero;
	public _levels levels;
	public _daily daily;
	public _settings settings;

	[Header("game_level")]
	public tutor tutor_item;
	public GameObject tutor_move;
	public GameObject tutor_attak;
	public Transform move_control;	//holds the joystick and the d-pad
	public Transform items_control;	//holds it_shotgun, it_grenade, it_jetpack
	public Transform it_shotgun;
	public Transform it_grenade;
	public Transform it_jetpack;
	public float item_step = 120f;
	public Image[] cinematic_planes;

	[Header("main menu")]
	public GameObject MM_daily;
	public GameObject MM_daily_close;
	public Image MM_daily_focus;
	public Text[] coins_text;
	public Text[] victims_text;

	[Header("screens")]
	public Text stat_victims;
	public Text stat_coins;
	public Image helppoint_image;
	public Transform hero_selfie;
	public Transform selfie_root;

	string delay_group;
	float delay_timer = -1f;
	int shown_coins = int.MinValue;
	bool landscape;
	Vector3 move_pos, items_pos;

	void Awake()
	{
		// The scene places the controls for the unflipped layout; flip mirrors them in x.
		move_pos = move_control.localPosition;
		items_pos = items_control.localPosition;
	}

	void Start()
	{
		start_controls();
	}

	void Update()
	{
		if (delay_timer >= 0f)
		{
			delay_timer -= Time.deltaTime;
			if (delay_timer < 0f)
				show_group(delay_group);
		}
		// EV_end_cinematic fades the planes out once cinematic_mod is off.
		if (cur_group == "cinematic" && G.GAME.level.cinematic_mod)
			foreach (Image I in cinematic_planes)
				I.color = new Color(0f, 0f, 0f, Mathf.Clamp(I.color.a + Time.deltaTime * 4f, 0f, 0.75f));
		if (shown_coins != G.PL.coins)
			report_coins_stat();
		if (landscape != Screen.width >= Screen.height)
			update_screen_control_pos();
	}

	public void show_group(string name)
	{
		if (name != cur_group)
			way.Add(cur_group);
		cur_group = name;
		cur_group_S = null;
		foreach (_group S in groups)
		{
			if (S.name == name)
				cur_group_S = S;
			else
				S.root.SetActive(false);
		}
		if (cur_group_S != null)
			cur_group_S.root.SetActive(true);

		if (name == "confirm_evacuation") confirm = 0;
		if (name == "main_menu")
		{
			print_opened_victims();
			set_levels_group();
			set_daily_btn();
		}
		if (name == "daily_calendar") set_daily_btn();
		if (name == "select_hero")
		{
			set_select_hero();
			repaint_select_hero();
		}
		if (name == "settings") set_settings();

		if (cur_group_S != null)
			G.GP.finger_start_from(cur_group_S.visible_finger);
		else
			G.GP.finger_hide();
	}

	/// <summary>
	/// Back along the way the player came: the screen left and the one returned to leave the way.
	/// </summary>
	public void previous_group()
	{
		int n = way.Count;
		show_group(last_group);
		if (n > 0) way.RemoveRange(n - 1, way.Count - n + 1);
	}

	/// <summary>
	/// Shown from Update: ad callbacks may come from another thread.
	/// </summary>
	public void delay_show_group(string name)
	{
		delay_group = name;
		delay_timer = 0.1f;
	}

	public void click_sound()
	{
		G.GAME.play_sound("click", false, true);
	}

	public void start_pause()
	{
		show_group("pause");
	}

	//confirm_evacuation buttons: 1 leave, -1 stay
	public void set_confirm(int C)
	{
		confirm = C;
	}

	// ---- statistics ----

	public void calculate_saved_npc_count()
	{
		G.PL.saved_npc_count = 0;
		foreach (player._global_progress P in G.PL.saved_npc)
			G.PL.saved_npc_count += P.count;
	}

	/// <summary>
	/// Global number of the first level of group g: levels are counted over all groups from 1, as
	/// save_load.reset_all does.
	/// </summary>
	int first_lvl(int g)
	{
		int N = 1;
		for (int i = 0; i < g; i++)
			foreach (string L in G.GAME.levels_group[i].levels)
				if (!string.IsNullOrEmpty(L)) N++;
		return N;
	}

	/// <summary>
	/// Keeps the best results of the finished level and opens the next one. Calling it twice for
	/// the same run changes nothing.
	/// </summary>
	public void update_level_statistic()
	{
		G._levels_group LG = G.GAME.levels_group[G.PL.cur_levels_group];
		int l = System.Array.IndexOf(LG.levels, G.GAME.level.name);
		LG.victim_max[l] = G.PL.total_lvl_victims;
		LG.victim_opened[l] = System.Math.Max(LG.victim_opened[l], G.PL.saved_lvl_victims);
		LG.coin_max[l] = G.PL.total_lvl_coins;
		LG.coin_opened[l] = System.Math.Max(LG.coin_opened[l], G.PL.saved_lvl_coins);
		int N = first_lvl(G.PL.cur_levels_group) + l + 1;
		if (LG.cur_lvl < N) LG.cur_lvl = N;
		G.SL.save_progress();
	}

	/// <summary>
	/// Every caller reports a finished level (lvl_1's end goes straight to the menu), so the
	/// statistic is stored here too.
	/// </summary>
	public void report_level_stat()
	{
		update_level_statistic();
		stat_victims.text = G.PL.saved_lvl_victims + "/" + G.PL.total_lvl_victims;
		stat_coins.text = G.PL.saved_lvl_coins + "/" + G.PL.total_lvl_coins;
	}

	public void report_coins_stat()
	{
		shown_coins = G.PL.coins;
		foreach (Text T in coins_text)
			T.text = G.decod(G.PL.coins).ToString();
	}

	public void print_opened_victims()
	{
		calculate_saved_npc_count();
		foreach (Text T in victims_text)
			T.text = G.PL.saved_npc_count.ToString();
	}

	// ---- level select (main_menu) ----

	bool lvl_open(int i)
	{
		G._levels_group LG = G.GAME.levels_group[G.PL.cur_levels_group];
		return !LG.in_developing && !string.IsNullOrEmpty(LG.levels[i]) &&
			first_lvl(G.PL.cur_levels_group) + i <= LG.cur_lvl && LG.victim_block[i] <= G.PL.saved_npc_count;
	}

	public void set_levels_group()
	{
		calculate_saved_npc_count();
		G._levels_group LG = G.GAME.levels_group[G.PL.cur_levels_group];
		levels.title.text = LG.name;
		levels.title.color = LG.lable_color;
		levels.prev.interactable = G.PL.cur_levels_group > 0;
		levels.next.interactable = G.PL.cur_levels_group < G.GAME.levels_group.Length - 1;
		levels.in_developing.SetActive(LG.in_developing);
		int first = first_lvl(G.PL.cur_levels_group);
		for (int i = 0; i < levels.buttons.Length; i++)
		{
			_lvl_btn B = levels.buttons[i];
			bool exist = i < LG.levels.Length && !string.IsNullOrEmpty(LG.levels[i]);
			B.button.gameObject.SetActive(exist);
			if (!exist) continue;
			bool open = lvl_open(i);
			B.button.interactable = open;
			B.locked.SetActive(!open);
			B.name.text = (first + i).ToString();
			B.victims.text = LG.victim_opened[i] + "/" + LG.victim_max[i];
			B.coins.text = LG.coin_opened[i] + "/" + LG.coin_max[i];
		}
	}

	//level button i of the level select (locked buttons are not interactable)
	public void select_level(int i)
	{
		G.GAME.load_level(G.GAME.levels_group[G.PL.cur_levels_group].levels[i]);
	}

	// ---- daily ----

	/// <summary>
	/// Main menu daily button (MM_daily and MM_daily_close): the calendar once open; the unlock
	/// when group 0 is played past daily_open_after_level; a shake before that.
	/// </summary>
	public void daily_btn()
	{
		if (G.PL.daily_open)
			show_group("daily_calendar");
		else if (G.GAME.levels_group[0].cur_lvl > G.PL.daily_open_after_level)
		{
			if (!G.EV.EV_exist("EV_open_daily"))
				G.EV.add_EV("EV_open_daily");
		}
		else
			G.EV.add_EV_shake_closed_daily();
	}

	bool daily_done()
	{
		return G.SL.load_bool(G.PL.CurDate.Date.ToString());
	}

	public void set_daily_btn()
	{
		MM_daily.SetActive(G.PL.daily_open);
		MM_daily_close.SetActive(!G.PL.daily_open);
		System.DateTime D = G.PL.CurDate.Date;
		daily.date.text = D.ToString("yyyy-MM-dd");
		daily.done.SetActive(daily_done());
		daily.prev.interactable = D > G.PL.FirstDailyDate.Date;
		daily.next.interactable = D < G.PL.today;
		daily.play.interactable = !daily_done() && D <= G.PL.today;
	}

	public void start_daily()
	{
		if (!daily_done() && G.PL.CurDate.Date <= G.PL.today)
			G.GAME.load_level("daily");
	}

	// ---- hero shop (select_hero) ----

	public void open_select_hero()
	{
		NUI_select_hero.cur_shown = G.PL.cur_hero;
		show_group("select_hero");
	}

	public void set_select_hero()
	{
		int I = NUI_select_hero.cur_shown;
		G._chars C = G.GAME.CHARS[I];
		NUI_select_hero.name.text = C.name;
		NUI_select_hero.cost.text = C.cost.ToString();
		NUI_select_hero.buy.SetActive(!C.opened);
		NUI_select_hero.select.SetActive(C.opened && G.PL.cur_hero != I);
		NUI_select_hero.selected.SetActive(C.opened && G.PL.cur_hero == I);
	}

	/// <summary>
	/// The NEW badge keeps its load-time state (NEW2) for this session; a seen hero is saved as not
	/// new.
	/// </summary>
	public void repaint_select_hero()
	{
		G._chars C = G.GAME.CHARS[NUI_select_hero.cur_shown];
		NUI_select_hero.preview.material.mainTexture = C.skin.mainTexture;
		NUI_select_hero.NEW.SetActive(C.NEW2);
		if (C.NEW)
		{
			C.NEW = false;
			G.SL.save_skins();
		}
	}

	//arrows: -1 / 1; heroes hidden from the store are skipped
	public void change_hero(int to)
	{
		int n = G.GAME.CHARS.Length;
		int I = NUI_select_hero.cur_shown;
		for (int k = 0; k < n; k++)
		{
			I = ((I + to) % n + n) % n;
			if (G.GAME.CHARS[I].enable_in_store) break;
		}
		NUI_select_hero.cur_shown = I;
		set_select_hero();
		repaint_select_hero();
	}

	public void select_hero()
	{
		G.PL.cur_hero = NUI_select_hero.cur_shown;
		G.SL.save_skins();
		set_select_hero();
	}

	/// <summary>
	/// Buys the shown hero with coins; without enough coins the coin shop opens
	/// (player.check_add_coin_back_to_shop returns from it).
	/// </summary>
	public void buy_hero()
	{
		int I = NUI_select_hero.cur_shown;
		if (!enough_coins(G.GAME.CHARS[I].cost)) return;
		G.PL.coins = G.cod(G.decod(G.PL.coins) - G.GAME.CHARS[I].cost);
		G.SL.save_progress();
		G.PL.purchase_char(I);
	}

	// ---- coin purchases in a level ----

	/// <summary>
	/// Opens the coin shop when there are fewer coins than cost.
	/// </summary>
	bool enough_coins(int cost)
	{
		if (G.decod(G.PL.coins) >= cost) return true;
		show_group("coin_shop");
		return false;
	}

	//checkpoint_screen: open this checkpoint for coins
	public void buy_checkpoint()
	{
		if (!enough_coins(G.PL.checkpoint_cost)) return;
		G.PL.substract_checkpoint_cost();
		G.PL.add_checkpoint();
		G.PL.set_checkpoint();
		show_group("game_level");
	}

	//helppoint_shop: open this help for coins
	public void buy_helppoint()
	{
		if (!enough_coins(G.PL.helppoint_cost)) return;
		G.PL.substract_helppoint_cost();
		G.PL.add_helppoint();
		G.PL.set_helppoint();
	}

	// ---- settings and controls ----

	public void switch_sound()
	{
		G.PL.enable_sound = !G.PL.enable_sound;
		G.SL.save_sets();
		set_settings();
	}

	public void switch_music()
	{
		G.PL.enable_music = !G.PL.enable_music;
		G.SL.save_sets();
		set_settings();
	}

	public void switch_dpad()
	{
		G.PL.enable_Dpad(!G.PL.enable_dpad);
	}

	public void switch_flip_control()
	{
		G.PL.flip_control = !G.PL.flip_control;
		G.SL.save_sets();
		start_controls();
	}

	void set_settings()
	{
		settings.sound_on.SetActive(G.PL.enable_sound);
		settings.music_on.SetActive(G.PL.enable_music);
		settings.dpad_on.SetActive(G.PL.enable_dpad);
		settings.flip_on.SetActive(G.PL.flip_control);
	}

	/// <summary>
	/// The joystick component keeps running (it reads the d-pad and the pad); only its stick or the
	/// d-pad is shown.
	/// </summary>
	public void start_controls()
	{
		G.JS.stick.gameObject.SetActive(!G.PL.enable_dpad);
		G.JS.Dpad.gameObject.SetActive(G.PL.enable_dpad);
		set_settings();
		update_screen_control_pos();
	}

	/// <summary>
	/// Mirrors the controls for flip_control and stacks the shown items without gaps: in a column
	/// on a landscape screen (a square one too, as set_fps lays it out), in a row on a portrait one.
	/// </summary>
	public void update_screen_control_pos()
	{
		landscape = Screen.width >= Screen.height;
		float side = G.PL.flip_control ? -1f : 1f;
		move_control.localPosition = new Vector3(move_pos.x * side, move_pos.y, move_pos.z);
		items_control.localPosition = new Vector3(items_pos.x * side, items_pos.y, items_pos.z);
		int k = 0;
		foreach (Transform T in new Transform[] { it_shotgun, it_grenade, it_jetpack })
		{
			if (!T.gameObject.activeSelf) continue;
			if (landscape)
				T.localPosition = new Vector3(0f, k * item_step, 0f);
			else
				T.localPosition = new Vector3(-side * k * item_step, 0f, 0f);
			k++;
		}
	}
}
