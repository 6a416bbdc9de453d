/*
 * Keeps its transform in level.DAILY_CP for as long as the object exists.
 */
using UnityEngine;

public class daily_point : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		G.GAME.level.DAILY_CP.Add(transform);
		
	}
	void OnDestroy () {
		G.GAME.level.DAILY_CP.Remove(transform);
		
	}


}
