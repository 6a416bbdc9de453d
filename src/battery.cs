using UnityEngine;

/// <summary>
/// Battery (the obj tagged "battery"): charged while it stands on a battery_place. Gates read it
/// through the tag; this only keeps its look: frame 1 of the obj's AUV when charged, 0 when not.
/// </summary>
public class battery : MonoBehaviour {
	public bool charged;
	obj OBJ;

	void Start(){
		OBJ = GetComponent<obj>();
		if(!G.GAME.level.BATTERYS.Contains(this)) G.GAME.level.BATTERYS.Add(this);
	}

	/// <summary>
	/// Called after moves (EV_check_gates). immediately: no placement sound.
	/// </summary>
	public void check_in_place(bool immediately){
		bool place = false;
		foreach(Fobj F in G.GAME.level.BATTERYPS)
			if(Mathf.RoundToInt(F.transform.position.x) == Mathf.RoundToInt(OBJ.Vto.x) && Mathf.RoundToInt(F.transform.position.z) == Mathf.RoundToInt(OBJ.Vto.z))
				place = true;
		if(place && !charged && !immediately && !G.GAME.hide_batery_sound)
			G.GAME.play_sound("battery_on", false, true);
		charged = place;
		OBJ.AUV.setframe(charged ? 1 : 0);
	}

	void OnDestroy(){
		if(G.GAME) G.GAME.level.BATTERYS.Remove(this);
	}
}
