// Layout: every part's T is a child of the aim whose localPosition is a whole-cell offset (x, 0, z) from root's cell (aim scale 1), with a BoxCollider on T for taps; G = T.gameObject, MR = T's MeshRenderer; each chain lists its parts from the owner outward.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Attack pattern shown around its owner (root). A chain stops after the first cell that holds an
/// aim_block object; parts over an aiming object are tinted (_TintColor alpha above 0.5).
/// </summary>
public class aim : MonoBehaviour {
	[System.Serializable]
	public class _chain_part
	{
		public Transform T;
		public GameObject G;
		public MeshRenderer MR;
	}
	[System.Serializable]
	public class _chain
	{
		public List<_chain_part> GO = new List<_chain_part>();
	}
	public List<_chain> chain = new List<_chain>();
	// -1 an enemy's aim, 1 one of the hero's.
	public int npc;
	public Transform root;
	// Parts show only on free cells (landing cells of a jump).
	public bool free_only;

	bool self_started;
	static Color tint_off = new Color(0.5f, 0.5f, 0.5f, 0.35f);
	static Color tint_on = new Color(1f, 0.25f, 0.25f, 1f);

	/// <summary>
	/// Hides the aim (G.hide_aims). The engine's own call comes once, after the first show_aim,
	/// and leaves that show standing.
	/// </summary>
	public void Start(){
		if(!gameObject.active) return;
		if(!self_started){
			self_started = true;
			return;
		}
		gameObject.active = false;
	}

	public void show_aim(){
		// A hero's item with no count left can't be fired: its aim and hints stay hidden.
		if(npc > 0 && G.GAME.level.heroS.items.Exists(I => I.AIM == this && I.count < 1)) return;
		gameObject.active = true;
		lay_out();
		if(npc < 1) return;
		// The pad hint of each direction fires at its first target, else at its farthest part.
		foreach(_chain C in chain){
			_chain_part H = null;
			foreach(_chain_part P in C.GO){
				if(!P.G.activeSelf) continue;
				H = P;
				if(P.MR.material.GetColor("_TintColor").a > 0.5f) break;
			}
			if(H != null) G.GP.show_attack_button((H.T.position - transform.position).normalized, H.T.position);
		}
	}

	/// <summary>
	/// True when the target's cell is under a shown part, laid out for the owner's cell now.
	/// </summary>
	public bool check_aimed(Transform target){
		if(!target) return false;
		lay_out();
		obj O = target.GetComponent<obj>();
		Vector3 c = O ? O.Vto : target.position;
		foreach(_chain C in chain)
			foreach(_chain_part P in C.GO)
				if(P.G.activeSelf && Mathf.RoundToInt(P.T.position.x) == Mathf.RoundToInt(c.x) && Mathf.RoundToInt(P.T.position.z) == Mathf.RoundToInt(c.z))
					return true;
		return false;
	}

	void lay_out(){
		obj R = root.GetComponent<obj>();
		transform.position = R ? R.Vto : root.position;
		foreach(_chain C in chain){
			bool blocked = false;
			foreach(_chain_part P in C.GO){
				obj O = null;
				bool show = !blocked && !G.GAME.out_of_world(P.T.position);
				if(show){
					O = G.GAME.get_obj(P.T.position, R);
					if(O && O.aim_block) blocked = true;
					if(O && free_only) show = false;
				}
				P.G.active = show;
				P.MR.material.SetColor("_TintColor", show && O && O.aiming ? tint_on : tint_off);
			}
		}
	}

	void OnDestroy(){
		if(G.GAME) G.GAME.level.AIMS.Remove(this);
	}
}
