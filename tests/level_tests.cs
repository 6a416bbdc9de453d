using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level: the grid pieces of lvl_2 (box, wall, hole and ground block, battery and gate,
/// checkpoint, mine, victim, evacuation) and lvl_3 (enemies, items, blasts, fire, jetpack, roof).
/// </summary>
public class level_tests
{
	// A first run with lvl_1..lvl_5 open (as after playing them), then a click on the level.
	static void open(string lvl)
	{
		play.fresh();
		G.GAME.levels_group[0].cur_lvl = 5;
		G.NUI.set_levels_group();
		play.run("click " + lvl);
	}

	static G._level L { get { return G.GAME.level; } }
	static obj at(int x, int z) { return G.GAME.get_obj(new Vector3(x, 0, z)); }
	static string cell(obj O) { return Mathf.RoundToInt(O.Vto.x) + "," + Mathf.RoundToInt(O.Vto.z); }
	static hero._item item(string name) { return L.heroS.items[L.heroS.item_I(name)]; }

	// ---- the grid pieces ----

	[Fact]
	public void hero_walks()
	{
		open("lvl_2");
		play.run("arrow left", "arrow up");
		Assert.Equal("4,2", cell(L.heroO));
	}

	[Fact]
	public void hero_pushes_a_box()
	{
		open("lvl_2");
		play.run("arrow left", "arrow left", "arrow left", "arrow up", "arrow up");
		Assert.Equal("2,3", cell(L.heroO));
		Assert.Equal("box", at(2, 4).name);
	}

	[Fact]
	public void a_wall_blocks_the_hero()
	{
		open("lvl_2");
		play.run("arrow left", "arrow up", "arrow up");
		Assert.Equal("4,2", cell(L.heroO));
		Assert.Equal("wall", at(4, 3).name);
	}

	[Fact]
	public void hero_crosses_water_only_where_a_ground_block_filled_it()
	{
		open("lvl_2");
		play.run("arrow up", "arrow up", "arrow up", "arrow up", "arrow right", "arrow up");
		Assert.Equal("6,5", cell(L.heroO));
		play.run("arrow left", "arrow up");
		Assert.Equal("5,6", cell(L.heroO));
		Assert.Equal(2, L.heroO.life);
	}

	[Fact]
	public void hero_kills_an_enemy_with_one_shotgun_shell()
	{
		open("lvl_3");
		play.run("arrow left", "arrow left", "arrow left", "tap cell 2 3");
		Assert.Equal(3, L.ENES.Count);
		Assert.Null(at(2, 3));
		Assert.Equal(1, item("shotgun").count);
	}

	[Fact]
	public void a_shotgun_with_no_shells_left_does_not_fire()
	{
		open("lvl_3");
		play.run("arrow left", "arrow left", "arrow left", "tap cell 2 3", "tap cell 1 1");
		Assert.Equal(0, item("shotgun").count);
		Assert.False(item("shotgun").AIM.gameObject.activeSelf);
		play.run("tap cell 1 1");
		Assert.Equal(0, item("shotgun").count);
		// a move brings a shell back, and the aim with it
		play.run("arrow right");
		Assert.Equal(1, item("shotgun").count);
		Assert.True(item("shotgun").AIM.gameObject.activeSelf);
	}

	[Fact]
	public void an_enemy_hits_the_hero()
	{
		open("lvl_3");
		play.run("arrow up", "arrow up", "arrow right", "arrow right", "arrow left");
		Assert.Equal(1, L.heroO.life);
	}

	[Fact]
	public void a_patrolling_enemy_moves_in_the_grid_too()
	{
		open("lvl_3");
		Random.InitState(0);
		foreach (ene E in L.ENES) E.patrol_range = 1;
		play.run("arrow right", "arrow left");
		Assert.Contains(L.ENES, E => E.GetComponent<obj>().Vto != E.GetComponent<obj>().Vstart);
		foreach (obj O in L.ENES.ConvertAll(E => E.GetComponent<obj>())) Assert.Equal(O, G.GAME.get_obj(O.Vto));
	}

	[Fact]
	public void a_battery_on_its_place_opens_its_gate()
	{
		open("lvl_2");
		play.run("arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "click skip", "arrow left", "arrow left", "arrow left");
		Assert.False(L.GATES[0].opened);
		play.run("arrow up");
		Assert.True(L.BATTERYS[0].charged);
		Assert.True(L.GATES[0].opened);
	}

	// ---- playing a level, and the rules its pieces rest on ----

	// lvl_2 up to the checkpoint: a coin, the ground block pushed into the water and crossed.
	static readonly string[] to_checkpoint = { "arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "click skip" };
	// ... then the battery onto its place and through the opened gate to (5,9), beside the mine.
	static readonly string[] to_gate = { "arrow left", "arrow left", "arrow left", "arrow up", "arrow right", "arrow right", "arrow right", "arrow up" };

	[Fact]
	public void plays_lvl_2_to_the_evacuation()
	{
		open("lvl_2");
		play.run(to_checkpoint);
		play.run(to_gate);
		play.run("arrow up", "arrow up", "arrow left", "arrow left");
		Assert.True(L.VICTIMS[0].find_hero);
		// the camera has followed the hero up the map
		Assert.True((G.CamRoot.position - L.heroO.Vto).magnitude < 0.5f);
		play.run("arrow up", "arrow up", "arrow right");
		Assert.Equal("confirm_evacuation", G.NUI.cur_group);
		play.run("click leave");
		Assert.Equal("fin_level_screen", G.NUI.cur_group);
		Assert.Equal(1, G.PL.saved_lvl_victims);
		Assert.Equal(1, G.decod(G.PL.coins));
		Assert.DoesNotContain("xception", play.transcript);
	}

	[Fact]
	public void a_blocked_move_is_no_turn_and_a_blocked_box_swaps_with_the_hero()
	{
		open("lvl_2");
		play.run("arrow down");
		Assert.Equal("5,1", cell(L.heroO));
		Assert.Empty(G.EV.EVS);
		// the box is pushed up to the water's edge; pushed on, it trades places with the hero
		play.run("arrow left", "arrow left", "arrow left", "arrow up", "arrow up", "arrow up", "arrow up");
		Assert.Equal("2,5", cell(L.heroO));
		Assert.Equal("box", at(2, 4).name);
	}

	[Fact]
	public void a_hidden_mine_shows_when_the_hero_is_near_and_its_blast_kills()
	{
		open("lvl_2");
		play.run(to_checkpoint);
		Fobj mine = L.MINES[0];
		Assert.False(mine.GetComponent<trigger>().mesh.activeSelf);
		play.run(to_gate);
		Assert.True(mine.GetComponent<trigger>().mesh.activeSelf);
		play.run("arrow right");
		Assert.Equal("dead_screen", G.NUI.cur_group);
		Assert.True(L.heroO == null);
		Assert.Empty(L.MINES);
	}

	[Fact]
	public void triggers_fire_while_the_hero_stands_on_them()
	{
		open("lvl_2");
		play.run("arrow right", "arrow right", "arrow right", "arrow up");
		Assert.Equal("game_level", G.NUI.cur_group);
		play.run("arrow up");
		Assert.Equal("helppoint_shop", G.NUI.cur_group);
	}

	[Fact]
	public void pickups_and_power_ups()
	{
		open("lvl_3");
		// the shotgun and a grenade are taken, a health pack is not while the hero is unhurt
		Assert.False(item("shotgun").enable);
		play.run("arrow left", "arrow left", "arrow left", "arrow up");
		Assert.True(item("shotgun").enable);
		Assert.Equal(1, item("grenade").count);
		Assert.True(G.NUI.tutor_item.gameObject.activeSelf);
		Assert.Equal("2,1", cell(L.heroO));
		L.heroO.life = 1;
		play.run("arrow up");
		Assert.Equal("2,2", cell(L.heroO));
		Assert.Equal(2, L.heroO.life);
		// the shotgun power-up: two strong shots
		play.run("arrow down", "arrow right", "arrow right", "arrow right", "arrow right", "arrow right");
		Assert.Equal("shotgun_powerUP", item("shotgun").modifer);
		Assert.Equal(2, item("shotgun").modifer_count);
		// with the grenade power-up a grenade spreads eye poison instead of a blast: the spider
		// beside it turns into an eye
		play.run("arrow right", "arrow up", "click grenade");
		Assert.False(G.NUI.tutor_item.gameObject.activeSelf);
		play.run("tap cell 8 4");
		Assert.Equal(0, item("grenade").count);
		Assert.Equal(1, item("grenade").modifer_count);
		Assert.True(at(8, 3).eye_poison);
	}

	[Fact]
	public void a_box_shot_by_a_hurt_hero_drops_its_only_loot()
	{
		open("lvl_3");
		// a box whose random table holds only a health pack, pushed up a cell, then shot
		rnd_obj R = new GameObject("health_only").AddComponent<rnd_obj>();
		R.RND.Add(prefabs.get("health"));
		G.GAME.add_obj("box", new Vector3(4, 0, 2)).GetComponent<box>().content = R.gameObject;
		play.run("arrow left", "arrow up", "arrow down");
		L.heroO.life = 1;
		Assert.DoesNotContain("exception", play.run("tap cell 4 3"));
		Assert.Equal("health", at(4, 3).name);
	}

	[Fact]
	public void lvl_3_fire_burning_blasts_jetpack_and_the_sucker()
	{
		open("lvl_3");
		// the storm: a lightning flash lights the water up after three seconds
		color_theme T = L.lvl.ColorTheme;
		play.run("wait 75");
		Assert.NotEqual(T.holes.water_color, T.MAT.water.GetColor("_TintColor"));
		Fobj fire = G.GAME.get_Fobj(new Vector3(1, 0, 7));
		Assert.Equal(2, fire.AUV.frame);
		play.run("arrow right", "arrow right", "arrow left", "arrow left", "arrow left", "arrow left", "arrow left", "tap cell 2 3",
			"arrow right", "arrow right", "arrow right", "arrow up", "arrow up", "tap cell 8 3", "arrow up", "arrow up", "arrow right", "arrow up");
		// the battery is off its place: the fire is out
		Assert.Equal(0, fire.AUV.frame);
		// a shot sets the barrel alight; a turn later it burns out, and its blast sets off the exploder
		play.run("tap cell 9 6");
		Assert.True(at(9, 6).burning);
		play.run("arrow down");
		Assert.Null(at(9, 6));
		Assert.Null(at(8, 5));
		Assert.Single(L.ENES);
		// the jetpack jumps the water; the charging place refills it; the broken floor gave way
		play.run("arrow up", "arrow up", "click jetpack", "tap cell 6 9", "arrow left", "arrow left", "arrow left", "arrow left");
		Assert.Equal(1, item("jetpack").count);
		Assert.Equal("hole", at(3, 9).name);
		// it never lands on a taken cell (a wall), only on a free one
		play.run("click jetpack", "tap cell 0 9");
		Assert.Equal("2,9", cell(L.heroO));
		play.run("tap cell 4 9");
		Assert.Equal("4,9", cell(L.heroO));
		// the grenade's blast breaks the cracked wall and pushes the ground block away
		play.run("click grenade", "tap cell 6 9");
		Assert.Null(at(5, 10));
		Assert.Equal("ground_block", at(8, 9).name);
		Assert.Empty(L.HIDERS);
		Assert.True(G.GAME.get_Fobj(new Vector3(8, 0, 13)).gameObject.activeSelf);
		// a jetpack lies behind the wall
		play.run("arrow right", "arrow up", "arrow up");
		Assert.Equal(1, item("jetpack").count);
		// the sucker, woken, leaps onto the hero and becomes a kraken
		play.run("arrow right", "arrow right", "tap cell 6 11");
		Assert.Equal("dead_screen", G.NUI.cur_group);
		Assert.StartsWith("kraken", at(7, 11).gameObject.name);
		Assert.DoesNotContain("xception", play.transcript);
	}
}
