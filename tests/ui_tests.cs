/*
 * Plays the menus through play's commands and checks each screen's state. It covers back
 * navigation, the effects of each settings switch and of the language on titles, the level select
 * across groups, and the hero shop's browsing, coin shop and purchase. title reads the Text on a
 * group's first child, so it depends on every group keeping its title at child 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screens (nui) through the start: the main menu, settings and language, the level select, the
/// hero shop and its coins.
/// </summary>
public class ui_tests
{
	// The title of a group (its first child).
	internal static string title(string group)
	{
		return G.NUI.groups.Find(g => g.name == group).root.transform.GetChild(0).GetComponent<Text>().text;
	}

	[Fact]
	public void main_menu_shows_and_settings_go_back_where_they_were_opened()
	{
		play.fresh();
		Assert.Equal("main_menu", G.NUI.cur_group);
		play.run("click settings");
		Assert.Equal("settings", G.NUI.cur_group);
		// back goes back along the way the player came
		play.run("click no_ads", "click back");
		Assert.Equal("settings", G.NUI.cur_group);
		play.run("click back");
		Assert.Equal("main_menu", G.NUI.cur_group);
		play.run("click lvl_1", "click lang_en", "wait 35", "tap 540 960", "wait 35", "tap 540 960",
			"click PauseButton", "click settings", "click no_ads", "key escape", "click no", "click back", "click back");
		Assert.Equal("pause", G.NUI.cur_group);
		play.run("click continue");
		Assert.Equal("game_level", G.NUI.cur_group);
	}

	[Fact]
	public void settings_switch_and_the_language_rewrites_the_texts()
	{
		play.fresh();
		play.run("click settings");
		Assert.Equal("Settings", title("settings"));
		play.run("click sound", "click music", "click dpad", "click flip", "click orientation", "click lang_ru", "wait 60");
		Assert.False(G.PL.enable_sound);
		Assert.False(G.NUI.settings.sound_on.activeSelf);
		G.GAME.play_sound("click");
		// With sound off, play_sound starts none of the audio sources.
		Assert.DoesNotContain(G.GAME.audio.Asource, A => A.isPlaying);
		Assert.False(G.PL.enable_music);
		Assert.Equal(0f, G.GAME.audio.ambient.volume);
		// the d-pad replaces the stick; flipped controls swap sides
		Assert.False(G.JS.stick.gameObject.activeSelf);
		Assert.True(G.JS.Dpad.gameObject.activeSelf);
		Assert.Equal(300f, G.NUI.move_control.localPosition.x);
		// One orientation click from the default sets hold_orientation to 2 and turns off
		// autorotation to landscape. A second click later returns it to 0.
		Assert.Equal(2, G.PL.hold_orientation);
		Assert.False(Screen.autorotateToLandscapeLeft);
		Assert.Equal("Настройки", title("settings"));
		play.run("click back", "click heroes");
		Assert.Equal("Герои", title("select_hero"));
		play.run("click back", "click settings", "click orientation", "click lang_en");
		Assert.Equal(0, G.PL.hold_orientation);
		Assert.True(Screen.autorotateToLandscapeLeft);
		Assert.Equal("Settings", title("settings"));
	}

	[Fact]
	public void level_select_shows_each_groups_levels()
	{
		play.fresh();
		// B is one button array shared by every group. After next_group the same indices show that
		// group's levels.
		nui._lvl_btn[] B = G.NUI.levels.buttons;
		Assert.Equal("jungle", G.NUI.levels.title.text);
		Assert.False(G.NUI.levels.prev.interactable);
		Assert.True(B[0].button.interactable);
		Assert.Equal("1", B[0].name.text);
		Assert.Equal("0/0", B[0].victims.text);
		Assert.False(B[1].button.interactable);
		Assert.True(B[1].locked.activeSelf);
		// Buttons a group does not use are hidden: index 5 in the first group, and index 2 onward
		// in the second.
		Assert.False(B[5].button.gameObject.activeSelf);
		play.run("click next_group");
		// each group opens at its first level; numbers go on from the group before
		Assert.Equal("ice", G.NUI.levels.title.text);
		Assert.Equal("6", B[0].name.text);
		Assert.True(B[0].button.interactable);
		Assert.False(B[2].button.gameObject.activeSelf);
		play.run("click next_group");
		// The third group shows in_developing and hides its buttons.
		Assert.True(G.NUI.levels.in_developing.activeSelf);
		Assert.False(B[0].button.gameObject.activeSelf);
		// lvl_1 names the first button, not the level. In the ice group it loads lvl_6.
		play.run("click prev_group", "click lvl_1");
		Assert.Equal("lvl_6", G.GAME.level.name);
	}

	[Fact]
	public void hero_shop_browses_buys_with_ad_coins_and_selects()
	{
		play.fresh();
		play.run("click heroes");
		nui._select_hero H = G.NUI.NUI_select_hero;
		Assert.Equal("Rex", H.name.text);
		Assert.True(H.selected.activeSelf);
		play.run("click prev");
		Assert.Equal("Titan", H.name.text);
		play.run("click next", "click next");
		Assert.Equal("Bolt", H.name.text);
		Assert.Equal("10", H.cost.text);
		Assert.True(H.buy.activeSelf);
		Assert.False(H.select.activeSelf);
		// 0 coins: the coin shop; an ad gives 7, not enough yet; 14 is, and it goes back
		play.run("click buy", "click watch");
		Assert.Equal("coin_shop", G.NUI.cur_group);
		Assert.Equal(7, G.decod(G.PL.coins));
		play.run("click watch");
		Assert.Equal("select_hero", G.NUI.cur_group);
		// 14 coins minus Bolt's cost of 10 leaves 4.
		play.run("click buy");
		Assert.Equal(4, G.decod(G.PL.coins));
		Assert.True(G.GAME.CHARS[1].opened);
		play.run("click select");
		Assert.Equal(1, G.PL.cur_hero);
		Assert.True(H.selected.activeSelf);
		play.run("click prev");
		// After selecting Bolt, the hero before it shows select rather than selected.
		Assert.True(H.select.activeSelf);
	}
}
