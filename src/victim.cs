/*
 * Controls a rescuable victim on the level grid. Start registers it in G.GAME.level.VICTIMS and
 * caches its obj. end_phase marks it as found when the hero is close, and from then on start_phase
 * steps it after its leader in heroS.victims. The two animation methods pick frames and a squash
 * scale from the phase of the first queued event. OnDestroy records where a victim with life below
 * 1 started and unregisters it.
 */
using UnityEngine;
using System.Collections.Generic;

public class victim : MonoBehaviour {
	public bool find_hero;
	internal obj OBJ;
	float event_phase;
	// Use this for initialization
	void Start () 
	{
		if(!G.GAME.level.VICTIMS.Contains(this))
			G.GAME.level.VICTIMS.Add(this);
		OBJ = transform.GetComponent<obj>();
	}
	
	public void veloc_anim() //h0
	{
		// && binds tighter than ||, so frame 10 is used either while the first event's phase is
		// below 0.9, or while life is enabled and below 1.
		if(G.EV.EVS.Count>0 && G.EV.EVS[0].phase < 0.9f || OBJ.life_enable && OBJ.life<1)
		{
			OBJ.AUV.setframe(10);
		}
		else
		{
			OBJ.AUV.setframe(0);
		}
	}
	
	public void walk_anim() //h0
	{
		float wx = 0f, wz = 0f; //векторы оси поворота - вертикальна€ ось - не intellisense
		
		float pp = 0f;
		
		if(G.EV.EVS.Count>0)
		{
			// With no queued events, pp, wx and wz stay 0 and the scale below is exactly one.
			pp = 1f - G.EV.EVS[0].phase;
		
			if(OBJ.Vfrom.z < OBJ.Vto.z)
			{
				wx = Mathf.Sin((pp-0.15f)*180*Mathf.Deg2Rad);
				wz = Mathf.Cos(pp*180*Mathf.Deg2Rad);
			}
			if(OBJ.Vfrom.z > OBJ.Vto.z)
			{
				wx = -Mathf.Sin((pp-0.15f)*180*Mathf.Deg2Rad);
				wz = -Mathf.Cos(pp*180*Mathf.Deg2Rad);
			}
			if(OBJ.Vfrom.z == OBJ.Vto.z)
			{
				wx = Mathf.Cos((pp-0.25f)*180*Mathf.Deg2Rad);
				wz = Mathf.Sin((pp*0.75f-0.25f)*180*Mathf.Deg2Rad)*0.5f;
				
			}
		}
			

		// For example, moving toward +z at phase 0.5 gives pp 0.5, wx = sin(63°) ≈ 0.891 and wz =
		// 0, so the x scale is 1 - 0.891*0.5*0.3 ≈ 0.866.
		transform.GetChild(0).localScale = new Vector3(1,1,1)-new Vector3(wx,0,wz)*pp*0.3f;
		
		if(G.EV.EVS.Count>0 && G.EV.EVS[0].phase > 0.2f && G.EV.EVS[0].phase < 0.8f)
		{
			OBJ.AUV.setframe(12);
		}
		else
		{
			OBJ.AUV.setframe(0);
		}


	}
	
		public void start_phase() // h3
	{
		// Only found victims that are not already mid-step (Vfrom equals Vto) choose a new cell.
		if(find_hero && OBJ.Vfrom == OBJ.Vto)
		{
			obj leader;
			// The head of the list follows the hero and each later victim follows the one before
			// it. If this victim is missing from the list, IndexOf gives -1 and victims[-2]
			// throws.
			int index = G.GAME.level.heroS.victims.IndexOf(OBJ);
			if(index == 0)
				leader = G.GAME.level.heroO;
			else
				leader = G.GAME.level.heroS.victims[index - 1];

			// The 1.01 threshold keeps a victim still while it is within one cell of the leader's
			// target cell, allowing for float error.
			if((leader.Vto - transform.position).magnitude > 1.01f)
			{
				Vector3 dir = (leader.Vfrom - transform.position).normalized;
				Vector3 step = G.get_arrow(dir);
				// A false result from check_Vto is treated as a free cell. If the direct step is
				// blocked, astar is asked for a step, and an x of -1 or less means none was found.
				if(!G.GAME.check_Vto(OBJ, OBJ.Vfrom + step))
				{
					OBJ.Vto = OBJ.Vfrom + step;
					G.GAME.grid_move_obj(OBJ.Vfrom, OBJ.Vto, OBJ);
				}
				else
				{
					Vector3 path_step = G.GAME.astar(OBJ.Vfrom, leader, 10);
					if(path_step.x > -1f && !G.GAME.check_Vto(OBJ, path_step))
					{
						OBJ.Vto = path_step;
						G.GAME.grid_move_obj(OBJ.Vfrom, OBJ.Vto, OBJ);
					}
				}
			}
		}
	}

        public void end_phase()
        {
            if (find_hero == false & G.GAME.level.heroT != null)
            {
                if (Mathf.Abs(G.GAME.level.heroT.position.x - transform.position.x) < 1.5f)
                {
                    if (Mathf.Abs(G.GAME.level.heroT.position.z - transform.position.z) < 1.5f)
                    {
                        // Detection needs the hero within 1.5 on both x and z, a square rather
                        // than a circle.
                        G.PL.open_victims.Add(OBJ.Vstart);
                        find_hero = true;
                        // Inserting at 0 makes the newest found victim follow the hero directly;
                        // earlier victims then follow behind it.
                        G.GAME.level.heroS.victims.Insert(0, OBJ);
                        G.GAME.add_effect("blue_alarm", transform.position + new Vector3(0f, 1f, 0.5f), 1);

                        OBJ.switch_stretch = 1;
                        G.GAME.play_sound("victim_find_target");
                    } // ател€ найден при срабатывании сигнала
                }
            }
        }


        void OnDestroy()
        {
            // Only victims with life below 1 at destruction are counted as dead, by their starting
            // cell.
            if (OBJ.life < 1)
            {
                G.PL.dead_victims.Add(OBJ.Vstart);
            }
        
            G.GAME.level.VICTIMS.Remove(this);
        }
}
