using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The root of a level scene; every object of the level is its child. Holds the level's settings
/// and, on the daily level, lays out the day's run.
/// </summary>
public class level : MonoBehaviour {
	public bool is_daily;
	public bool enable_shotgun = true;
	public bool enable_grenade = true;
	public bool enable_jetpack = true;
	public color_theme ColorTheme;
	// The enemy steered when the level has no hero.
	public obj controlable_ene;
	public bool dont_dead_if_no_hero;
	// Invoked at the end of every turn (EV_Invoke_lvl_special).
	public UnityEvent add_EV_to_end;
	public bool hero_lvl;
	public bool fin_lvl;
	public boss BOSS2;

	[Header("daily")]
	// The ad continue is offered once per daily run.
	public bool daily_continue;
	// Random pieces between daily_start and daily_end, and the rows each piece covers.
	public int daily_segments = 6;
	public int segment_length = 5;
	// The finish pump; build_daily takes it from the daily_end piece.
	public ParticleSystem daily_pump;

	static string[] SEGMENTS = { "daily_corridor", "daily_ene", "daily_box", "daily_coin" };

	public GameObject add_obj(string name, Vector3 pos)
	{
		return G.GAME.add_obj(name, pos);
	}

	/// <summary>
	/// Lays out the run of PL.CurDate along +z from the editor's prefabs: daily_start (around the
	/// scene's hero), daily_segments random pieces, then daily_end with the pump. The seed is the
	/// day's number, so a continue (which reloads the level) gets the same layout; DBG.daily_rnd
	/// leaves it unseeded. Each piece brings its own daily_point, so they come in ascending z.
	/// </summary>
	public void build_daily()
	{
		if (!G.DBG.daily_rnd)
			Random.InitState((G.PL.CurDate.Date - G.PL.FirstDailyDate.Date).Days);
		int z = 0;
		add_piece("daily_start", z);
		for (int i = 0; i < daily_segments; i++)
		{
			z += segment_length;
			add_piece(SEGMENTS[Random.Range(0, SEGMENTS.Length)], z);
		}
		z += segment_length;
		foreach (Transform T in add_piece("daily_end", z).transform)
			if (T.GetComponent<ParticleSystem>()) daily_pump = T.GetComponent<ParticleSystem>();
		G.GAME.reset_random();
		add_EV_to_end.AddListener(check_win_daily);
	}

	GameObject add_piece(string name, int z)
	{
		foreach (GameObject GO in G.ed.objects)
		{
			if (GO && GO.name == name)
			{
				GameObject NGO = Instantiate(GO, transform.position + new Vector3(0, 0, z), Quaternion.identity) as GameObject;
				NGO.transform.parent = transform;
				return NGO;
			}
		}
		return null;
	}

	/// <summary>
	/// End of a daily turn: EV_dailypoints has already removed every daily_point the hero passed,
	/// so an empty DAILY_CP means the hero reached daily_end's point.
	/// </summary>
	void check_win_daily()
	{
		if (!fin_lvl && G.GAME.level.DAILY_CP.Count == 0)
		{
			fin_lvl = true;
			G.EV.add_EV("EV_win_daily");
		}
	}
}
