using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The level scenes, each read from a short text file under levels/ (the scene is named after the file:
/// lvl_1.txt is "lvl_1"). The builder makes the root (a GameObject with a level component), puts a
/// prefab on every map cell under it, then applies the file's scene values, as a scene file holds them.
///
/// Format: one statement a line; blank lines and lines starting with // are skipped. Words are
/// separated by spaces.
///   C = prefab               legend: the map character C stands for the prefab ('.' and ' ' are floor)
///   map ... end              the map rows: one character a cell; x = column (0 at the left),
///                            z = row counted from the bottom (up on screen is +z)
///   put LABEL PREFAB X Z     puts one more piece (named LABEL) at cell X Z, e.g. a trigger under a wall
///   component REF TYPE       adds a component of the game's class TYPE (e.g. to root)
///   set REF FIELD VALUE...   sets a public field of REF; FIELD is "field" (of the one component that
///                            has it), "Class.field" (when several have it) or a dotted path into a
///                            nested class ("anim.walk"); several values make a list or array
///   on REF EVENT TARGET METHOD [ARG]
///                            a persistent listener: REF's UnityEvent EVENT calls TARGET's public
///                            METHOD (of a component, or of the GameObject: SetActive), with the one
///                            argument ARG if given (converted to its parameter)
/// REF: root (the level root), LABEL, @X,Z (the map piece at cell X Z), C (the one map piece of
/// character C), *C (every map piece of character C; in a value it gives all of them), ui:GROUP/NAME (the object NAME under that nui group's root in "GAME", e.g.
/// a button whose onClick a level's cutscene joins), nui (the nui's own GameObject).
/// VALUE: a number, true/false, text (a text field takes the rest of the line), an enum name, a
/// Vector3 "x,y,z" or a cell "@X,Z" (its position), a Color "r,g,b,a", a REF (the GameObject, its
/// Transform or its component of the field's type, on it or on its art: its first child),
/// prefab:NAME (the prefab asset), none (null).
///
/// levels/groups.txt gives G.levels_group:
///   group NAME R,G,B,A [developing]   a group (label colour; in_developing)
///   LEVEL [victims N] [rate]          its levels in order, with victim_block and rate_ask
/// </summary>
public static class level_maps
{
	static string dir = Path.Combine(AppContext.BaseDirectory, "levels");

	public static void register_all()
	{
		foreach (string f in Directory.GetFiles(dir, "*.txt"))
		{
			string name = Path.GetFileNameWithoutExtension(f);
			if (name == "groups") continue;
			Engine.RegisterScene(name, () => new map(name).build(File.ReadAllLines(f)));
		}
	}

	public static G._levels_group[] levels_groups()
	{
		List<G._levels_group> L = new List<G._levels_group>();
		int n = 0;
		foreach (string line in File.ReadAllLines(Path.Combine(dir, "groups.txt")))
		{
			string[] w = words(line);
			if (w.Length == 0) continue;
			if (w[0] == "group")
			{
				G._levels_group g = new G._levels_group();
				g.name = w[1];
				g.lable_color = (Color)convert(typeof(Color), w[2], null);
				g.in_developing = Array.IndexOf(w, "developing") > 0;
				for (int i = 0; i < 25; i++) g.levels[i] = "";
				L.Add(g);
				n = 0;
				continue;
			}
			G._levels_group G1 = L[L.Count - 1];
			G1.levels[n] = w[0];
			int v = Array.IndexOf(w, "victims");
			if (v > 0) G1.victim_block[n] = int.Parse(w[v + 1]);
			G1.rate_ask[n] = Array.IndexOf(w, "rate") > 0;
			n++;
		}
		return L.ToArray();
	}

	static string[] words(string line)
	{
		string t = line.Trim();
		if (t.StartsWith("//")) return new string[0];
		return t.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// One level file being built.
	/// </summary>
	class map
	{
		string name;
		GameObject root;
		Dictionary<char, string> legend = new Dictionary<char, string>();
		Dictionary<string, GameObject> labels = new Dictionary<string, GameObject>();
		Dictionary<string, GameObject> cells = new Dictionary<string, GameObject>();
		Dictionary<char, List<GameObject>> by_char = new Dictionary<char, List<GameObject>>();

		public map(string name)
		{
			this.name = name;
		}

		public void build(string[] lines)
		{
			root = new GameObject(name);
			root.AddComponent<level>();
			List<string> rows = null;
			for (int i = 0; i < lines.Length; i++)
			{
				try
				{
					if (rows != null)
					{
						if (lines[i].Trim() == "end") { lay(rows); rows = null; }
						else rows.Add(lines[i]);
						continue;
					}
					string[] w = words(lines[i]);
					if (w.Length == 0) continue;
					if (w[0] == "map") rows = new List<string>();
					else statement(w);
				}
				catch (Exception e)
				{
					throw new Exception(name + ".txt line " + (i + 1) + ": " + e.Message);
				}
			}
		}

		void lay(List<string> rows)
		{
			for (int r = 0; r < rows.Count; r++)
				for (int x = 0; x < rows[r].Length; x++)
				{
					char c = rows[r][x];
					if (c == '.' || c == ' ') continue;
					if (!legend.ContainsKey(c)) throw new Exception("no legend for '" + c + "'");
					GameObject g = piece(legend[c], x, rows.Count - 1 - r);
					cells[x + "," + (rows.Count - 1 - r)] = g;
					if (!by_char.ContainsKey(c)) by_char[c] = new List<GameObject>();
					by_char[c].Add(g);
				}
		}

		GameObject piece(string prefab, int x, int z)
		{
			GameObject P = prefabs.get(prefab);
			if (!P) throw new Exception("no prefab " + prefab);
			GameObject g = UnityEngine.Object.Instantiate(P, new Vector3(x, 0, z), Quaternion.identity) as GameObject;
			g.name = P.name;
			g.transform.parent = root.transform;
			return g;
		}

		void statement(string[] w)
		{
			if (w.Length == 3 && w[1] == "=" && w[0].Length == 1) { legend[w[0][0]] = w[2]; return; }
			switch (w[0])
			{
				case "put":
					labels[w[1]] = piece(w[2], int.Parse(w[3]), int.Parse(w[4]));
					return;
				case "component":
					foreach (GameObject g in refs(w[1])) g.AddComponent(typeof(level).Assembly.GetType(w[2], true));
					return;
				case "set":
					foreach (GameObject g in refs(w[1])) set(g, w[2], w, 3);
					return;
				case "on":
					foreach (GameObject g in refs(w[1]))
						listen(g, w[2], refs(w[3])[0], w[4], w.Length > 5 ? w[5] : null);
					return;
			}
			throw new Exception("unknown statement " + w[0]);
		}

		// The GameObjects a REF names.
		List<GameObject> refs(string r)
		{
			List<GameObject> L = new List<GameObject>();
			if (r == "root") L.Add(root);
			else if (r.StartsWith("*") && r.Length == 2 && by_char.ContainsKey(r[1])) L.AddRange(by_char[r[1]]);
			else if (r.StartsWith("@") && cells.ContainsKey(r.Substring(1))) L.Add(cells[r.Substring(1)]);
			else if (labels.ContainsKey(r)) L.Add(labels[r]);
			else if (r.Length == 1 && by_char.ContainsKey(r[0]) && by_char[r[0]].Count == 1) L.Add(by_char[r[0]][0]);
			else if (r == "nui") L.Add(G.NUI.gameObject);
			else if (r.StartsWith("ui:"))
			{
				string[] p = r.Substring(3).Split('/');
				foreach (nui._group g in G.NUI.groups)
					if (g.name == p[0] && child(g.root.transform, p[1])) L.Add(child(g.root.transform, p[1]).gameObject);
				if (L.Count == 0) throw new Exception("no " + r);
			}
			else throw new Exception("nothing is " + r);
			return L;
		}

		static Transform child(Transform T, string name)
		{
			foreach (Transform C in T)
			{
				if (C.name == name) return C;
				Transform F = child(C, name);
				if (F) return F;
			}
			return null;
		}

		// The object holding the last part of a field path, and that field.
		object owner(GameObject g, string path, out FieldInfo f)
		{
			string[] p = path.Split('.');
			object o = null;
			int i = 0;
			foreach (Component c in components(g))
				if (c.GetType().Name == p[0] && p.Length > 1) { o = c; i = 1; }
			if (o == null)
				foreach (Component c in components(g))
					if (c.GetType().GetField(p[0]) != null)
					{
						if (o != null) throw new Exception(g.name + ": several components have " + p[0] + ", name the class");
						o = c;
					}
			if (o == null) throw new Exception(g.name + " has no field " + path);
			for (; ; i++)
			{
				f = o.GetType().GetField(p[i]);
				if (f == null) throw new Exception(g.name + " has no field " + path);
				if (i == p.Length - 1) return o;
				o = f.GetValue(o);
			}
		}

		void set(GameObject g, string path, string[] w, int from)
		{
			FieldInfo f;
			object o = owner(g, path, out f);
			Type t = f.FieldType;
			if (t == typeof(string)) { f.SetValue(o, string.Join(" ", w, from, w.Length - from)); return; }
			bool many = t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
			if (!many) { f.SetValue(o, value(t, w[from])); return; }
			Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			IList L = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
			for (int i = from; i < w.Length; i++) foreach (object x in values(e, w[i])) L.Add(x);
			if (t.IsArray)
			{
				Array A = Array.CreateInstance(e, L.Count);
				L.CopyTo(A, 0);
				f.SetValue(o, A);
			}
			else f.SetValue(o, L);
		}

		void listen(GameObject g, string path, GameObject target, string method, string arg)
		{
			FieldInfo f;
			object o = owner(g, path, out f);
			UnityEngine.Events.UnityEvent E = (UnityEngine.Events.UnityEvent)f.GetValue(o);
			List<UnityEngine.Object> T = new List<UnityEngine.Object>(components(target));
			T.Add(target);
			foreach (UnityEngine.Object c in T)
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
					if (m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1))
					{
						E.AddPersistentListener(c, method, arg == null ? null : value(m.GetParameters()[0].ParameterType, arg));
						return;
					}
			throw new Exception(target.name + " has no method " + method);
		}

		object value(Type t, string s)
		{
			List<object> L = values(t, s);
			if (L.Count != 1) throw new Exception(s + " is not one value");
			return L[0];
		}

		// One word as values of type t (a *C reference gives several).
		List<object> values(Type t, string s)
		{
			List<object> L = new List<object>();
			if (!typeof(UnityEngine.Object).IsAssignableFrom(t)) { L.Add(convert(t, s, this)); return L; }
			if (s == "none") { L.Add(null); return L; }
			List<GameObject> G1 = new List<GameObject>();
			if (s.StartsWith("prefab:"))
			{
				G1.Add(prefabs.get(s.Substring(7)));
				if (!G1[0]) throw new Exception("no prefab " + s.Substring(7));
			}
			else G1 = refs(s);
			foreach (GameObject g in G1)
			{
				// A component on the piece, or on its art (the first child).
				Component c = g.GetComponent(t);
				if (!c && g.transform.childCount > 0) c = g.transform.GetChild(0).GetComponent(t);
				object v = t == typeof(GameObject) ? g : (object)c;
				if (v == null) throw new Exception(g.name + " has no " + t.Name);
				L.Add(v);
			}
			return L;
		}

		public Vector3 cell(string s)
		{
			string[] p = s.Substring(1).Split(',');
			return new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), 0, float.Parse(p[1], CultureInfo.InvariantCulture));
		}
	}

	static List<Type> component_types;

	// The components on g (the stand-in has no GetComponents): one GetComponent per component class.
	static List<Component> components(GameObject g)
	{
		if (component_types == null)
		{
			component_types = new List<Type>();
			foreach (Type t in typeof(level).Assembly.GetTypes())
				if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType) component_types.Add(t);
		}
		List<Component> L = new List<Component>();
		foreach (Type t in component_types)
		{
			Component c = g.GetComponent(t);
			if (c && !L.Contains(c)) L.Add(c);
		}
		return L;
	}

	static object convert(Type t, string s, map m)
	{
		if (t == typeof(string)) return s;
		if (t == typeof(bool)) return bool.Parse(s);
		if (t.IsEnum) return Enum.Parse(t, s);
		if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		if (t == typeof(Vector3) && s.StartsWith("@")) return m.cell(s);
		float[] n = Array.ConvertAll(s.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
		if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
		if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
		if (t == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
		throw new Exception("no value of type " + t.Name + " from " + s);
	}
}
