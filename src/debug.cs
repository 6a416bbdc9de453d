/*
 * Debug aids: a growing text log, a checkpoint-unlock toggle that colours its button, and an OnGUI
 * overlay of grid data around the hero. show_astar labels each cell's A value. The ping flags list
 * object names per cell, with box contents taking priority over Fobjs, and Fobjs over objs.
 */
using UnityEngine;
using UnityEngine.UI;

public class debug : MonoBehaviour {
	public Text TXT;
	public bool ping_grid;
	public bool ping_grid_Fobj;
	public bool ping_box_content;
	public bool show_astar;
	public bool debug_txt;
	public bool daily_rnd;
	public bool use_hotkey;

	public void print_dbg(string T)
	{
		
		// New text is prepended, so the newest line is on top and the text keeps growing.
		TXT.text = T + "\n "+ TXT.text;
	}

	void Start () {
	
	}

	public void set_debug_screen () {

	}

	public void switch_unlock_CP(Image IM)
	{
		if(!G.PL.unlock_checkpoints) 
		{
			G.PL.unlock_checkpoints = true;
			IM.color = Color.green;
		}
		else
		{
			G.PL.unlock_checkpoints = false;
			IM.color = Color.red;
		}
	}
	
	void OnGUI () {
		
		if(show_astar){
			// Two stacked full-screen boxes form the backdrop behind the labels.
			GUI.Box(new Rect(0,0,Screen.width, Screen.height), string.Empty);
			GUI.Box(new Rect(0,0,Screen.width, Screen.height), string.Empty);
			if(G.GAME.level.heroT){
				// Offsets -6..6 give a 13×13 window. For example, a hero at (10,0,4) covers x
				// 4..16 and z -2..10, and cells outside the grid are skipped.
				for(int i = -6; i < 7; i++){
					for(int j = -6; j < 7; j++){
						Vector3 V = G.Cam.WorldToScreenPoint((G.GAME.level.heroO.Vto + new Vector3(i,0,j)));
						Vector3 V2 = (G.GAME.level.heroO.Vto + new Vector3(i,0,j));
						int x = Mathf.RoundToInt(V2.x);
						int z = Mathf.RoundToInt(V2.z);

						if(x > -1 & x < G.GAME.level.grid.GetLength(0) & z > -1 & z < G.GAME.level.grid.GetLength(1))
						{
							GUI.color = new Color(1,1,1,1);
							// GUI y runs downward while WorldToScreenPoint y runs upward, hence
							// Screen.height - V.y.
							GUI.Label(new Rect(V.x - 5, -V.y + Screen.height - 10,60,20), G.GAME.level.grid[x,z].A.ToString());

						}
					}
					
				}
			}
			
		}

		
		if(ping_grid || ping_grid_Fobj || ping_box_content){
			GUI.Box(new Rect(0,0,Screen.width, Screen.height), string.Empty);
			GUI.Box(new Rect(0,0,Screen.width, Screen.height), string.Empty);
			if(G.GAME.level.heroT){
				// Same scheme with offsets -8..8, a 17×17 window.
				for(int i = -8; i < 9; i++){
					for(int j = -8; j < 9; j++){
						Vector3 V = G.Cam.WorldToScreenPoint((G.GAME.level.heroO.Vto + new Vector3(i,0,j)));
						Vector3 V2 = (G.GAME.level.heroO.Vto + new Vector3(i,0,j));
						int x = Mathf.RoundToInt(V2.x);
						int z = Mathf.RoundToInt(V2.z);
						if(x > -1 & x < G.GAME.level.grid.GetLength(0) & z > -1 & z < G.GAME.level.grid.GetLength(1))
						{
							GUI.color = new Color(1,1,1,1);
							if(ping_box_content)
							{
								
								foreach(obj O in G.GAME.level.grid[x,z].objs){
									if(O)
									{
										box BOX = O.GetComponent<box>();
										if(BOX) 
										{
											// Each entry moves 10 pixels down by its index in the
											// cell's list, so several objects in one cell stack
											// vertically; a box with no content prints "null".
											if(BOX.content)	GUI.Label(new Rect(V.x - 15, -V.y + Screen.height - 20 + G.GAME.level.grid[x,z].objs.IndexOf(O)*10, 40,20), BOX.content.name);
											else GUI.Label(new Rect(V.x - 15, -V.y + Screen.height - 20 + G.GAME.level.grid[x,z].objs.IndexOf(O)*10, 40,20),"null");
										}
									}
								}
							}
							else
							if(ping_grid_Fobj) 
							{

								foreach(Fobj O in G.GAME.level.grid[x,z].Fobjs){
									if(O)							GUI.Label(new Rect(V.x - 10, -V.y + Screen.height - 20 + G.GAME.level.grid[x,z].Fobjs.IndexOf(O)*10, 60,20), O.gameObject.name);
									else  							GUI.Label(new Rect(V.x - 10, -V.y + Screen.height - 20 + G.GAME.level.grid[x,z].Fobjs.IndexOf(O)*10, 40,20),"null");
								}
							}
							else
							{
								foreach(obj O in G.GAME.level.grid[x,z].objs){
									if(O)							GUI.Label(new Rect(V.x - 10, -V.y + Screen.height - 20 + G.GAME.level.grid[x,z].objs.IndexOf(O)*10, 60,20), O.gameObject.name);
									else GUI.Label(new Rect(V.x - 10, -V.y + Screen.height - 20 + G.GAME.level.grid[x,z].objs.IndexOf(O)*10, 40,20),"null");
								}
							}
						}
					}
					
				}
			}
			
		}
		
		
		
		
		
	}
	
}
