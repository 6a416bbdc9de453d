/*
 * Picks which of 16 wall pieces to show from the four orthogonal neighbours of a wall cell.
 * rebuild_wall reads neighbours from the game grid, while rebuild_wall_ed searches every wall
 * component in the scene by position. Awake registers the wall in G.GAME.level.WALLS. When a
 * damageable wall is destroyed, OnDestroy plays effects, drops it from OBJS and rebuilds the eight
 * surrounding walls.
 */
using UnityEngine;


public class wall : MonoBehaviour {
	public GameObject[] walls;
	obj OBJ;
	// Use this for initialization
	void Awake () 
	{
		// Registering in Awake puts the wall in WALLS before any Start runs.
		G.GAME.level.WALLS.Add(this);
	}
	void Start () 
	{
		OBJ = GetComponent<obj>();
	}
	
	public void rebuild_wall() //h0
	{
		
		
		// l and r are x-1 and x+1; u and d are z+1 and z-1.
		bool l = get_wall(transform.position + new Vector3(-1f,0f,0));
		bool r = get_wall(transform.position + new Vector3(1f,0f,0));
		bool u = get_wall(transform.position + new Vector3(0f,0f,1f));
		bool d = get_wall(transform.position + new Vector3(0f,0f,-1f));
		
		// The sixteen checks cover every combination of the four flags exactly once, so id always
		// ends between 1 and 16. For example, 5 is an isolated wall, 16 has all four neighbours,
		// and left plus right only gives 14, which selects walls[13].
		int id = 0;
		
		//один прилипший
		if(!l&r&!u&d)
        {id = 1;}
		if(l&r&!u&d)
        {id = 2;}
		if(l&!r&!u&d)
        {id = 3;}
		if(!l&r&u&d)
        {id = 4;}
		if(!l&!r&!u&!d)
        {id = 5;}
		if(l&!r&u&d)
        {id = 6;}
		if(!l&r&u&!d)
        {id = 7;}
		if(l&r&u&!d)
        {id = 8;}
		if(l&!r&u&!d)
        {id = 9;}
		if(!l&!r&!u&d)
        {id = 10;}
		if(!l&!r&u&d)
        {id = 11;}
		if(!l&!r&u&!d)
        {id = 12;}
		if(!l&r&!u&!d)
        {id = 13;}
		if(l&r&!u&!d)
        {id = 14;}
		if(l&!r&!u&!d)
        {id = 15;}
		if(l&r&u&d)
        {id = 16;}
		
		// Exactly one piece, walls[id-1], stays active, so walls needs at least 16 entries.
		for(int ii = 0;ii<16;ii++)
		{
			if(ii==(id-1))
				walls[ii].active = true;
			else
				walls[ii].active = false;
			
		}
		
    }

	/// <summary>
	/// Uses the same table as rebuild_wall, but finds neighbours by scene search instead of the
	/// grid.
	/// </summary>
	public void rebuild_wall_ed() 
    {
		
		
		bool l = get_wall_ed(transform.position + new Vector3(-1f,0f,0));
		bool r = get_wall_ed(transform.position + new Vector3(1f,0f,0));
		bool u = get_wall_ed(transform.position + new Vector3(0f,0f,1f));
		bool d = get_wall_ed(transform.position + new Vector3(0f,0f,-1f));
		
		int id = 0;
		
		//один прилипший
		if(!l&r&!u&d)
        {id = 1;}
		if(l&r&!u&d)
        {id = 2;}
		if(l&!r&!u&d)
        {id = 3;}
		if(!l&r&u&d)
        {id = 4;}
		if(!l&!r&!u&!d)
        {id = 5;}
		if(l&!r&u&d)
        {id = 6;}
		if(!l&r&u&!d)
        {id = 7;}
		if(l&r&u&!d)
        {id = 8;}
		if(l&!r&u&!d)
        {id = 9;}
		if(!l&!r&!u&d)
        {id = 10;}
		if(!l&!r&u&d)
        {id = 11;}
		if(!l&!r&u&!d)
        {id = 12;}
		if(!l&r&!u&!d)
        {id = 13;}
		if(l&r&!u&!d)
        {id = 14;}
		if(l&!r&!u&!d)
        {id = 15;}
		if(l&r&u&d)
        {id = 16;}
		
		for(int ii = 0;ii<16;ii++)
		{
			if(ii==(id-1))
				walls[ii].active = true;
			else
				walls[ii].active = false;
			
		}
		
    }
	
	public bool get_wall(Vector3 pos)
	{
		// Cells outside the world count as having no wall.
		if(!G.GAME.out_of_world(pos))
		{
			obj OS = G.GAME.get_obj(pos,null);
			if(OS!=null && OS.is_wall!=null)
			{
				return true;
			}
		}
		return false;
	}

	public bool get_wall_ed(Vector3 pos)
	{
		//неоптимально получает все объекты сцены, мен€ет тип в методе 
		wall [] all = (wall[])(FindObjectsOfType(typeof(wall)));
		// Every call scans all wall components, so each rebuild does four full scans. A match only
		// needs to lie within 0.2 on x and z; y is ignored.
		foreach(wall W in all)
		{
			if(new Vector2(W.transform.position.x -pos.x,W.transform.position.z - pos.z).magnitude<0.2f)
				return true;	
		}
		return false;
	}

	
	
	void OnDestroy()
	{
		// & binds tighter than &&, so the effects and rebuild happen only for an existing obj with
		// life enabled and life below 1.
		if(OBJ!=null && OBJ.life<1 & OBJ.life_enable)
		{
			G.GAME.add_effect("dust",transform.position + new Vector3(0,1.25f,0),7);
			G.GAME.add_effect("crack_wall_pieces",transform.position - new Vector3(0,1,0),20);
		
			G.GAME.level.OBJS.Remove(GetComponent<obj>());
		
			// The loop visits all eight surrounding cells, including diagonals, and skips the
			// centre.
			for(int ix = -1;ix<2;ix++)
			{
				for(int iy = -1;iy<2;iy++)
				{
					if(ix == 0 & iy == 0) continue;
					obj OW = G.GAME.get_obj(transform.position + new Vector3(ix,0f,iy),null);
					if(OW!=null&&OW.is_wall!=null)
					{
						OW.is_wall.rebuild_wall();
					}
				
				}
			}
			
		}
        // The wall leaves WALLS however it was destroyed.
        G.GAME.level.WALLS.Remove(this);
	}
	

}
