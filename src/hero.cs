/*
 * Hero inventory, HUD and sprite animation. Items are looked up by name (shotgun, grenade,
 * jetpack), and each setter refreshes the indicators. Start runs once. It clones each item's aim,
 * binds its HUD texts, and sets counts from the character data on daily levels or from fixed
 * defaults otherwise. Animation frames and squash follow the phase of the first queued event.
 * end_phase reloads one shotgun shell unless skip_reload is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class hero : MonoBehaviour
{

public List<obj> victims;
[System.Serializable]
public class _item
	{
	public string name;
	public aim AIM;
	public UnityEngine.UI.Text indicator;
	public UnityEngine.UI.Text modiferT;

	/// <summary>
	/// Read from items[0]; when true, the next end_phase clears it instead of reloading.
	/// </summary>
	internal bool skip_reload = true;

	/// <summary>
	/// Remaining uses of modifer; values of 90 or more display as ∞, and reaching 0 on spending
	/// clears modifer.
	/// </summary>
	public int modifer_count;
	public AnimationCurve use;
	public bool enable = true;
	public int count = 1;
	public int maxcount = 3;

	public string sound = "";

	public string modifer = "";

	public float stay_frame = 1;
	public float walk_frame = 1;

	public string select_sound = "";
	}
public List<_item> items = new List<_item>();
public int cur_item;
public bool infinity_GUN_powerUP;
public bool hit_door;
public void veloc_anim()
	{
	// Uses frame 10 while the first event is under phase 0.9 or the hero is dead with life
	// enabled.
	if ((G.EV.EVS.Count > 0 && G.EV.EVS[0].phase < 0.9f) || (OBJ.life_enable == true && OBJ.life < 1))
		{
        OBJ.AUV.setframe(10);
		}
	else
		{
		stay_anim();
		}
	}
public void stay_anim()
	{
    // A disabled first item uses frame 0 instead of its stay frame.
    if (items[cur_item].enable == false & cur_item == 0)
		OBJ.AUV.setframe(0);
	else
		OBJ.AUV.setframe(items[cur_item].stay_frame);
	}
/// <summary>
/// Squashes child 0 along movement; phase = 1 − event phase. Same-z move at phase 0.5: X = cos 45°
/// ≈ 0.707, Z = sin 22.5°·0.5 ≈ 0.191, scale ≈ (0.894, 1, 0.971). With no event, scale is 1.
/// </summary>
public void walk_anim()
	{
	float X = 0f;
	float Z = 0f;

	float phase = 0f;
	if (G.EV.EVS.Count > 0)
		{
		  phase  = 1f-G.EV.EVS[0].phase;
		if (OBJ.Vfrom.z < OBJ.Vto.z)
			{
			X = Mathf.Sin((phase-0.15f)*180f*Mathf.Deg2Rad);
			Z = Mathf.Cos(phase*180f*Mathf.Deg2Rad);
			}
		if (OBJ.Vfrom.z > OBJ.Vto.z)
			{
			X = -Mathf.Sin((phase-0.15f)*180f*Mathf.Deg2Rad);
			Z = -Mathf.Cos(phase*180f*Mathf.Deg2Rad);
			}

		if (OBJ.Vfrom.z == OBJ.Vto.z)
			{
			X = Mathf.Cos((phase-0.25f)*180f*Mathf.Deg2Rad);
			Z = Mathf.Sin((phase*0.75f-0.25f)*180f*Mathf.Deg2Rad)*0.5f;
			}
		}
	transform.GetChild(0).localScale = new Vector3(1f,1f,1f)-new Vector3(X,0f,Z)*phase*0.3f;
	// Walk frame only in the middle of the event (phase 0.2–0.8), stay frame otherwise.
	if (G.EV.EVS.Count > 0 && G.EV.EVS[0].phase > 0.2f && G.EV.EVS[0].phase < 0.8f)
	    {
		    if (items[cur_item].enable == false & cur_item == 0)
		    OBJ.AUV.setframe(12);
	     	else
		    OBJ.AUV.setframe(items[cur_item].walk_frame);
		}else
			{
		     if (items[cur_item].enable == false & cur_item == 0)
		     OBJ.AUV.setframe(0);
		     else
		     OBJ.AUV.setframe(items[cur_item].stay_frame);
		}
	}
internal Transform target;
float event_phase;
public MeshRenderer skin;
bool start_finished;
public AnimatedUV AUV_jet;
obj OBJ;
public int max_life = 2;


	public void Start()
	{

		AUV_jet.gameObject.active = false;

		// The guard makes repeat calls only hide the jetpack flame.
		if (start_finished == false)
			{

			if (G.GAME.level.lvl == null)
				G.GAME.level.lvl = FindObjectOfType(typeof(level)) as level;

			start_finished = true;
			if (skin != null)
				skin.material = G.GAME.CHARS[G.PL.cur_hero].skin;

		OBJ = transform.GetComponent<obj>();
		foreach (_item ITEM in items)
			{
			if (ITEM.AIM != null)
				{
			    // The aim prefab is replaced by a hidden clone parented beside the hero and added
			    // to level.AIMS once.
			    ITEM.AIM = (Instantiate(ITEM.AIM.gameObject,transform.position, Quaternion.identity) as GameObject).GetComponent<aim>();
			    ITEM.AIM.gameObject.active = false;
			    ITEM.AIM.transform.parent = transform.parent;
			    ITEM.AIM.npc = 1;
			    ITEM.AIM.root = transform;
			    if (ITEM.name == "shotgun")
				    {
				    ITEM.indicator = G.NUI.it_shotgun.transform.GetChild(0).GetComponent<Text>();
				    ITEM.modiferT = G.NUI.it_shotgun.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>();
				    }
			    if (ITEM.name == "grenade")
				    {
				    ITEM.indicator = G.NUI.it_grenade.transform.GetChild(0).GetComponent<Text>();
				    ITEM.modiferT = G.NUI.it_grenade.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>();
				    }
			    if (ITEM.name == "jetpack")
				    {
				    ITEM.indicator = G.NUI.it_jetpack.transform.GetChild(0).GetComponent<Text>();
				    }


			    if (G.GAME.level.AIMS.Contains(ITEM.AIM) == false)
				    G.GAME.level.AIMS.Add(ITEM.AIM);
				}
			}

	// Daily levels take limits from the character with a full shotgun; other levels use grenades
	// 0/2, jetpack 1/1, shotgun 2/2.
	if (G.GAME.level.lvl.is_daily == true)
		{
	    max_life = G.GAME.CHARS[G.PL.cur_hero].max_health;

	    set_item_count("grenade",0);
	    set_item_MAXcount("grenade",G.GAME.CHARS[G.PL.cur_hero].max_grenade);

	    set_item_count("jetpack",0);
	    set_item_MAXcount("jetpack",G.GAME.CHARS[G.PL.cur_hero].max_jetpack);

	    set_item_count("shotgun",G.GAME.CHARS[G.PL.cur_hero].max_shotgun);
	    set_item_MAXcount("shotgun",G.GAME.CHARS[G.PL.cur_hero].max_shotgun);

		infinity_GUN_powerUP = G.GAME.CHARS[G.PL.cur_hero].infinity_shotgun_powerUP;
		}else
		{
		max_life = G.PL.MAX_LIFE;
	    set_item_count("grenade",0);
	    set_item_MAXcount("grenade",2);

	    set_item_count("jetpack",1);
	    set_item_MAXcount("jetpack",1);

	    set_item_count("shotgun",2);
	    set_item_MAXcount("shotgun",2);

		infinity_GUN_powerUP = false;
		}
	 OBJ.life = max_life;

	cur_item = 0;
	update_indicators();
		}
	}

/// <summary>
/// Clamps only at maxcount: count 2 of 2 plus 1 stays 2. A negative change, meaning a use, also
/// spends one modifier use.
/// </summary>
public void add_item_count(string name,int count)
	{
	foreach (_item ITEM in items)
		{
		if (ITEM.name == name)
			{
			ITEM.count += count;
			if (ITEM.count > ITEM.maxcount)
				{
				ITEM.count = ITEM.maxcount;
				}
			if (count < 0)
				{
				if (ITEM.modifer_count > 0)
					{
					ITEM.modifer_count--;
					}

				if (ITEM.modifer_count == 0)
					{
					ITEM.modifer = "";
					}
				}

			update_indicators();

			return;
			}
		}
	}



/// <summary>
/// For each enabled item, the infinite power-up forces the shotgun modifier to 99. An empty item
/// disables its button, except item 0, which turns its marker red. The marker shows only on
/// cur_item. Afterwards the screen controls are repositioned and the stay frame is reapplied.
/// </summary>
public	void update_indicators()
		{
	foreach (_item ITEM in items)
		{
		if (ITEM.enable == true)
			{
			if (infinity_GUN_powerUP == true && ITEM.name == "shotgun")
				{
					ITEM.modifer = "shotgun_powerUP";
					ITEM.modifer_count = 99;
				}


		    ITEM.indicator.transform.parent.gameObject.active = true;

		    UnityEngine.UI.Button BAT = ITEM.indicator.transform.parent.GetComponent<UnityEngine.UI.Button>();

		    SpriteRenderer SR = ITEM.indicator.transform.GetChild(0).GetComponent<SpriteRenderer>();

		    if (ITEM.modiferT != null)
		    {


                
			    if (ITEM.modifer_count > 0 && ITEM.modifer != "")
				    {
				    ITEM.modiferT.transform.parent.gameObject.active = true;

				    if (ITEM.modifer_count < 90)
				    {
					    ITEM.modiferT.text = ITEM.modifer_count.ToString();
				    }
				    else
				    {
					    ITEM.modiferT.text = "<size=40>∞</size>";
				    }
				    }else
					    {
				        ITEM.modiferT.transform.parent.gameObject.active = false;
				        }
				    }

	        if (ITEM.count < 1)
		        {

		        if (items.IndexOf(ITEM) != 0)
			        {
			        BAT.interactable = false;
			        }else
				        {
				        SR.color = new Color(0.61176f,0.035f,0.035f);
				        }

		        }else
			        {
				        SR.color = new Color(0.8549f,0.5764f,0.1647f);
				        BAT.interactable = true;  
			        }

                

            if (items.IndexOf(ITEM) == cur_item)
	            {

	            SR.enabled = true;

	            }else
		            {
		            SR.enabled = false;
		            }

                    if (ITEM.indicator != null)
                    {
	        ITEM.indicator.text = ITEM.count.ToString()+"/"+ITEM.maxcount.ToString();
                    }

			}else
				{
		    ITEM.indicator.transform.parent.gameObject.active = false;
				}
		}

	G.NUI.update_screen_control_pos();
	stay_anim();
		}

public int item_I(string name)
	{
	for (int a = 0; a < items.Count; a++)
		{
		if (items[a].name == name)
			{
			return a;
			}
		}
	// Returns -1 when no item has the name.
	return -1;
	}

/// <summary>
/// This and the next three setters change the first item with the given name and refresh the HUD;
/// an unknown name does nothing.
/// </summary>
public	void set_item_enable(string name,bool enable)
	{
	foreach (_item ITEM in items)
		{
		if (ITEM.name == name)
			{
			ITEM.enable = enable;
			update_indicators();
			return;
			}
		}
	}

public	void set_item_count(string name,int count)
	{
	foreach (_item ITEM in items)
		{
		if (ITEM.name == name)
			{
			ITEM.count = count;
			update_indicators();
			return;
			}
		}
	}

public	void set_item_modifer_count(string name,int modifer_count)
	{
	foreach (_item ITEM in items)
		{
		if (ITEM.name == name)
			{
			ITEM.modifer_count = modifer_count;
			update_indicators();
			return;
			}
		}
	}

public	void set_item_MAXcount(string name,int maxcount)
	{
	foreach (_item ITEM in items)
		{
		if (ITEM.name == name)
			{
			ITEM.maxcount = maxcount;
			update_indicators();
			return;
			}
		}
	}

public void start_phase()
	{
	if (items[cur_item].AIM != null)
	items[cur_item].AIM.gameObject.active = false;
	}

/// <summary>
/// Reloads one shell with a sound when the shotgun is below max, unless skip_reload was set.
/// </summary>
public void end_phase()
	{
	hit_door = false;
	if (items[0].skip_reload == false)
		{
		if (items[item_I("shotgun")].count  <items[item_I("shotgun")].maxcount)
			{
	   G.GAME.play_sound("load_gun", true,true);

			add_item_count("shotgun",1);
			}
		}else
			{
			items[0].skip_reload = false;
			}
	}

void Update()
	{
	}

	void OnDestroy()
		{
	    // Death is reported only when life is below 1; the aim clones live outside the hero, so
	    // they are destroyed explicitly.
	    if (OBJ.life < 1)
			{
			G.GAME.hero_dead();
			}

	    foreach (_item ITEM in items)
		    {
		    if (ITEM.AIM != null)
			    {
			    Destroy(ITEM.AIM.gameObject);
			    }
		    }


		}
}
