using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Reports to the analytics service (G.ANAL): each method sends one event.
/// </summary>
public class analytic : MonoBehaviour {

	/// <summary>
	/// The first gamepad seen on this install (gamepad.Update).
	/// </summary>
	public void report_gamepad()
	{
		Analytics.CustomEvent("gamepad", new Dictionary<string, object> { { "name", G.GP.GPname } });
	}

	public void report_lang()
	{
		Analytics.CustomEvent("language", new Dictionary<string, object> { { "lang", G.LOC.selected_lang } });
	}

	/// <summary>
	/// Where the hero died: the level and the cell (x, z).
	/// </summary>
	public void dead_on_level(string level, Vector3 pos)
	{
		Analytics.CustomEvent("dead_on_level", new Dictionary<string, object> { { "level", level }, { "x", pos.x }, { "z", pos.z } });
	}

	public void purchase_character(string charName)
	{
		Analytics.CustomEvent("purchase_character", new Dictionary<string, object> { { "name", charName } });
	}

	/// <summary>
	/// A selfie, an album photo or the game invitation was shared.
	/// </summary>
	public void share_selfie(string name)
	{
		Analytics.CustomEvent("share_selfie", new Dictionary<string, object> { { "name", name } });
	}

	public void report_screen_orintation()
	{
		Analytics.CustomEvent("screen_orientation", new Dictionary<string, object> { { "orientation", Screen.orientation.ToString() }, { "hold_orientation", G.PL.hold_orientation } });
	}
}
