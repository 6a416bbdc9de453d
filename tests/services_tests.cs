/*
 * Checks store purchases and analytics reports through play's commands. An unpaid answer leaves
 * the hero or no_ads locked, while AppStore.PayNextPurchase makes the next purchase of that
 * product succeed and stay saved across play.again.
 */
using Store;
using UnityEngine;
using Xunit;

/// <summary>
/// Purchaser and analytic through the start: the store answers unpaid unless the test makes it pay.
/// </summary>
public class services_tests
{
	[Fact]
	public void hero_bought_for_money_stays_locked_unpaid_and_opens_and_is_saved_when_paid()
	{
		play.fresh();
		play.run("click heroes", "click next", "click buy_store");
		Assert.Contains("Store: char_01 not paid, purchase failed", play.transcript);
		Assert.False(G.GAME.CHARS[1].opened);
		Assert.False(G.NUI.post.wait.activeSelf);

		// The "please wait" overlay stays up until the store answers (at the end of the frame).
		AppStore.PayNextPurchase("char_01");
		// Calling try_to_purchase_char directly, instead of clicking, lets the overlay be checked
		// before any frame has passed.
		G.PL.try_to_purchase_char();
		Assert.True(G.NUI.post.wait.activeSelf);
		play.run("wait 1");
		Assert.False(G.NUI.post.wait.activeSelf);
		Assert.True(G.GAME.CHARS[1].opened);
		Assert.Contains("Analytics: purchase_character name=Bolt", play.transcript);
		play.again();
		Assert.True(G.GAME.CHARS[1].opened);
		// Only the paid hero is saved as opened; index 2 stays locked.
		Assert.False(G.GAME.CHARS[2].opened);
	}

	[Fact]
	public void no_ads_purchase_fails_unpaid_and_unlocks_checkpoints_when_paid()
	{
		play.fresh();
		play.run("click settings", "click no_ads", "click buy");
		Assert.Contains("Store: no_ads not paid, purchase failed", play.transcript);
		Assert.False(G.PL.unlock_checkpoints);
		Assert.Equal("purchase_noADS", G.NUI.cur_group);

		AppStore.PayNextPurchase("no_ads");
		// With the store paying, the same buy click unlocks checkpoints and returns to settings.
		play.run("click buy");
		Assert.True(G.PL.unlock_checkpoints);
		Assert.Equal("settings", G.NUI.cur_group);
		play.again();
		Assert.True(G.PL.unlock_checkpoints);
	}

	[Fact]
	public void analytic_reports_print_with_their_values()
	{
		play.fresh();
		// One session triggers each report: plugging Pad9, choosing Russian, and dying on lvl_8.
		// The orientation report is checked only for its name.
		play.run("pad plug Pad9", "wait 40", "click settings", "click lang_ru", "click back",
			"click next_group", "click next_group", "click next_group", "click lvl_1", "arrow up", "arrow up", "arrow right", "pad unplug");
		Assert.Contains("Analytics: gamepad name=Pad9", play.transcript);
		Assert.Contains("Analytics: language lang=1", play.transcript);
		Assert.Contains("Analytics: screen_orientation orientation=", play.transcript);
		Assert.Contains("Analytics: dead_on_level level=lvl_8", play.transcript);
		Assert.Equal("dead_screen", G.NUI.cur_group);
	}

}
