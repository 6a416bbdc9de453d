using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity host's part. It registers the scenes (built in code, as scene files would
/// set them), loads "loading" (whose loading component loads "GAME"), runs frames and takes a player's
/// commands from standard input, printing after each what a player would see.
/// </summary>
public static class start
{
	static bool registered;
	// Frames a command may run before the printout when the game does not come to rest (cinematics).
	public static int max_settle = 1200;

	public static void Main(string[] args)
	{
		boot();
		Console.WriteLine(state());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			Console.WriteLine(command(line));
			if (Engine.QuitRequested) break;
		}
	}

	/// <summary>
	/// Registers the scenes once, clears the engine and loads "loading", then runs until the main
	/// menu is up.
	/// </summary>
	public static void boot()
	{
		if (!registered)
		{
			registered = true;
			prefabs.build();
			Engine.RegisterScene("loading", build_loading);
			Engine.RegisterScene("GAME", game_scene.build);
			level_maps.register_all();
		}
		Engine.Reset();
		Application.LoadLevel("loading");
		settle();
	}

	static void build_loading()
	{
		GameObject GO = new GameObject("loading");
		loading L = GO.AddComponent<loading>();
		L.IM = new GameObject("fade").AddComponent<Image>();
		L.IM.transform.parent = GO.transform;
	}

	/// <summary>
	/// Runs one command line and returns the printout.
	/// </summary>
	public static string command(string line)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string err = null;
		try { err = run(w); }
		catch (Exception e) { err = "error: " + e.Message; }
		string s = state();
		return err == null ? s : err + "\n" + s;
	}

	static string run(string[] w)
	{
		switch (w[0])
		{
			case "key":
				Input.PressKey(w[1]);
				settle();
				return null;
			case "arrow":
				swipe(arrow(w[1]));
				return null;
			case "pad":
				return pad(w);
			case "tap":
				Vector3 p = w[1] == "cell" ? Camera.main.WorldToScreenPoint(new Vector3(float.Parse(w[2]), 0, float.Parse(w[3])))
					: new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
				Input.SetMouse(true, p);
				// The screen-wide touch area's pointer-down event.
				G.JS._press_real();
				Engine.Frame();
				Input.SetMouse(false, p);
				settle();
				return null;
			case "click":
				Button B = find_button(string.Join(" ", w, 1, w.Length - 1));
				if (B == null) return "no button " + string.Join(" ", w, 1, w.Length - 1) + " on screen";
				if (!B.interactable) return "button " + B.name + " is not interactable";
				B.onClick.Invoke();
				settle();
				return null;
			case "wait":
				Engine.Frames(w.Length > 1 ? int.Parse(w[1]) : 1);
				return null;
			case "screen":
				Screen.width = int.Parse(w[1]);
				Screen.height = int.Parse(w[2]);
				settle();
				return null;
			case "buttons":
				return buttons();
			case "look":
				return look();
			case "quit":
				Application.Quit();
				return null;
		}
		return "unknown command: " + w[0] + " (key, arrow, pad, tap, click, wait, screen, buttons, look, quit)";
	}

	static Vector3 arrow(string dir)
	{
		switch (dir)
		{
			case "up": return new Vector3(0, 0, 1);
			case "down": return new Vector3(0, 0, -1);
			case "left": return new Vector3(-1, 0, 0);
			case "right": return new Vector3(1, 0, 0);
		}
		throw new ArgumentException("arrow up, down, left or right");
	}

	/// <summary>
	/// A finger drags the joystick's stick past its threshold for one frame, then lets go.
	/// </summary>
	static void swipe(Vector3 dir)
	{
		Vector3 at = new Vector3(Screen.width * 0.5f, Screen.height * 0.25f, 0);
		Input.SetMouse(true, at);
		G.JS.stick.localPosition = new Vector3(dir.x, dir.z, 0) * G.JS.arrow_trashold * 2;
		Engine.Frame();
		Input.SetMouse(false, at);
		Engine.Frame();
		G.JS.stick.localPosition = new Vector3();
		settle();
	}

	static string pad(string[] w)
	{
		switch (w[1])
		{
			case "plug": Rewired.ReInput.PlugPad(w.Length > 2 ? w[2] : "pad"); break;
			case "unplug": Rewired.ReInput.UnplugPad(); break;
			case "axis": Rewired.ReInput.SetAxis(w[2], float.Parse(w[3])); break;
			default:
				Rewired.ReInput.Press(w[1]);
				Engine.Frame();
				Rewired.ReInput.Release(w[1]);
				break;
		}
		settle();
		return null;
	}

	public static Button find_button(string name)
	{
		foreach (Button B in UnityEngine.Object.FindObjectsOfType(typeof(Button)) as Button[])
			if (B.name == name) return B;
		return null;
	}

	static string buttons()
	{
		List<string> names = new List<string>();
		foreach (Button B in UnityEngine.Object.FindObjectsOfType(typeof(Button)) as Button[])
			names.Add(B.interactable ? B.name : "(" + B.name + ")");
		return "buttons: " + string.Join(", ", names);
	}

	/// <summary>
	/// What the screen looks like: its texts, the layout, the theme's colours and weather, the pad pointer
	/// and hints, the tutorial hints.
	/// </summary>
	static string look()
	{
		color_theme._mat M = game_scene.theme_materials();
		string weather = "", hints = "";
		foreach (Transform W in G.GAME.weatherFX) if (W.gameObject.activeSelf) weather += " " + W.name;
		foreach (Transform H in new[] { G.GP.Y, G.GP.B, G.GP.A, G.GP.X })
			if (H.gameObject.active) hints += " " + H.name + " " + cell(H.position);
		// A tutorial hint shows while its hand is faded in; the move hint's hand comes and goes while
		// its trail runs (in the level, without the d-pad).
		string tutors = "";
		foreach (tutor T in new[] { G.NUI.tutor_move.GetComponent<tutor>(), G.NUI.tutor_attak.GetComponent<tutor>(), G.NUI.tutor_item })
			if (T.gameObject.active && (T.hendIM.color.a > 0 || T.typ == tutor._typ.move && T.PS.gameObject.activeSelf)) tutors += " " + T.typ;
		GameObject sel = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		// Every text shown on the screen, translated or filled in by the game.
		string texts = G.NUI.cur_group_S != null ? texts_under(G.NUI.cur_group_S.root.transform) : "";
		return "look: " + (texts == "" ? "" : "texts" + texts + "\n  ") + (Screen.width >= Screen.height ? "landscape" : "portrait") + ", camera size " + G.Cam.orthographicSize.ToString("0.00")
			+ ", logo " + (G.SFPS.MAIN.GAMELABLE.activeSelf ? "shown" : "hidden") + "\n  walls " + M.C01.GetColor("_TintColor") + ", water "
			+ M.water.GetColor("_TintColor") + ", background " + M.back.GetColor("_Color") + ", weather" + (weather == "" ? " none" : weather)
			+ "\n  pad pointer " + (G.GP.finger.gameObject.activeSelf && sel ? "on " + sel.name : "hidden") + ", hints" + (hints == "" ? " none" : hints)
			+ "\n  tutorial hints" + (tutors == "" ? " none" : tutors);
	}

	static string texts_under(Transform P)
	{
		string s = "";
		foreach (Transform T in P)
		{
			if (!T.gameObject.activeSelf) continue;
			Text X = T.GetComponent<Text>();
			if (X && X.text != "") s += " [" + X.text + "]";
			s += texts_under(T);
		}
		return s;
	}

	static FieldInfo prepare_request = typeof(G).GetField("prepare_level_request", BindingFlags.NonPublic | BindingFlags.Instance);
	static FieldInfo first_end_phase = typeof(G).GetField("first_end_phase", BindingFlags.NonPublic | BindingFlags.Instance);

	/// <summary>
	/// True when nothing is under way: no event queued, no level being prepared.
	/// </summary>
	public static bool idle()
	{
		if (!G.GAME || !G.EV) return false;
		return G.EV.EVS.Count == 0 && (int)prepare_request.GetValue(G.GAME) == 0 && (int)first_end_phase.GetValue(G.GAME) == 0;
	}

	/// <summary>
	/// Runs frames until the game has been at rest for a few frames (or max_settle frames passed).
	/// </summary>
	public static void settle()
	{
		int calm = 0;
		for (int i = 0; i < max_settle && calm < 10; i++)
		{
			Engine.Frame();
			calm = idle() ? calm + 1 : 0;
		}
	}

	/// <summary>
	/// What a player would see, and what the stand-ins printed since the last printout.
	/// </summary>
	public static string state()
	{
		StringBuilder s = new StringBuilder();
		// A line printed again and again (a log every frame) is shown once, with its count.
		List<string> lines = new List<string>();
		Dictionary<string, int> count = new Dictionary<string, int>();
		foreach (string p in Engine.Printed)
		{
			if (!count.ContainsKey(p)) lines.Add(p);
			count[p] = count.TryGetValue(p, out int n) ? n + 1 : 1;
		}
		foreach (string p in lines) s.Append("  | ").Append(p).Append(count[p] > 1 ? " (x" + count[p] + ")" : "").Append('\n');
		Engine.Printed.Clear();
		if (!G.GAME || !G.NUI) return s.Append("(loading)").ToString();
		G._level L = G.GAME.level;
		s.Append("screen: ").Append(G.NUI.cur_group == "" ? "(none)" : G.NUI.cur_group);
		if (L.lvl) s.Append("  level: ").Append(L.name);
		s.Append("  coins: ").Append(G.decod(G.PL.coins));
		if (L.lvl)
		{
			if (L.heroO)
			{
				s.Append("\nhero: cell ").Append(cell(L.heroO.Vto)).Append(" life ").Append(L.heroO.life).Append('/').Append(L.heroS.max_life);
				for (int i = 0; i < L.heroS.items.Count; i++)
				{
					hero._item I = L.heroS.items[i];
					if (!I.enable) continue;
					s.Append(i == L.heroS.cur_item ? "  [" : "  ").Append(I.name).Append(' ').Append(I.count).Append('/').Append(I.maxcount);
					if (I.modifer != "" && I.modifer_count > 0) s.Append('+').Append(I.modifer_count);
					if (i == L.heroS.cur_item) s.Append(']');
				}
			}
			else if (L.lvl.controlable_ene) s.Append("\neye: cell ").Append(cell(L.lvl.controlable_ene.Vto));
			else s.Append("\nno hero");
			int found = 0;
			foreach (victim V in L.VICTIMS) if (V && V.find_hero) found++;
			s.Append("\nenemies: ").Append(L.ENES.Count).Append("  victims: ").Append(L.VICTIMS.Count).Append(" (").Append(found).Append(" following)");
		}
		s.Append("\nevent: ").Append(G.EV.EVS.Count > 0 ? G.EV.EVS[0].name + (G.EV.EVS.Count > 1 ? " (+" + (G.EV.EVS.Count - 1) + ")" : "") : "-");
		return s.ToString();
	}

	static string cell(Vector3 v)
	{
		return Mathf.RoundToInt(v.x) + "," + Mathf.RoundToInt(v.z);
	}
}
