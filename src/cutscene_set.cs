using UnityEngine;

public class cutscene_set : MonoBehaviour {

	/// <summary>
	/// Groups the per-scene settings read by cutscene: whether to advance without input, whether to
	/// play only this scene, and a clip to play on entry.
	/// </summary>
	[Header("сцена и анимация должны называться одинаково!")]
	public bool autoplay_next;
	public bool ignore_other;
	public AudioClip AC;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
