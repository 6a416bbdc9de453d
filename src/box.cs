using UnityEngine;
using System.Collections.Generic;

public class box : MonoBehaviour {




// rnd on destroy
public GameObject content;
/// <summary>
/// Other boxes in the group whose contents are shuffled with this one.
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
	// Contents are spread over the shuffled boxes; boxes left over once the contents run out get
	// null, so a group with 3 boxes and 1 item ends with 2 empty boxes.
	if(childs.Count>0)
	{
		List<box> BOXS = new List<box>();
		List<GameObject> CONTENS = new List<GameObject>();
		BOXS.Add(this);
		if((bool)content) CONTENS.Add(content);
		foreach(box BOX in childs)
		{
			BOXS.Add(BOX);
			if((bool)BOX.content) CONTENS.Add(BOX.content);
		}
		BOXS =  ShuffleBoxList(BOXS);
		CONTENS = ShuffleGoList(CONTENS);
		for(int i = 0 ; i < BOXS.Count ; i ++)
			if(i<CONTENS.Count)
			BOXS[i].content = CONTENS[i];else BOXS[i].content = null;

	
	}
	}
	
	/// <summary>
	/// Draws items at random without putting them back. The source list is emptied in the process.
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
    /// Drops loot only when the box was destroyed by damage (life &lt; 1), not when it is unloaded.
    /// </summary>
    void OnDestroy()
    {
        if ((bool)content)
            if ((bool)OBJ)
                if (OBJ.life < 1)
                {
                    rnd_obj a = content.GetComponent<rnd_obj>();
                    GameObject o = content;
                    if ((bool)a)
                    {
                        o = null;
                        if (a.RND.Count > 0)
                        {
                            int i = 0;
                            // When the hero has under 2 life, entry 0 of the random table is never
                            // picked, unless it is the only entry.
                            if (G.GAME.level.heroO.life < 2 && a.RND.Count > 1) { i = 1; }

                            var I = UnityEngine.Random.Range(i, a.RND.Count);
                            if ((bool)a.RND[I]) o = a.RND[I];
                        }
                    }
                    if ((bool)o)
                    {
                        // A dropped mine needs trigger checks queued if the level does not already
                        // run them.
                        if(o.name == "mine")
                        if (!G.GAME.level.XEV_TRIGGERS)
                            G.EV.add_EV("EV_check_triggers",false);
                    
                        GameObject GO = Instantiate(o, transform.position, Quaternion.identity);
                        GO.transform.parent = G.GAME.level.lvl.transform;
                        obj otgo = GO.GetComponent<obj>();
                        Fobj foRGO = GO.GetComponent<Fobj>();
                        if ((bool)otgo)
                        {
                            if (otgo.name == "coin")
                            {
                                // Coins keep the box's start cell.
                                otgo.Vstart = OBJ.Vstart;
                                otgo.ignoreVstart = true;
                            }
                            G.GAME.grid_add_obj(GO.transform.position, otgo);
                            otgo.pos2(GO.transform.position);
                            otgo.phase_obj_from_box = 0.8f;
			                G.EV.add_EV_phase_obj_from_box(otgo);
                        }
                        if ((bool)foRGO)
                        {
                            G.GAME.grid_add_Fobj(GO.transform.position, foRGO);
                            if (foRGO.name == "mine") foRGO.phaseL = 1;
                        }
                    }
                }
        if ((bool)OBJ)
            if (OBJ.life < 1)
                G.GAME.add_effect("box_pieces", transform.position - new Vector3(0, 1, 0), 20);
    }
}
