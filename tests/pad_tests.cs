using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The gamepad (detection and its report, the menu pointer, attack hints, items, pause), the colour
/// themes and the screen layout, played through the start.
/// </summary>
public class pad_tests
{
	static string selected()
	{
		GameObject S = EventSystem.current.currentSelectedGameObject;
		return S ? S.name : "";
	}

	static int reports()
	{
		return Regex.Matches(play.transcript, "Analytics: gamepad name=TestPad").Count;
	}

	[Fact]
	public void a_plugged_pad_is_reported_once_and_plays_the_menu_and_lvl_1()
	{
		play.fresh();
		play.run("pad plug TestPad", "wait 31");
		Assert.True(G.GP.GPconnected);
		Assert.Equal(1, reports());
		Assert.Equal("lvl_1", selected());
		play.run("pad axis UIVertical -1", "pad axis UIVertical 0", "pad axis UIVertical -1", "pad axis UIVertical 0");
		Assert.Equal("heroes", selected());
		Assert.True((G.GP.finger.position - G.GP.finger_target.position).magnitude < 1);
		play.run("pad confirm");
		Assert.Equal("select_hero", G.NUI.cur_group);
		play.run("click back", "pad confirm", "pad confirm", "wait 35", "pad confirm", "wait 35", "pad confirm");
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.False(G.GP.finger.gameObject.activeSelf);
		// The hints sit where the shotgun fires: B on the enemy three cells right of the hero (4,1).
		Assert.True(G.GP.B.gameObject.active);
		Assert.Equal(new Vector3(7, 0, 1), G.GP.B.position);
		play.run("pad attak_right", "pad move_up");
		Assert.Single(G.GAME.level.ENES);
		Assert.Equal(new Vector3(4, 0, 2), G.GAME.level.heroO.Vto);
		play.run("pad next_item");
		Assert.Equal("jetpack", G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].name);
		play.run("pad prev_item", "pad pause");
		Assert.Equal("pause", G.NUI.cur_group);
		Assert.Equal("continue", selected());
		play.run("pad confirm");
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.Equal("shotgun", G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].name);
		// Unplugged, the hints go; plugged again, no second report.
		play.run("pad unplug", "wait 31");
		Assert.False(G.GP.GPconnected);
		Assert.False(G.GP.B.gameObject.active);
		play.run("pad plug TestPad", "wait 31");
		Assert.True(G.GP.B.gameObject.active);
		Assert.Equal(1, reports());
		Assert.DoesNotContain("exception", play.transcript);
	}

	[Fact]
	public void a_level_theme_and_the_layout_follow_the_level_and_the_screen()
	{
		play.fresh();
		color_theme menu = G.GAME.level.Menu_theme;
		Assert.Equal(menu.walls.C01, menu.MAT.C01.GetColor("_TintColor"));
		Assert.False(G.SFPS.MAIN.GAMELABLE.activeSelf);
		Assert.Equal(new Vector3(0, 135, 0), G.SFPS.MAIN.levels.localPosition);
		float portrait = G.Cam.orthographicSize;
		try
		{
			play.run("screen 1920 1080");
			Assert.True(G.SFPS.MAIN.GAMELABLE.activeSelf);
			Assert.Equal(new Vector3(190, -35, 0), G.SFPS.MAIN.levels.localPosition);
			Assert.True(G.Cam.orthographicSize < portrait);
			G.GAME.levels_group[0].cur_lvl = 3;
			G.NUI.show_group("main_menu");
			play.run("click lvl_3");
			color_theme night = G.GAME.level.lvl.ColorTheme;
			Assert.Equal(night.walls.C01, menu.MAT.C01.GetColor("_TintColor"));
			Assert.Equal(night.holes.line_color, menu.MAT.holes_line.GetColor("_TintColor"));
			Assert.Equal(night.back.grid, menu.MAT.grid.GetColor("_TintColor"));
			Assert.True(G.GAME.share_objs.rain.activeSelf);
			// the next level carries its own theme
			G.GAME.load_level("lvl_2");
			play.run("wait 100");
			Assert.Equal("lvl_2", G.GAME.level.name);
			Assert.Equal(menu.walls.C01, menu.MAT.C01.GetColor("_TintColor"));
			Assert.False(G.GAME.share_objs.rain.activeSelf);
			// a square screen is laid out as landscape by the menu and the controls alike
			play.run("screen 1000 1000");
			Assert.True(G.SFPS.MAIN.GAMELABLE.activeSelf);
			Assert.Equal(0f, G.NUI.it_jetpack.localPosition.x);
			// landscape locked, a device held upright keeps the landscape layout
			play.run("screen 1920 1080", "click PauseButton", "click settings", "click orientation", "screen 1080 1920");
			Assert.True(G.SFPS.MAIN.GAMELABLE.activeSelf);
			play.run("click orientation", "click back");
			Assert.False(G.SFPS.MAIN.GAMELABLE.activeSelf);
			play.run("screen 1920 1080", "click menu");
			Assert.Equal(menu.walls.C01, menu.MAT.C01.GetColor("_TintColor"));
			Assert.False(G.GAME.share_objs.rain.activeSelf);
		}
		finally { play.run("screen 1080 1920"); }
		Assert.False(G.SFPS.MAIN.GAMELABLE.activeSelf);
		Assert.Equal(portrait, G.Cam.orthographicSize);
		Assert.DoesNotContain("exception", play.transcript);
	}

	[Fact]
	public void the_report_is_once_per_install_and_the_hints_take_the_saved_keymap()
	{
		play.fresh();
		Assert.Equal(new Color(1, 0.8f, 0, 1), G.GP.Y.GetChild(0).GetChild(0).GetComponent<TextMesh>().color);
		play.run("pad plug TestPad", "wait 31");
		Assert.Equal(1, reports());
		// The next run of the game, with a keymap saved: the field's keymap (ios, white hints), no report.
		PlayerPrefs.SetInt("defult_keymap", 0);
		play.again();
		play.run("pad plug TestPad", "wait 31");
		Assert.True(G.GP.GPconnected);
		Assert.Equal(0, reports());
		Assert.Equal(new Color(1, 1, 1, 1), G.GP.Y.GetChild(0).GetChild(0).GetComponent<TextMesh>().color);
	}
}
