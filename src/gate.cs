/*
 * A gate whose open state is decided by its root gate, the one without parent_gate. The root opens
 * if get_obj finds something at its own position or at any child's. Otherwise it needs a "battery"
 * obj on every battery place and every gobjs entry destroyed. Children copy the root's state and
 * animation phase. Update animates the opening over 0.2 s with sounds. Gates register in
 * level.GATES for their lifetime.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class gate : MonoBehaviour
{
internal obj OBJ;
public MeshRenderer MR;
public bool opened = false;
/// <summary>
/// Ranges from 0 (closed) to 1 (open); it drives the texture offset and the shadow.
/// </summary>
float open_phase = 0f;
[UnityEngine.TooltipAttribute("одноразовость. Если дверь однажды открыта, она уже не закроется")]
public bool one_off;
public gate parent_gate;
public List<Transform> battery_places = new List<Transform>();
public List<gate> child_gates = new List<gate>();
public List<GameObject> gobjs = new List<GameObject>();
public GameObject shadow;
public Transform shadowT;


void Awake()
{
OBJ = transform.GetComponent<obj>();
}

	void Start() 
	{
	G.GAME.level.GATES.Add(this);


	gobjs.RemoveAll(GO => GO == null);




	foreach (gate GATE in child_gates)
		{
		GATE.parent_gate = this;
		}
	// Applied immediately at start, so the gate appears in its correct state without animating.
	check_gate(true);
	}

void update_MR()
    {
   // The texture V offset moves from 0.75 to 0.9375 with the phase; the shadow slides and is
   // hidden above 0.9.
   MR.material.SetTextureOffset("_MainTex",new Vector2(0.75f,Mathf.Lerp(0.75f,0.9375f,open_phase)));

	shadowT.localPosition = Vector3.Lerp(new Vector3(0f,0f,0f),new Vector3(0.36f,0f,-0.39f), open_phase);

	if (open_phase > 0.9f)
		{
		shadow.active = false;
		}
	else
		{
		shadow.active = true;
		}

	// Only the root pushes its phase to the children, which then redraw.
	if (parent_gate == null)
		{
		foreach (gate GATE in child_gates)
			{

			GATE.open_phase = open_phase;
			GATE.update_MR();
			}
		}

    }

public void check_gate(bool immediately)
	{
	// Children skip the decision and keep the opened value last pushed by the root.
	if (parent_gate == null)
		{

		bool special_opened = false;
		opened = true;
		if (G.GAME.get_obj(transform.position,OBJ) != null)
			{
			special_opened = true;
			}

		if (special_opened == false)
		foreach (gate GATE in child_gates)
			{
			if (G.GAME.get_obj(GATE.transform.position,GATE.OBJ) != null)
				{
				special_opened = true;			
				break;
				}
			}

		if (special_opened == false)
			{
			foreach (Transform T in battery_places)
				{

				obj O = G.GAME.get_obj(T.position,null);
				if (O == null || (O != null && O.name != "battery"))
					{
					opened = false;
					break;
					}
				}
			}

		if (special_opened == false)
			{
		    gobjs.RemoveAll(GO => GO == null);
         	if (gobjs.Count > 0)
				{
				opened = false;
				}
			}



		// A one-off gate empties its requirement lists, so later checks find nothing that could
		// close it.
		if (opened == true && one_off == true)
			{
			battery_places = new List<Transform>();
			gobjs = new List<GameObject>();
			}



		}
	// An open gate is hidden from get_obj lookups.
	OBJ.hide_from_get_obj = opened;

	if (parent_gate == null)
		{
		foreach (gate GATE in child_gates)
			{
			GATE.opened = opened;
			GATE.OBJ.hide_from_get_obj =OBJ.hide_from_get_obj;
			}
		}
	if (immediately == true)
		{
		if (opened == true)
			open_phase = 1;
		else
			open_phase = 0;
		update_MR();
		}
	}

void Update()
	{
	if (parent_gate == null)
		{
		if (opened == true && open_phase < 1)
			{
			// Each sound plays only when motion starts from fully closed or fully open; at 5 per
			// second a full swing takes 0.2 s.
			if (open_phase == 0)
			G.GAME.play_sound("gate_open", false, true);

			open_phase = Mathf.Clamp01(open_phase + Time.deltaTime * 5f);
			update_MR();
			}
		if (opened == false && open_phase > 0)
			{
			if (open_phase == 1)
			G.GAME.play_sound("gate_close", false, true);

			open_phase = Mathf.Clamp01(open_phase - Time.deltaTime * 5f);
			update_MR();
			}
		}
	}

	void OnDestroy()
		{
		G.GAME.level.GATES.Remove(this);
	}
}
