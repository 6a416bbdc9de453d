/*
 * Drives the game through play's typed commands and direct calls to check level progress:
 * finishing lvl_1 and going on, dying and restarting at a bought checkpoint, purchases refused for
 * lack of coins, the gates on the next level, the best-result statistics, and what survives
 * play.again on the same save folder. The lvl_1 and to_checkpoint scripts are command sequences
 * replayed by several tests, so a change to either level's layout breaks all of those tests
 * together. Each test starts with play.fresh, so nothing carries over between tests. Tests that
 * check persistence call play.again partway through to boot again on the same folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The way through the levels through the start: finishing, dying, checkpoints, the level statistics,
/// and what save_load keeps between two runs.
/// </summary>
public class progress_tests
{
	// lvl_1 from the menu to the evacuation dialog: both enemies shot, both victims and coins found.
	static string[] lvl_1 = { "click lvl_1", "click lang_en", "wait 35", "tap 540 960", "wait 35", "tap 540 960",
		"tap cell 7 1", "arrow up", "tap cell 4 5", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up",
		"arrow left", "arrow left", "arrow right", "arrow right", "arrow right", "arrow right", "arrow up", "arrow up",
		"arrow left", "arrow left" };

	// lvl_2 from its start to the checkpoint: two coins, the ground block pushed into the water.
	static string[] to_checkpoint = { "arrow up", "arrow right", "arrow right", "arrow right", "arrow down", "arrow up",
		"arrow left", "arrow left", "arrow left", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up" };

	/// <summary>
	/// The lvl_1 script collects both victims and both coins, so the result screen reads 2/2. Back
	/// in the menu, lvl_2's button (index 1) is open and lvl_1's button shows its best victim
	/// count.
	/// </summary>
	[Fact]
	public void finishing_a_level_shows_the_result_and_goes_on_to_the_next()
	{
		play.fresh();
		play.run(lvl_1);
		play.run("click leave");
		Assert.Equal("fin_level_screen", G.NUI.cur_group);
		Assert.Equal("2/2", G.NUI.stat_victims.text);
		Assert.Equal("2/2", G.NUI.stat_coins.text);
		play.run("click next");
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.Equal("lvl_2", G.GAME.level.name);
		play.run("click PauseButton", "click menu");
		Assert.Equal("2/2", G.NUI.levels.buttons[0].victims.text);
		Assert.True(G.NUI.levels.buttons[1].button.interactable);
		Assert.Equal("2", G.NUI.victims_text[0].text);
	}

	[Fact]
	public void death_restart_and_a_checkpoint_bought_then_free()
	{
		play.fresh();
		play.run(lvl_1);
		play.run("click leave", "click next");
		play.run(to_checkpoint);
		Assert.Equal("checkpoint_screen", G.NUI.cur_group);
		play.run("click buy");
		// The coin count is read through G.decod. It stays at 1 through the replay below, which
		// shows the checkpoint is not charged a second time.
		Assert.Equal(1, G.decod(G.PL.coins));
		// the mine beside the gate kills; the restart comes back to the checkpoint
		play.run("arrow up", "arrow right", "arrow up");
		Assert.Equal("dead_screen", G.NUI.cur_group);
		play.run("click restart");
		// (5,0,7) is the bought checkpoint's cell. A restart after dying now places the hero there
		// rather than at the level's start.
		Assert.Equal(new Vector3(5, 0, 7), G.GAME.level.heroO.Vto);
		// a replay from the start finds the bought checkpoint open: no charge
		play.run("click PauseButton", "click restart", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up");
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.True(G.PL.use_checkpoint);
		Assert.Equal(1, G.decod(G.PL.coins));
		// the second death shows the interstitial first
		play.run("arrow up", "arrow right", "arrow up");
		// play.transcript holds every printout since play.fresh, not just this run's. This check
		// only shows that the interstitial line was printed by this death or by an earlier step.
		Assert.Contains("AdMob: interstitial shown", play.transcript);
		Assert.Equal("dead_screen", G.NUI.cur_group);
		play.run("click restart");
		Assert.Equal(new Vector3(5, 0, 7), G.GAME.level.heroO.Vto);
	}

	/// <summary>
	/// Each purchase here is short of coins: the checkpoint at 2, the helppoint at 4, and the hero
	/// at index 1 at 4, whose price the hero shop test shows as 10. None of them takes coins or
	/// records a purchase, and the count of 4 survives.
	/// </summary>
	[Fact]
	public void buying_without_enough_coins_opens_the_coin_shop_and_takes_nothing()
	{
		play.fresh();
		G.PL.coins = G.cod(2);
		G.NUI.buy_checkpoint();
		Assert.Equal("coin_shop", G.NUI.cur_group);
		Assert.Empty(G.PL.opened_checkpoints);
		G.PL.coins = G.cod(4);
		G.NUI.buy_helppoint();
		Assert.Empty(G.PL.opened_helppoints);
		// The first click back leaves the coin shop that buy_checkpoint opened, so the hero shop
		// can be reached from the menu.
		play.run("click back", "click heroes", "click next", "click buy");
		Assert.Equal("coin_shop", G.NUI.cur_group);
		Assert.False(G.GAME.CHARS[1].opened);
		Assert.Equal(4, G.decod(G.PL.coins));
	}

	[Fact]
	public void next_level_waits_for_the_daily_and_for_enough_rescued_victims()
	{
		// The first check is the daily gate. With daily_open left unset, loading the level after
		// lvl_2 ends on main_menu instead of a level.
		play.fresh();
		G.GAME.level.name = "lvl_2";
		G.GAME.load_next_level();
		play.run("wait 5");
		Assert.Equal("main_menu", G.NUI.cur_group);
		// lvl_4 needs 4 rescued victims: with 3 it stays locked and "next" sends back to the lab
		G.PL.daily_open = true;
		// The saved_npc entry gives 3 rescued victims on lvl_1. That is one short of the 4 that
		// lvl_4 needs, so button 3 stays locked while button 4 opens.
		G.PL.saved_npc.Add(new player._global_progress { level = "lvl_1", count = 3 });
		G.GAME.levels_group[0].cur_lvl = 5;
		G.NUI.set_levels_group();
		Assert.False(G.NUI.levels.buttons[3].button.interactable);
		Assert.True(G.NUI.levels.buttons[4].button.interactable);
		G.GAME.level.name = "lvl_3";
		G.GAME.load_next_level();
		play.run("wait 100");
		Assert.Equal("laboratory", G.NUI.cur_group);
		// Raising the same entry to 4 meets the requirement, and the same load_next_level call now
		// reaches lvl_4.
		G.PL.saved_npc[0].count = 4;
		G.GAME.load_next_level();
		play.run("wait 100");
		Assert.Equal("lvl_4", G.GAME.level.name);
		Assert.Equal("game_level", G.NUI.cur_group);
	}

	[Fact]
	public void level_statistics_keep_the_best_result()
	{
		play.fresh();
		G._levels_group LG = G.GAME.levels_group[0];
		G.GAME.level.name = "lvl_2";
		G.PL.total_lvl_victims = 3; G.PL.saved_lvl_victims = 2; G.PL.total_lvl_coins = 4; G.PL.saved_lvl_coins = 1;
		// The second call with the same figures checks that a repeat changes nothing. cur_lvl
		// becomes 3, the number after lvl_2, which is index 1 in the arrays.
		G.NUI.update_level_statistic();
		G.NUI.update_level_statistic();
		Assert.Equal(2, LG.victim_opened[1]);
		Assert.Equal(3, LG.cur_lvl);
		G.PL.saved_lvl_victims = 0; G.PL.saved_lvl_coins = 3;
		// This run is worse on victims (0 against 2) and better on coins (3 against 1). Victims
		// stay at 2 while coins rise to 3, so each field keeps its own best rather than the best
		// run as a whole.
		G.NUI.update_level_statistic();
		Assert.Equal(2, LG.victim_opened[1]);
		Assert.Equal(3, LG.coin_opened[1]);
		Assert.Equal(3, LG.victim_max[1]);
		play.again();
		Assert.Equal(2, G.GAME.levels_group[0].victim_opened[1]);
		Assert.Equal(3, G.GAME.levels_group[0].cur_lvl);
	}

	[Fact]
	public void a_second_run_keeps_settings_language_hero_coins_and_progress_and_reset_keeps_heroes()
	{
		play.fresh();
		play.run("click settings", "click sound", "click music", "click dpad", "click flip", "screen 1080 1920",
			"click orientation", "click lang_ru", "click back");
		// The 10 coins pay Bolt's price of 10. The 2 coins asserted after the second run are
		// therefore the ones lvl_1 collected.
		G.PL.coins = G.cod(10);
		play.run("click heroes", "click next", "click buy", "click select", "click back");
		// the story's language question gets the same answer
		play.run(System.Array.ConvertAll(lvl_1, c => c == "click lang_en" ? "click lang_ru" : c));
		play.run("click leave", "click menu", "quit");
		play.again();
		Assert.False(G.PL.enable_sound);
		Assert.False(G.PL.enable_music);
		Assert.False(G.JS.stick.gameObject.activeSelf);
		Assert.True(G.PL.flip_control);
		Assert.Equal(2, G.PL.hold_orientation);
		Assert.Equal("Главное меню", ui_tests.title("main_menu"));
		Assert.Equal(1, G.PL.cur_hero);
		Assert.Equal(2, G.decod(G.PL.coins));
		Assert.True(G.NUI.levels.buttons[1].button.interactable);
		Assert.Equal("2/2", G.NUI.levels.buttons[0].victims.text);
		// Reset brings the level, hero, coins and the first group's progress back to their start
		// values but keeps the bought hero. After the next boot, sound is on again, so the
		// settings are reset too.
		play.run("click settings", "click reset");
		Assert.Equal("lvl_1", G.GAME.level.name);
		Assert.True(G.GAME.CHARS[1].opened);
		Assert.Equal(0, G.PL.cur_hero);
		Assert.Equal(0, G.decod(G.PL.coins));
		Assert.Equal(1, G.GAME.levels_group[0].cur_lvl);
		play.again();
		Assert.True(G.GAME.CHARS[1].opened);
		Assert.True(G.PL.enable_sound);
		// a save from before the last group was added: that group keeps its first level
		int first = G.GAME.levels_group[3].cur_lvl;
		string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
		Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "older")).FullName;
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), saved.Replace("levels_group_3_cur_lvl", "gone"));
		play.again();
		Assert.Equal(first, G.GAME.levels_group[3].cur_lvl);
	}

	[Fact]
	public void reset_renews_the_bought_hints()
	{
		play.fresh();
		G.PL.coins = G.cod(10);
		string[] to_helppoint = { "click lvl_2", "arrow right", "arrow right", "arrow right", "arrow up", "arrow up" };
		// Setting cur_lvl to 2 and calling set_levels_group unlock lvl_2's button. This is done
		// again after play.again because reset returned the group to level 1.
		G.GAME.levels_group[0].cur_lvl = 2;
		G.NUI.set_levels_group();
		play.run(to_helppoint);
		play.run("click buy");
		Assert.Single(G.PL.opened_helppoints);
		play.run("click close", "click PauseButton", "click menu", "click settings", "click reset");
		// Reset empties the bought list and its saved count key. So after the next boot, the same
		// walk opens helppoint_shop again instead of the bought hint.
		Assert.Empty(G.PL.opened_helppoints);
		Assert.Equal(0, PlayerPrefs.GetInt("opened_helppoints_count_list"));
		play.again();
		G.GAME.levels_group[0].cur_lvl = 2;
		G.NUI.set_levels_group();
		play.run(to_helppoint);
		Assert.Equal("helppoint_shop", G.NUI.cur_group);
	}

	[Fact]
	public void saves_hold_booleans_as_ints_and_coins_encoded_and_missing_keys_keep_defaults()
	{
		play.fresh();
		G.PL.enable_music = false;
		// save_sets stores booleans as ints, 0 for off and 1 for on. save_progress stores the
		// decoded count under coins and a value computed from G.cod(10) under total.
		G.SL.save_sets();
		Assert.Equal(0, PlayerPrefs.GetInt("enable_music"));
		Assert.Equal(1, PlayerPrefs.GetInt("enable_sound"));
		G.PL.coins = G.cod(10);
		G.SL.save_progress();
		Assert.Equal(10, PlayerPrefs.GetInt("coins"));
		Assert.Equal(G.cod(10) * 5 + 133, PlayerPrefs.GetInt("total"));
		// After DeleteAll, only total and an enable_dpad of 2 remain. The boot rebuilds the 10
		// coins from total alone, reads 2 as true, and gives every missing key its default. Group
		// 1 starts at 6, the first number after group 0's levels.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("total", G.cod(10) * 5 + 133);
		PlayerPrefs.SetInt("enable_dpad", 2);
		play.again();
		Assert.Equal(10, G.decod(G.PL.coins));
		Assert.True(G.PL.enable_dpad);
		Assert.True(G.PL.enable_music);
		Assert.Equal(0, G.PL.cur_hero);
		Assert.Equal(1, G.GAME.levels_group[0].cur_lvl);
		Assert.Equal(6, G.GAME.levels_group[1].cur_lvl);
	}
}
