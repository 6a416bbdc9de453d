using UnityEngine;
using Xunit;

/// <summary>
/// The start itself: it boots to the main menu, a typed session plays lvl_1 to its end, look shows the screen.
/// </summary>
public class start_tests
{
	[Fact]
	public void plays_lvl_1_to_its_end_and_back_to_the_menu()
	{
		play.fresh();
		Assert.Equal("main_menu", G.NUI.cur_group);
		play.run("click lvl_1", "click lang_en", "wait 35", "tap 540 960", "wait 35", "tap 540 960");
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.Equal("lvl_1", G.GAME.level.name);
		// look names the tutorial hints shown, and every text on screen
		Assert.Contains("tutorial hints move", play.run("look"));
		Assert.Contains("tutorial hints attack", play.run("tap cell 7 1", "arrow up", "look"));
		play.run("tap cell 4 5");
		Assert.Empty(G.GAME.level.ENES);
		play.run("arrow up", "arrow up", "arrow up", "arrow up", "arrow up", "arrow left", "arrow left",
			"arrow right", "arrow right", "arrow right", "arrow right", "arrow up", "arrow up", "arrow left", "arrow left");
		Assert.Equal("confirm_evacuation", G.NUI.cur_group);
		play.run("click leave");
		Assert.Equal("fin_level_screen", G.NUI.cur_group);
		Assert.Equal(2, G.PL.saved_lvl_victims);
		Assert.Contains("[Level complete] [2/2] [2/2]", play.run("look"));
		play.run("click menu");
		Assert.Equal("main_menu", G.NUI.cur_group);
		Assert.DoesNotContain("exception", play.transcript);
	}
}
