using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers for the scene and prefab builders: what a scene file would hold, written in code.
/// </summary>
public static class make
{
	/// <summary>
	/// A GameObject under parent at a local position.
	/// </summary>
	public static GameObject go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject GO = new GameObject(name);
		if (parent) GO.transform.parent = parent;
		GO.transform.localPosition = new Vector3(x, y, z);
		return GO;
	}

	/// <summary>
	/// A GameObject carrying a component of type T.
	/// </summary>
	public static T add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return go(name, parent, x, y, z).AddComponent<T>();
	}

	/// <summary>
	/// A button whose onClick calls target.method(argument), as a scene's persistent listener does.
	/// </summary>
	public static Button button(string name, Transform parent, Object target, string method, object argument = null)
	{
		Button B = add<Button>(name, parent);
		B.gameObject.AddComponent<Image>();
		if (target) B.onClick.AddPersistentListener(target, method, argument);
		return B;
	}

	/// <summary>
	/// Adds one more persistent listener to an event.
	/// </summary>
	public static void listen(UnityEvent E, Object target, string method, object argument = null)
	{
		E.AddPersistentListener(target, method, argument);
	}

	/// <summary>
	/// A UI text; with an ID it takes its text from the language files through get_string.
	/// </summary>
	public static Text text(string name, Transform parent, params string[] ID)
	{
		Text T = add<Text>(name, parent);
		if (ID.Length > 0) T.gameObject.AddComponent<get_string>().ID.AddRange(ID);
		return T;
	}

	public static Image image(string name, Transform parent)
	{
		return add<Image>(name, parent);
	}

	/// <summary>
	/// A curve through the points (t0, v0, t1, v1, ...).
	/// </summary>
	public static AnimationCurve curve(params float[] tv)
	{
		Keyframe[] K = new Keyframe[tv.Length / 2];
		for (int i = 0; i < K.Length; i++) K[i] = new Keyframe(tv[i * 2], tv[i * 2 + 1]);
		return new AnimationCurve(K);
	}
}
