using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Selfies, the album and sharing; the debug screen and the hotkeys.
/// </summary>
public class selfie_tests
{
	// The photo files the game wrote for a backdrop.
	static string[] photos(string back) { return Directory.GetFiles(Application.persistentDataPath, "* " + back + ".png"); }

	// lvl_8 is the level of the last group.
	static readonly string[] to_lvl_8 = { "click next_group", "click next_group", "click next_group", "click lvl_1" };

	[Fact]
	public void selfie_is_saved_put_in_the_album_and_shared_with_the_invitation()
	{
		play.fresh();
		play.run(to_lvl_8);
		play.run("arrow up", "arrow left", "arrow up");
		Assert.Equal("selfie_place", G.NUI.cur_group);
		Assert.Equal("selfie_back_cliffs(Clone)", G.NUI.selfie_root.GetChild(0).name);
		Assert.True(G.GAME.CHARS[G.PL.cur_hero].selfie_skin.activeSelf);
		Assert.Equal(-1f, G.NUI.hero_selfie.localScale.x);	// this backdrop flips the hero
		play.run("click flip", "click shot");
		Assert.Equal(1f, G.NUI.hero_selfie.localScale.x);
		Assert.Equal("selfie_result", G.NUI.cur_group);
		Assert.Single(photos("selfie_back_cliffs"));
		play.run("click share", "click close", "click PauseButton", "click menu", "click album", "click next", "click share", "click back", "click share_game");
		Assert.Contains("\" file " + photos("selfie_back_cliffs")[0] + "\n", play.transcript);
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(play.transcript, "Analytics: share_selfie name=selfie_back_cliffs").Count);
		Assert.Matches("Analytics: share_selfie name=[^\n ]*Game.png", play.transcript);
		Assert.Matches("NativeShare: \"Let's play[^|]*file [^|]*Game.png\n", play.transcript);
		Assert.Equal("1/2", G.SC.menu_photo_count.text);
		Assert.DoesNotContain("exception", play.transcript);
	}

	[Fact]
	public void album_counts_the_photo_files_and_pages_round_with_the_level_each_needs()
	{
		play.fresh();
		G.SC.cur_name = "selfie_back_jungle";
		G.SC.save_photo();
		play.again();
		play.run("click album");
		Assert.Equal("1/2", G.SC.menu_photo_count.text);
		Assert.Equal("1/2", G.SC.photo_count.text);
		Assert.Equal("- lvl 2", G.SC.photo_need_lvl.text);
		Assert.True(G.SC.album_photo_GO.activeSelf);
		Assert.Equal(G.SC.RTphoto.width, G.SC.album_MAT.mainTexture.width);
		Texture shown = G.SC.album_MAT.mainTexture;
		play.run("click prev");	// wraps round to the last photo, not taken yet
		Assert.Equal("2/2", G.SC.photo_count.text);
		Assert.Equal("- lvl 8", G.SC.photo_need_lvl.text);
		Assert.False(G.SC.album_photo_GO.activeSelf);
		play.run("click next");
		Assert.Equal("1/2", G.SC.photo_count.text);
		// the photo loaded again takes the place of the one shown before, which is released
		Assert.False((bool)shown);
		Assert.True((bool)G.SC.album_MAT.mainTexture);

		// The photo's level holds the selfie place with that backdrop.
		for (int i = 0; i < G.SC.photos.Length; i++)
		{
			int n = 0;
			string level = null;
			foreach (G._levels_group LG in G.GAME.levels_group)
				foreach (string L in LG.levels)
					if (!string.IsNullOrEmpty(L) && ++n == G.SC.photos_lvls[i]) level = L;
			G.GAME.load_level(level);
			start.settle();
			Assert.Contains(System.Array.ConvertAll(Object.FindObjectsOfType(typeof(selfie_place)) as selfie_place[], P => P.SELFIE_BACK.name), B => B == G.SC.photos[i]);
		}
	}

	[Fact]
	public void debug_screen_toggles_the_checkpoint_unlock_and_the_hotkeys_reload_and_shoot()
	{
		play.fresh();
		play.run(to_lvl_8);
		// Without the debug hotkeys (the scene's setting) Q and R do nothing.
		play.run("arrow up", "key q", "key r");
		Assert.Equal("game_level", G.NUI.cur_group);
		Assert.Equal(new Vector3(3, 0, 2), G.GAME.level.heroO.Vto);
		// A developer's build turns them on.
		G.DBG.use_hotkey = true;
		play.run("key q");
		Assert.Equal("debug_screen", G.NUI.cur_group);
		play.run("click unlock_cp");
		Assert.True(G.PL.unlock_checkpoints);
		Assert.Equal(Color.green, start.find_button("unlock_cp").GetComponent<UnityEngine.UI.Image>().color);
		play.run("click unlock_cp");
		Assert.False(G.PL.unlock_checkpoints);
		Assert.Equal(Color.red, start.find_button("unlock_cp").GetComponent<UnityEngine.UI.Image>().color);
		G.DBG.print_dbg("first");
		G.DBG.print_dbg("second");
		Assert.StartsWith("second\n first\n ", G.DBG.TXT.text);
		play.run("key q");
		Assert.Equal("game_level", G.NUI.cur_group);
		play.run("key r");
		Assert.Equal(new Vector3(3, 0, 1), G.GAME.level.heroO.Vto);
		play.run("key k");
		Assert.Matches("Took screenshot to: [^\n]*/screenshots/ipad_pro_screen_5464x4096_", play.transcript);
		Assert.DoesNotContain("exception", play.transcript);
	}
}
