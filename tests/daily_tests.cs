using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level root and the editor's prefabs, the daily challenge (build_daily, the calendar, the
/// continue) and the ads, through the start.
/// </summary>
public class daily_tests
{
	// Days whose runs (laid out from the day's number) hold: a guard at z 18 past two free pieces;
	// a guard first (z 8); no guard at all.
	static readonly DateTime GUARD_LATE = new DateTime(2024, 1, 23), GUARD_FIRST = new DateTime(2024, 3, 27), FREE = new DateTime(2024, 3, 5);

	// From the main menu (a fresh boot with the daily open, unless boot is false), the calendar's play on day D.
	static void daily(DateTime D, bool boot = true)
	{
		if (boot)
		{
			play.fresh();
			G.PL.daily_open = true;
			G.NUI.show_group("main_menu");
		}
		play.run("click daily");
		G.PL.CurDate = D;
		play.run("click play");
	}

	// Walks up until the run stops (a death or the finish).
	static void up()
	{
		for (int i = 0; i < 40 && G.NUI.cur_group == "game_level"; i++) play.run("arrow up");
	}

	static string layout()
	{
		return string.Join(" ", (UnityEngine.Object.FindObjectsOfType(typeof(obj)) as obj[]).Select(O => O.name + O.transform.position).OrderBy(s => s));
	}

	static int count(string s, string of)
	{
		return (s.Length - s.Replace(of, "").Length) / of.Length;
	}

	// ---- level and _editor ----

	[Fact]
	public void lvl_1_loads_and_its_level_is_found()
	{
		play.fresh();
		play.run("click lvl_1");
		Assert.NotNull(G.GAME.level.lvl);
		Assert.Equal("lvl_1", G.GAME.level.name);
		Assert.Equal("lvl_1", G.GAME.level.lvl.gameObject.scene.name);
		Assert.NotNull(G.GAME.level.heroS);
	}

	[Fact]
	public void add_obj_spawns_a_named_prefab_into_the_level()
	{
		play.fresh();
		play.run("click lvl_1");
		GameObject B = G.GAME.add_obj("box", new Vector3(2, 0, 2));
		Assert.Equal(G.GAME.level.lvl.transform, B.transform.parent);
		Assert.Equal(B.GetComponent<obj>(), G.GAME.get_obj(new Vector3(2, 0, 2), null));
		Assert.Null(G.GAME.add_obj("no_such_prefab", new Vector3(3, 0, 2)));
	}

	[Fact]
	public void daily_builds_one_layout_a_date_and_another_the_next_date()
	{
		daily(FREE);
		string first = layout();
		float[] cps = G.GAME.level.DAILY_CP.Select(T => T.position.z).ToArray();
		int r = UnityEngine.Random.Range(0, int.MaxValue);
		play.run("click PauseButton", "click menu");
		daily(FREE, false);
		Assert.Equal(first, layout());
		// random seeding is given back after the build
		Assert.NotEqual(r, UnityEngine.Random.Range(0, int.MaxValue));
		Assert.Equal(cps.OrderBy(z => z), cps);
		play.run("click PauseButton", "click menu");
		daily(FREE.AddDays(1), false);
		Assert.NotEqual(first, layout());
	}

	[Fact]
	public void daily_is_played_to_its_win_and_pays()
	{
		daily(FREE);
		up();
		Assert.Equal("fin_daily_screen", G.NUI.cur_group);
		Assert.True(G.GAME.level.lvl.fin_lvl);
		play.run("click ok");
		Assert.Equal("main_menu", G.NUI.cur_group);
		Assert.Equal(G.PL.fin_daily_cost, G.decod(G.PL.coins));
		Assert.DoesNotContain("exception", play.transcript);
	}

	// ---- the daily challenge and the ads ----

	[Fact]
	public void daily_opens_dies_continues_through_the_rewarded_ad_wins_and_pays()
	{
		play.fresh();
		// lvl_2, the unlock level, is finished
		G.GAME.levels_group[0].cur_lvl = G.PL.daily_open_after_level + 1;
		play.run("click daily_locked");
		Assert.Equal("daily_unlocked", G.NUI.cur_group);
		play.run("click ok");
		G.PL.CurDate = GUARD_LATE;
		play.run("click play");
		up();
		Assert.Equal("continue_daily", G.NUI.cur_group);
		play.run("click watch");
		Assert.Contains("UnityAds: shown", play.transcript);
		Assert.Equal(G.PL.last_pos, G.GAME.level.heroO.Vto);
		play.run("tap cell 4 18");
		up();
		Assert.Equal("fin_daily_screen", G.NUI.cur_group);
		play.run("click ok");
		Assert.Equal(G.PL.fin_daily_cost, G.decod(G.PL.coins));
		Assert.DoesNotContain("exception", play.transcript);
	}

	[Fact]
	public void interstitial_every_max_culldown_times_never_after_no_ads_and_rewarded_coins()
	{
		daily(GUARD_FIRST);
		string seen = "";
		for (int d = 0; d < 6; d++)
		{
			if (d == 4)
			{
				Store.AppStore.PayNextPurchase("no_ads");
				play.run("click no_ads", "click buy", "click back");
			}
			if (d > 0) play.run("click restart");
			int n = count(play.transcript, "interstitial shown");
			up();
			Assert.Equal("dead_screen", G.NUI.cur_group);
			seen += count(play.transcript, "interstitial shown") > n ? "A" : "-";
		}
		Assert.Equal(2, G.AdMob.max_culldown);
		Assert.Equal("-A-A--", seen);
		// the coin shop's rewarded ad pays
		play.run("click menu", "click heroes", "click next", "click buy", "click watch");
		Assert.Equal(G.PL.ad_rewarded_cost, G.decod(G.PL.coins));
	}

	[Fact]
	public void daily_stays_closed_up_to_its_level_and_its_opening_is_kept()
	{
		play.fresh();
		G.GAME.levels_group[0].cur_lvl = G.PL.daily_open_after_level;
		play.run("click daily_locked");
		Assert.Equal("main_menu", G.NUI.cur_group);
		Assert.False(G.PL.daily_open);
		G.GAME.levels_group[0].cur_lvl++;
		play.run("click daily_locked");
		play.again();
		Assert.True(G.PL.daily_open);
		Assert.NotNull(start.find_button("daily"));
		Assert.Null(start.find_button("daily_locked"));
	}

	[Fact]
	public void calendar_changes_the_date_between_the_first_day_and_today_and_closes_done_days()
	{
		// the first day is read month first on a device whose locale puts the day first too
		CultureInfo C = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("en-GB");
		try { play.fresh(); } finally { CultureInfo.CurrentCulture = C; }
		Assert.Equal(new DateTime(2017, 1, 23), G.PL.FirstDailyDate);
		G.PL.daily_open = true;
		G.NUI.show_group("main_menu");
		play.run("click daily");
		Assert.False(start.find_button("next_day").interactable);
		play.run("click prev_day");
		Assert.Equal(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), G.NUI.daily.date.text);
		Assert.True(start.find_button("next_day").interactable);
		G.PL.CurDate = G.PL.FirstDailyDate.AddDays(1);
		play.run("click prev_day");
		Assert.False(start.find_button("prev_day").interactable);
		G.SL.save_cur_daily();
		play.run("click back", "click daily");
		Assert.False(start.find_button("play").interactable);
	}

	[Fact]
	public void continue_is_offered_once_a_run_and_only_past_z_10()
	{
		daily(GUARD_FIRST);
		up();
		Assert.Equal("dead_screen", G.NUI.cur_group);
		play.run("click menu");
		daily(GUARD_LATE, false);
		up();
		play.run("click watch");
		up();
		Assert.Equal("dead_screen", G.NUI.cur_group);
	}

	[Fact]
	public void a_won_daily_counts_toward_the_interstitial()
	{
		daily(FREE);
		G.AdMob.show_culldown = 1;
		up();
		play.run("click ok");
		Assert.Contains("interstitial shown", play.transcript);
		Assert.Equal("main_menu", G.NUI.cur_group);
	}
}
