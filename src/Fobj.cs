/*
 * Registers the object in level lists chosen by its name field when it starts and removes it when
 * destroyed, and per frame counts down an evacuation point's reveal or emits fire from a lit
 * burning place.
 */
using UnityEngine;

public class Fobj : MonoBehaviour {
	public string name = string.Empty;
	public AnimatedUV	AUV;
	public int		phaseL;
	internal bool	check;
	public check_point is_checkpoint;

	void Start(){
		// These checks read this class's own name field, which hides the inherited object name.
		if(name == "broken_place"){
			G.GAME.level.BROKEN_PLACE.Add(this);
		}
		if(name == "battery_place"){
			G.GAME.level.BATTERYPS.Add(this);
		}
		if(name == "charging_place"){
			G.GAME.level.CHARGINGPS.Add(this);
		}
		if(name == "mine"){
			G.GAME.level.MINES.Add(this);
			G.GAME.level.XEV_MINES = true;
			if(phaseL > 0){
				GetComponent<trigger>().mesh.active = true;
			}
		}
		// The Contains check keeps the object from being listed twice in FOBJS.
		if(!G.GAME.level.FOBJS.Contains(this)){
			G.GAME.level.FOBJS.Add(this);
		}
		if(name == "evacuation_point"){
			Targets.RemoveAll((GO)=>{ return GO==null; });
			// With any live target left the whole point is hidden; otherwise its first child is
			// hidden and reappears after five Update calls.
			if(Targets.Count > 0){
				gameObject.active = false;
			}else{
				transform.GetChild(0).gameObject.active = false;
				phaseL = 5;
			}
		}
		if(name == "burning_place"){
			G.GAME.level.BURNING_PLACE.Add(this);
			if(!AUV){
				AUV = GetComponent<AnimatedUV>();
			}
			if(Targets.Count>0){
				AUV.setframe(2);
			}
		}
	}

	void Update(){
		if(phaseL > 0 && name == "evacuation_point"){
			phaseL --;
			if(phaseL == 0){
				transform.GetChild(0).gameObject.active = true;
			}
		}
		if(name == "burning_place"){
			phaseL ++;
			// phaseL counts frames here; while frame 2 is shown, the effect spawns every sixth
			// frame.
			if(AUV.frame == 2 && phaseL > 5){
				phaseL = 0;
				G.GAME.add_effect("burning_place_fire",transform.position+new Vector3(0,0.1f,0),1);
			}
		}
	}


	void OnDestroy(){
		if(name == "burning_place"){
			G.GAME.level.BURNING_PLACE.Remove(this);
			G.GAME.check_XEV_BURNING_PLACE();
		}
		if(name == "charging_place"){
			G.GAME.level.CHARGINGPS.Remove(this);
		}
		if(name == "broken_place"){
			G.GAME.level.BROKEN_PLACE.Remove(this);
		}
		if(name == "battery_place"){
			G.GAME.level.BATTERYPS.Remove(this);
		}
		if(name == "mine"){
			if(G.GAME){
				G.GAME.level.MINES.Remove(this);
				G.GAME.check_XEV_MINES();
			}
		}
		G.GAME.grid_remove_Fobj(transform.position,this);
		G.GAME.level.FOBJS.Remove(this);
	}

	public System.Collections.Generic.List<GameObject> Targets = new System.Collections.Generic.List<GameObject>();
}
