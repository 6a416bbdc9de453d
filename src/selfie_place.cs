/*
 * Opens the selfie screen for this place's backdrop once all pending events have finished, but
 * only if the hero or a controllable enemy is still alive.
 */
using UnityEngine;

public class selfie_place : MonoBehaviour {
	public GameObject SELFIE_BACK;
	bool need_open_selfie_place;
	public void open_selfie_place()
	{
		// Without a backdrop, the request is ignored.
		if(SELFIE_BACK)
		{
			need_open_selfie_place = true;				
		}
	}
	
	void Update()
	{	if(need_open_selfie_place)
		{
			if (G.EV.EVS.Count==0) //all events happend
			{
				// The flag clears even when no one is alive, so the screen does not open later.
				need_open_selfie_place = false;
				if((G.GAME.level.heroO && G.GAME.level.heroO.life>0) || (G.GAME.level.lvl && G.GAME.level.lvl.controlable_ene && G.GAME.level.lvl.controlable_ene.life>0))
				{
					// Earlier backdrops are destroyed so that only the new one stays under the
					// selfie root.
					foreach (Transform T in G.NUI.selfie_root) 
					{
						Destroy (T.gameObject);
					}
					G.SC.cur_name = SELFIE_BACK.name;
					GameObject go = Instantiate(SELFIE_BACK, new Vector3 (0,0,0), Quaternion.identity) as GameObject;
					go.GetComponent<selfie_frame>().prepare();
					
					G.NUI.show_group("selfie_place");
				}
			}
		}
	}
}
