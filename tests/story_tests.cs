/*
 * Drives the game as typed sessions through the play helper and checks the global state under G
 * after each step. Each test starts from a fresh save folder, either directly or through opened,
 * which also raises the level progress of the first two groups, records saved victims and seeds
 * Unity's random generator. Commands run in order, so each step depends on where the last one left
 * the hero, the shown group and the cooldowns. All tests read and write the same static state, and
 * the assembly setting in play.cs that disables test parallelization keeps them from running at
 * once.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The story: lvl_1's cutscene and hints, the cinematic lvl_7, the bosses of lvl_4 and lvl_5, the
/// eye level lvl_6; then the rules they rest on.
/// </summary>
public class story_tests
{
	// A fresh game with every level of the first two groups open (4 victims saved for lvl_4) and a
	// fixed random sequence; the menu shows group g.
	static void opened(int g)
	{
		play.fresh();
		// Progress is written before show_group, so the menu is drawn from these values rather
		// than from the fresh save's.
		G.GAME.levels_group[0].cur_lvl = 5;
		G.GAME.levels_group[1].cur_lvl = 7;
		G.PL.saved_npc.Add(new player._global_progress { level = "lvl_1", count = 4 });
		G.PL.cur_levels_group = g;
		G.NUI.show_group("main_menu");
		// Seeding comes last, after booting and drawing the menu have used random numbers, so the
		// sequence the level sees starts from the same point on every run.
		Random.InitState(1);
	}

	static boss boss_of(string name)
	{
		// Returns the first live boss with that name, or null once it is destroyed; the tests read
		// that null as the boss's death.
		foreach (boss B in Object.FindObjectsOfType(typeof(boss)) as boss[]) if (B.boss_name == name) return B;
		return null;
	}

	[Fact]
	public void first_level_plays_its_story_then_the_move_and_attack_hints()
	{
		play.fresh();
		play.run("click lvl_1");
		Assert.Equal("lang_set", G.NUI.cur_group);
		play.run("click lang_en", "wait 35");
		Assert.Equal("cutscene", G.NUI.cur_group);
		Assert.True(G.NUI.cutscene.hend.activeSelf);
		play.run("tap 540 960", "wait 35", "tap 540 960");
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.True(G.NUI.tutor_move.activeSelf);
		play.run("arrow right");
		Assert.False(G.NUI.tutor_move.activeSelf);
		play.run("arrow left", "arrow up");
		Assert.True(G.NUI.tutor_attak.activeSelf);
		Assert.True(G.NUI.tutor_attak.GetComponent<tutor>().hendIM.color.a > 0);
		Assert.DoesNotContain("exception", play.transcript);
	}

	[Fact]
	public void cinematic_level_plays_the_sucker_then_flies_off_with_the_victim()
	{
		opened(1);
		play.run("click lvl_2");
		Assert.Equal("lvl_7", G.GAME.level.name);
		// The settle cap is lowered so the arrow returns while the cinematic is still running. The
		// finally puts back 1200 even if the step throws, because the cap is shared by every later
		// command.
		start.max_settle = 40;
		try { play.run("arrow up"); }
		finally { start.max_settle = 1200; }
		Assert.True(G.GAME.level.cinematic_mod);
		Assert.Equal("cinematic", G.NUI.cur_group);
		play.run("wait 600");
		Assert.False(G.GAME.level.cinematic_mod);
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.Contains(G.GAME.level.ENES, e => e.name.StartsWith("kraken"));
		play.run("arrow left", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up",
			"arrow right", "arrow right", "arrow right");
		Assert.Equal("main_menu", G.NUI.cur_group);
		Assert.Equal(1, G.PL.saved_lvl_victims);
		// Finishing lvl_7 raises the second group's progress from 7 to 8.
		Assert.Equal(8, G.GAME.levels_group[1].cur_lvl);
		Assert.DoesNotContain("exception", play.transcript);
	}

	[Fact]
	public void both_bosses_fight_to_their_death()
	{
		opened(0);
		play.run("click lvl_4", "arrow up", "arrow up", "click grenade", "tap cell 3 6", "tap cell 3 5", "tap cell 3 5");
		Assert.Null(boss_of("boss1"));
		play.run("arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "arrow up",
			"arrow right", "arrow up");
		Assert.Equal("confirm_evacuation", G.NUI.cur_group);
		play.run("click leave", "click menu", "click lvl_5", "arrow up", "arrow right", "arrow up");
		boss B = boss_of("boss2");
		Assert.True(B.boss2_active);
		play.run("click grenade", "tap cell 6 6", "arrow up", "tap cell 6 7", "tap cell 6 7");
		Assert.Equal(0, B.life);
		Assert.Equal("eye", G.GAME.level.lvl.controlable_ene.GetComponent<ene>().name);
		play.run("arrow up", "arrow up", "arrow left", "arrow left", "arrow up");
		Assert.Null(G.GAME.level.lvl.controlable_ene);
		Assert.NotNull(G.GAME.level.heroO);
		play.run("arrow up", "arrow up", "arrow left", "arrow left", "arrow up", "arrow up", "arrow up", "arrow up",
			"arrow right", "arrow up", "arrow up", "arrow up");
		Assert.Equal("confirm_evacuation", G.NUI.cur_group);
		Assert.DoesNotContain("exception", play.transcript);
	}

	[Fact]
	public void eye_level_plays_its_intro_and_is_steered_to_its_finish()
	{
		opened(1);
		// Progress is lowered to 6 after opened so the check below can see finishing this level
		// raise it to 7.
		G.GAME.levels_group[1].cur_lvl = 6;
		play.run("click lvl_1", "wait 35", "tap 540 960", "wait 35", "tap 540 960");
		// An empty group name means no menu group is shown while the intro plays.
		Assert.Equal("", G.NUI.cur_group);
		play.run("wait 600");
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.False(G.GAME.level.cinematic_mod);
		Assert.True(G.NUI.tutor_move.activeSelf);
		Assert.False(G.GAME.level.lvl.GetComponent<lvl_24>().gumster);
		Assert.Equal(2, G.GAME.level.ENES_EYE.Count);
		Assert.Equal(new Vector3(2, 0, 5), G.GAME.level.lvl.controlable_ene.Vto);
		play.run("arrow right", "arrow right", "arrow up", "arrow up");
		Assert.Equal(new Vector3(4, 0, 2), G.GAME.level.lvl.controlable_ene.Vto);
		// Ten arrows steer the eye from (4, 0, 2) to the finish.
		for (int i = 0; i < 10; i++) play.run("arrow up");
		Assert.Equal("fin_level_screen", G.NUI.cur_group);
		play.run("click menu");
		Assert.Equal(7, G.GAME.levels_group[1].cur_lvl);
		// the finish no longer holds the menu's queue: Escape asks to exit
		play.run("key escape");
		Assert.Equal("exit_game", G.NUI.cur_group);
		Assert.DoesNotContain("exception", play.transcript);
	}

	[Fact]
	public void cutscene_asks_the_language_once_and_offers_skip_only_once_seen()
	{
		play.fresh();
		play.run("pad plug", "wait 31", "click lvl_1", "click lang_en", "tap 540 960");
		Assert.False(G.NUI.cutscene.back_button.activeSelf);
		play.run("wait 35", "tap 540 960", "wait 35", "tap 540 960");
		// This PlayerPrefs key marks the cutscene as seen, and the restart below depends on it to
		// offer the skip.
		Assert.True(PlayerPrefs.HasKey("cutscene_intro"));
		play.run("click PauseButton", "click restart");
		Assert.Equal("cutscene", G.NUI.cur_group);
		// once a picture is over a tap goes on; a tap mid-picture offers the skip
		play.run("wait 35", "tap 540 960");
		Assert.False(G.NUI.cutscene.back_button.activeSelf);
		play.run("tap 540 960");
		Assert.True(G.NUI.cutscene.back_button.activeSelf);
		// the pad pointer starts on skip
		play.run("pad confirm");
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.True(G.NUI.tutor_move.activeSelf);
	}

	[Fact]
	public void boss1_calls_in_children_who_die_with_it()
	{
		opened(0);
		play.run("click lvl_4");
		boss B = boss_of("boss1");
		// Zeroing the cooldown lets the boss call a child on a coming turn. Alternating left and
		// right passes turns without moving the hero far, and ten tries bound the wait.
		B.child_culldown = 0;
		for (int i = 0; i < 10 && B.childs.Count == 0; i++) play.run(i % 2 == 0 ? "arrow left" : "arrow right");
		Assert.Single(B.childs);
		ene E = B.childs[0].GetComponent<ene>();
		Assert.Empty(E.show_after);
		Assert.False(E.OBJ.hide_from_get_obj);
		Assert.Contains(E, G.GAME.level.ENES);
		Assert.True(E.OBJ.hit_meshs[0].enabled);
		Assert.True(B.child_culldown > 0);
		// its death takes its children with it
		B.life = 0;
		play.run("arrow up");
		Assert.Null(boss_of("boss1"));
		Assert.Empty(G.GAME.level.ENES);
	}

	[Fact]
	public void boss2_can_be_hurt_only_while_a_blast_keeps_it_down()
	{
		opened(0);
		play.run("click lvl_5", "arrow up", "arrow right", "arrow up");
		boss B = boss_of("boss2");
		Assert.All(B.BODYOBJS, o => Assert.False(o.aiming || o.life_enable));
		play.run("click grenade", "tap cell 6 6");
		// The blast sets the fall countdown to 4; the four moves below run it down to 0, when the
		// body parts stop aiming and can no longer be hurt.
		Assert.Equal(4, B.fall_culldown);
		Assert.All(B.BODYOBJS, o => Assert.True(o.aiming && o.life_enable));
		play.run("arrow down", "arrow up", "arrow down", "arrow up");
		Assert.Equal(0, B.fall_culldown);
		Assert.All(B.BODYOBJS, o => Assert.False(o.aiming || o.life_enable));
		Assert.Equal(1f, B.boss2_flying);
		Assert.Equal(2, B.life);
		// its slam comes when its countdown runs out: children drop in beyond three cells from the
		// hero (whom the slam may knock a cell away)
		B.child_culldown = 0;
		play.run("arrow down");
		Assert.NotEmpty(B.childs);
		foreach (GameObject c in B.childs)
			Assert.True((c.GetComponent<obj>().Vto - G.GAME.level.heroO.Vto).magnitude > 2);
	}

	[Fact]
	public void eye_control_passes_to_an_eye_that_can_move_when_the_steered_one_dies()
	{
		opened(1);
		play.run("click lvl_1", "wait 35", "tap 540 960", "wait 35", "tap 540 960", "wait 600", "arrow right", "arrow right", "arrow up");
		// the eye born of the intro's jelly is walled in: the guard's eye is taken instead
		foreach (Vector3 v in new[] { new Vector3(3, 0, 2), new Vector3(5, 0, 2), new Vector3(4, 0, 1), new Vector3(4, 0, 3) })
			G.GAME.add_obj("wall", v);
		// With walls on all four sides of (4, 0, 2), that eye cannot move, so control must go to
		// the guard's eye at (4, 0, 8).
		play.run("arrow up");
		Assert.Equal(2, G.GAME.level.ENES_EYE.Count);
		Assert.Equal(new Vector3(4, 0, 8), G.GAME.level.lvl.controlable_ene.Vto);
		// with no eye left and no hero, the level is lost
		foreach (obj o in G.GAME.level.ENES_EYE.ToArray()) o.life = 0;
		play.run("arrow up");
		Assert.Equal("dead_screen", G.NUI.cur_group);
	}
}
