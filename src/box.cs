/*
 * A grid crate that drops its content when destroyed by damage. The content is either a prefab or
 * an rnd_obj table from which one entry is picked at random. Boxes linked through childs can swap
 * contents with shuffle_content.
 */
using UnityEngine;
using System.Collections.Generic;

public class box : MonoBehaviour {




// rnd on destroy
public GameObject content;
/// <summary>
/// Linked boxes whose contents share one pool in shuffle_content.
/// </summary>
public List<box> childs;
obj OBJ;

	// Use this for initialization
	void Start () {
	
	OBJ = transform.GetComponent<obj>();
	childs.RemoveAll(B => B == null);
	}
	
	
	//============================ shuffle_content ===================
	public void shuffle_content()
	{
	childs.RemoveAll(B => B == null);
	// Does nothing when no boxes are linked. With 3 boxes and 2 contents, one random box ends up
	// empty.
	if(childs.Count>0)
	{
		List<box> BOXS = new List<box>();
		List<GameObject> CONTENS = new List<GameObject>();
		BOXS.Add(this);
		if(content) CONTENS.Add(content);
		foreach(box BOX in childs)
		{
			BOXS.Add(BOX);
			if(BOX.content) CONTENS.Add(BOX.content);
		}
		BOXS =  ShuffleBoxList(BOXS);
		CONTENS = ShuffleGoList(CONTENS);
		for(int i = 0 ; i < BOXS.Count ; i ++)
			if(i<CONTENS.Count)
			BOXS[i].content = CONTENS[i];else BOXS[i].content = null;

	
	}
	}
	
	/// <summary>
	/// Draws without replacement, so the passed list is emptied. Both callers pass fresh local
	/// lists.
	/// </summary>
	List<GameObject> ShuffleGoList(List<GameObject> source)
	{
		List<GameObject> result = new List<GameObject>();
		{
			int count = source.Count;

			int value;
			for (int index = 0; index < count; index++)
			{

				value = UnityEngine.Random.Range(0, source.Count);
				result.Add(source[value] );

				source.RemoveAt(value);
			}
		}
		return result;
	}

	List<box> ShuffleBoxList(List<box> source)
	{
		List<box> result = new List<box>();

		int count = source.Count;

		int value;
		for (int index = 0; index < count; index++)
		{
				value = UnityEngine.Random.Range(0, source.Count);
				result.Add(source[value] );
				source.RemoveAt(value);
		}
		return result;
	}
	
	
	
	//============================ shuffle_content ===================
	
	
	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// The drop happens only when the box has content and an obj whose life is below 1, so
    /// destroying it with life left drops nothing.
    /// </summary>
    void OnDestroy()
    {
        if (content)
            if (OBJ)
                if (OBJ.life < 1)
                {
                    rnd_obj R = content.GetComponent<rnd_obj>();
                    GameObject drop = content;
                    if (R)
                    {
                        // A table drop starts empty, and a null table entry gives no drop.
                        drop = null;
                        if (R.RND.Count > 0)
                        {
                            int first = 0;
                            // When the hero has under 2 life, entry 0 of the random table is never
                            // picked, unless it is the only entry.
                            if (G.GAME.level.heroO.life < 2 && R.RND.Count > 1) { first = 1; }

                            var pick = UnityEngine.Random.Range(first, R.RND.Count);
                            if (R.RND[pick]) drop = R.RND[pick];
                        }
                    }
                    if (drop)
                    {
                        // Dropping a mine queues a trigger check, unless the level's XEV_TRIGGERS
                        // is already set.
                        if(drop.name == "mine")
                        if (!G.GAME.level.XEV_TRIGGERS)
                            G.EV.add_EV("EV_check_triggers",false);
                    
                        GameObject GO = Instantiate(drop, transform.position, Quaternion.identity);
                        GO.transform.parent = G.GAME.level.lvl.transform;
                        obj O = GO.GetComponent<obj>();
                        Fobj F = GO.GetComponent<Fobj>();
                        if (O)
                        {
                            // A coin takes the box's Vstart and is flagged to ignore it.
                            if (O.name == "coin")
                            {
                                O.Vstart = OBJ.Vstart;
                                O.ignoreVstart = true;
                            }
                            G.GAME.grid_add_obj(GO.transform.position, O);
                            O.pos2(GO.transform.position);
                            O.phase_obj_from_box = 0.8f;
			                G.EV.add_EV_phase_obj_from_box(O);
                        }
                        if (F)
                        {
                            G.GAME.grid_add_Fobj(GO.transform.position, F);
                            if (F.name == "mine") F.phaseL = 1;
                        }
                    }
                }
        // The pieces effect plays on any destruction by damage, with or without content.
        if (OBJ)
            if (OBJ.life < 1)
                G.GAME.add_effect("box_pieces", transform.position - new Vector3(0, 1, 0), 20);
    }
}
