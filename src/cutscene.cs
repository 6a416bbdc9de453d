/*
 * Plays a cutscene as a sequence of child Animators, showing one at a time. start_cutscene either
 * opens the language group first or builds the scene list and starts the first scene. Update
 * advances when a scene's animation ends, either on its own or after a click or confirm on the
 * hend prompt. Running past the last scene calls fin_cutscene, which stores a PlayerPrefs key
 * named after this object, invokes fin_event and hides the cutscene UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using UnityEngine.Events;
using UnityEngine.EventSystems;




public class cutscene : MonoBehaviour 
{
	/// <summary>
	/// Index of the active scene in scenes; start_cutscene and fin_cutscene reset it to 0.
	/// </summary>
	public int cur_scene;
	/// <summary>
	/// When this is set and the key is missing, the first call shows the language group and clears
	/// the flag, so the next call plays the scenes.
	/// </summary>
	public bool lang_asc;

	public UnityEvent fin_event;

	public List<Animator> scenes = new List<Animator>();

	public bool use_ambient = true;
	

	public void start_cutscene()
	{
		G.NUI.cutscene.cutscene.transform.localScale = new Vector3(1,1,1);

		// fin_cutscene writes this key, so its presence means the cutscene has been finished once.
		if (lang_asc && !PlayerPrefs.HasKey(gameObject.name))
		{
			G.NUI.show_group ("lang_set");

			lang_asc = false;
		} 
		else 
		{
			G.GAME.audio.cutscene_ambient = use_ambient;

			G.NUI.cutscene.back_button.SetActive(false);
			// The list is built only once. Children other than "frame" are added in order, and
			// each needs an Animator and a cutscene_set. A child with ignore_other replaces the
			// whole list and stops the scan, so it plays alone.
			if(scenes.Count ==0){
				foreach(Transform Ani in this.transform){
					if(Ani.name !=  "frame"){
				scenes.Add(Ani.GetComponent<Animator>()); 
					
						if(Ani.GetComponent<cutscene_set>().ignore_other){
							
							scenes = new List<Animator> ();
							scenes.Add(Ani.GetComponent<Animator>()); 
							break;
						}
					}
				}

			}
			if(G.NUI  &&  G.NUI.cutscene.hend) G.NUI.cutscene.hend.SetActive(false);
				cur_scene=0;
				// Only the first scene stays active, and it restarts at time 0 in the state named
				// like its GameObject.
				for(int i = 0; i < scenes.Count; i++)
				{
					if(i > 0){
						scenes[i].gameObject.SetActive(false);
						
					}else{
						scenes[i].gameObject.SetActive(true);
						scenes[cur_scene].Play(scenes[cur_scene].name,-1,0);

					}
						
				}

			if(scenes[cur_scene].GetComponent<cutscene_set>().AC) G.GAME.play_AC(scenes[cur_scene].GetComponent<cutscene_set>().AC);
		
			G.GP.finger_hide ();
		}
	}

	void Update ()
	{

		if(scenes.Count>0 && scenes.Count>cur_scene && scenes[cur_scene])
		{
			// A normalizedTime above 1 means the layer-0 state has played through once.
			if(scenes[cur_scene].GetCurrentAnimatorStateInfo(0).normalizedTime > 1){
				if(scenes[cur_scene].GetComponent<cutscene_set>().autoplay_next){
					
					next_scene();
				}else{
					// The prompt starts transparent only when it is newly shown; its alpha then
					// rises by 10 per second below, reaching full in 0.1 s.
					if(!G.NUI.cutscene.hend.activeSelf) G.NUI.cutscene.hend_im.color = new Color(1,1,1,0);
					G.NUI.cutscene.hend.gameObject.SetActive(true); G.NUI.cutscene.back_button.SetActive(false);
					G.GP.finger_hide ();
				}
				
			}
			
		}
		
		

		if(G.NUI.cutscene.hend.activeSelf)
		{
			G.NUI.cutscene.hend_im.color = new Color(1,1,1, Mathf.Clamp01(G.NUI.cutscene.hend_im.color.a + Time.deltaTime*10));
			if(Input.GetMouseButtonDown(0) || G.GP.myGP.GetButtonDown("confirm"))
			{
				next_scene ();
			}
		}
		else
		{
			if(Input.GetMouseButtonDown(0) || G.GP.myGP.GetButtonDown("confirm"))
			{
				// A click shows the back button only for a cutscene that has already been finished
				// once.
				if(G.NUI.cutscene.back_button && PlayerPrefs.HasKey(gameObject.name)){	G.NUI.cutscene.back_button.SetActive (true); G.GP.finger_start_from (true);}
			}
		}
		
	}

	void next_scene()
	{
		// The increment comes before the bounds check, so stepping past the last scene ends the
		// cutscene.
		cur_scene++;
		G.NUI.cutscene.hend.gameObject.SetActive(false);
		G.NUI.cutscene.back_button.SetActive(false);
		if(scenes.Count>cur_scene)
		{
			
			scenes[cur_scene-1].gameObject.SetActive(false);
			scenes[cur_scene].gameObject.SetActive(true);
			scenes[cur_scene].Play(scenes[cur_scene].name,-1,0);

			if(scenes[cur_scene].GetComponent<cutscene_set>().AC) G.GAME.play_AC(scenes[cur_scene].GetComponent<cutscene_set>().AC);

		}
		else
		{
			fin_cutscene ();
		}

		
	}
	public void fin_cutscene()
	{
		PlayerPrefs.SetInt (gameObject.name , 0);

		G.GP.start_waitinh_next_nui_group();

		cur_scene = 0;
		 
		
		// fin_event listeners run before the ambient flag is cleared and the UI is hidden.
		fin_event.Invoke ();
		
		G.GAME.audio.cutscene_ambient = false;
		
		G.NUI.cutscene.cutscene.SetActive(false);
	}

	public void enable_tutor_move(bool B)
	{
		G.NUI.tutor_move.SetActive(B);
	}

	public void  add_ev_lvl_01_start()
	{
		clear_sound ();
		G.EV.add_EV_level_01_start ();
	}

	public void  add_ev_lvl_24_start()
	{
		clear_sound ();
		G.GAME.level.lvl.GetComponent<lvl_24>().prepare_cutscene( );
	}
	void clear_sound()
	{
		foreach (AudioSource A in G.GAME.audio.Asource)
		{
			A.Stop();
		}
	}


}
