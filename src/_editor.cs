using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The runtime part of the in-scene level editor: the prefabs that G.add_obj spawns by name.
/// </summary>
public class _editor : MonoBehaviour {
	// The editing cursor; G.Start destroys it at runtime.
	public Transform cursor;
	public List<GameObject> objects = new List<GameObject>();
}
