/*
 * Persists game state in PlayerPrefs and restores it on Awake: unlocked and new-marked characters,
 * the selected hero, settings, language, per-group level progress, collected coins, checkpoints,
 * help points, rescued counts and per-level victim and coin tallies. All of it lives in the shared
 * G.GAME, G.PL and G.LOC objects. Save methods copy it out under fixed string keys, and load
 * methods copy it back, mostly only when a key exists, so in-memory defaults survive a fresh
 * install. Booleans go through save_bool and load_bool as 1 or 0.
 */
using UnityEngine;
using System;

public class save_load : MonoBehaviour  {

	public bool clear_on_start = false;
	// Use this for initialization
	void Awake ()
	{
		// Wiping before load_all means every loader finds no keys, so the in-memory defaults stay.
		if (clear_on_start) {
			clear_all_saves ();
		}
		load_all ();
	}
	
	
	public void save_cur_daily()
	{
		// Stores true under a key built from the text of G.PL.CurDate.Date, so each date gets its
		// own key.
		save_bool (G.PL.CurDate.Date.ToString (), true);
	}
	
	public void save_skins()
	{
		// Only store-enabled characters are written. load_skins reads any character that has a
		// key, so the others keep their in-memory state.
		foreach (G._chars C in G.GAME.CHARS ) 
		{
			if(C.enable_in_store)
			{
				save_bool(C.name, C.opened);
				save_bool(C.name+"_new", C.NEW);
			}
			
		}
		PlayerPrefs.SetInt("cur_hero", G.PL.cur_hero);
	}
	
	public void load_skins()
	{
		for (int i=0; i<G.GAME.CHARS.Length; i++) 
		{
			if(PlayerPrefs.HasKey(G.GAME.CHARS[i].name))
				G.GAME.CHARS[i].opened = load_bool(G.GAME.CHARS[i].name);
			if(PlayerPrefs.HasKey(G.GAME.CHARS[i].name+"_new"))
				G.GAME.CHARS[i].NEW = load_bool(G.GAME.CHARS[i].name+"_new");
		}
		
		// NEW2 is copied after loading, so it holds the NEW value read back (or kept) for every
		// character.
		foreach(G._chars C in G.GAME.CHARS)
			C.NEW2 = C.NEW;
		
		if(PlayerPrefs.HasKey("cur_hero"))
			G.PL.cur_hero = PlayerPrefs.GetInt("cur_hero");
	}
	
	public void save_all()
	{
		save_skins ();
		save_sets ();
		save_progress ();
	}
	
	public void load_all()
	{
		load_skins ();
		load_sets ();
		load_progress ();
		load_language ();
		// apply_sets must run after load_sets so that the orientation it applies is the loaded
		// hold_orientation.
		apply_sets ();
		
	}
	
	public void reset_all()
	{
		// Only the first character stays unlocked. Everything in this method changes memory only,
		// and PlayerPrefs keep their old values until a save method runs.
		for (int i=0; i<G.GAME.CHARS.Length; i++) 
		{
			if(i==0)
				G.GAME.CHARS[i].opened = true;
			else
				G.GAME.CHARS[i].opened = false;
		}
		G.PL.cur_hero = 0;		
		G.PL.enable_sound = true;
		G.PL.enable_music = true;
		G.PL.enable_dpad = false;
		G.PL.unlock_checkpoints = false;
		G.PL.daily_open = false;
		G.PL.flip_control = false;
		G.PL.start_from_first_lvl = false;
		G.PL.hold_orientation = 0;
		G.PL.cur_levels_group = 0;
		G.PL.saved_npc = new System.Collections.Generic.List<player._global_progress>();
		G.PL.opened_coins = new System.Collections.Generic.List<player._global_progress>();
		G.PL.opened_checkpoints = new System.Collections.Generic.List<player._global_progress>();
		G.PL.opened_helppoints = new System.Collections.Generic.List<player._global_progress>();
		
		// cur_lvl numbers levels across all groups: each group starts one past the non-empty
		// levels of the groups before it. With 3 levels in group 0 and 2 in group 1, group 0
		// starts at 1 and group 1 at 4.
		int start_lvl = 1;
		for (int G_i=0; G_i<G.GAME.levels_group.Length; G_i++)
		{
			G.GAME.levels_group[G_i].cur_lvl = start_lvl;	
			// Each group is expected to hold at least 25 entries in its levels and tally arrays.
			for (int L_i=0; L_i<25; L_i++)
			{
				G.GAME.levels_group[G_i].victim_max[L_i] = 0;
				G.GAME.levels_group[G_i].victim_opened[L_i] = 0;
				
				G.GAME.levels_group[G_i].coin_max[L_i] = 0;
				G.GAME.levels_group[G_i].coin_opened[L_i] = 0;
				
				if(G.GAME.levels_group[G_i].levels[L_i]!=string.Empty)
					start_lvl++;
			}
		}
		// Coins are kept in the form G.cod returns, which is the same form that save_progress
		// hands to G.decod.
		G.PL.coins = G.cod(0);
	}
	
	
	
	public void save_sets()
	{
		
		save_bool ("enable_sound", G.PL.enable_sound);
		save_bool ("enable_music", G.PL.enable_music);
		save_bool ("enable_dpad", G.PL.enable_dpad);
		save_bool ("unlock_checkpoints", G.PL.unlock_checkpoints);
		save_bool ("daily_open", G.PL.daily_open);
		save_bool ("flip_control", G.PL.flip_control);
		save_bool ("start_from_first_lvl", G.PL.start_from_first_lvl);
		save_bool ("daily_ability_info_open", G.PL.daily_ability_info_open);

		PlayerPrefs.SetInt ("hold_orientation", G.PL.hold_orientation);
	}
	
	
	public void load_sets()
	{
		// Each setting is overwritten only when its key exists, so a missing key keeps the current
		// value.
		if(PlayerPrefs.HasKey("enable_sound"))
			G.PL.enable_sound = load_bool("enable_sound");
		
		if(PlayerPrefs.HasKey("enable_music"))
			G.PL.enable_music = load_bool("enable_music");
		
		if(PlayerPrefs.HasKey("enable_dpad"))
			G.PL.enable_dpad = load_bool("enable_dpad");
		
		if(PlayerPrefs.HasKey("unlock_checkpoints"))
			G.PL.unlock_checkpoints = load_bool("unlock_checkpoints");
		
		if(PlayerPrefs.HasKey("daily_open"))
			G.PL.daily_open = load_bool("daily_open");

		if(PlayerPrefs.HasKey("flip_control"))
			G.PL.flip_control = load_bool("flip_control");
		
		if(PlayerPrefs.HasKey("start_from_first_lvl"))
			G.PL.start_from_first_lvl = load_bool("start_from_first_lvl");
		
		if(PlayerPrefs.HasKey("hold_orientation"))
			G.PL.hold_orientation = PlayerPrefs.GetInt("hold_orientation");

		if(PlayerPrefs.HasKey("daily_ability_info_open"))
			G.PL.daily_ability_info_open = load_bool("daily_ability_info_open");

	}
	
	void apply_sets()
	{
		G.PL.apply_screen_orintation ();
	}
	
	public void load_language()
	{
		// A stored choice wins. Otherwise the system language picks an index, and a language not
		// listed leaves selected_lang unchanged. Nothing is written here; save_language stores the
		// choice.
		if(PlayerPrefs.HasKey("selected_lang"))
			G.LOC.selected_lang = PlayerPrefs.GetInt("selected_lang");
		else
		{
			if (Application.systemLanguage == SystemLanguage.English)
				G.LOC.selected_lang = 0;
			
			if (Application.systemLanguage == SystemLanguage.Russian)
				G.LOC.selected_lang = 1;

			if (Application.systemLanguage == SystemLanguage.Italian)
				G.LOC.selected_lang = 2;
			
			if (Application.systemLanguage == SystemLanguage.French)
				G.LOC.selected_lang = 3;
			
			if (Application.systemLanguage == SystemLanguage.German)
				G.LOC.selected_lang = 4;
			
			if (Application.systemLanguage == SystemLanguage.Japanese)
				G.LOC.selected_lang = 5;
			
			if (Application.systemLanguage == SystemLanguage.Arabic)
				G.LOC.selected_lang = 6;
			
			if (Application.systemLanguage == SystemLanguage.Chinese)
				G.LOC.selected_lang = 7;
			
			if (Application.systemLanguage == SystemLanguage.Ukrainian)
				G.LOC.selected_lang = 8;
			
			if (Application.systemLanguage == SystemLanguage.Spanish)
				G.LOC.selected_lang = 9;


			
		}
	}
	
	public void save_language()
	{
		PlayerPrefs.SetInt ("selected_lang", G.LOC.selected_lang);
	}
	
	
	
	public void save_progress()
	{
		// This marker makes load_progress read the per-group cur_lvl keys instead of the single
		// cur_level key.
		PlayerPrefs.SetInt("new_cur_lvl_system", 1);
		for (int G_i=0; G_i<G.GAME.levels_group.Length; G_i++)
		{
			PlayerPrefs.SetInt("levels_group_"+G_i+"_cur_lvl", G.GAME.levels_group[G_i].cur_lvl);
		}
		PlayerPrefs.SetInt("cur_levels_group", G.PL.cur_levels_group);
		
		PlayerPrefs.SetInt("coins", G.decod(G.PL.coins));
		
		// Each list writes its count first, and load_progress reads exactly that many indexed
		// entries, so older entries past the count are ignored.
		PlayerPrefs.SetInt("saved_npc_count_list", G.PL.saved_npc.Count);
		if(G.PL.saved_npc.Count>0)
			for (int i=0; i<G.PL.saved_npc.Count; i++) 
			{
				PlayerPrefs.SetString("PL_saved_npc_level_"+i.ToString(), G.PL.saved_npc[i].level);
				PlayerPrefs.SetInt("PL_saved_npc_level_group_"+i.ToString(), G.PL.saved_npc[i].level_group);
				PlayerPrefs.SetInt("PL_saved_npc_count_"+i.ToString(), G.PL.saved_npc[i].count);
			}

		PlayerPrefs.SetInt("opened_coins_count_list", G.PL.opened_coins.Count);
		if(G.PL.opened_coins.Count>0)
			for (int i=0; i<G.PL.opened_coins.Count; i++) 
			{
				PlayerPrefs.SetString("PL_opened_coins_level_"+i.ToString(), G.PL.opened_coins[i].level);
				PlayerPrefs.SetInt("PL_opened_coins_level_group_"+i.ToString(), G.PL.opened_coins[i].level_group);
				// Positions are stored as x_y_z text; for example, (1.5, -2, 0) becomes
				// "1.5_-2_0", which load_progress splits on the underscore.
				PlayerPrefs.SetString("PL_opened_coins_pos_"+i.ToString(), G.PL.opened_coins[i].pos.x.ToString()+"_"+G.PL.opened_coins[i].pos.y.ToString()+"_"+G.PL.opened_coins[i].pos.z.ToString() );
			}

		PlayerPrefs.SetInt("opened_checkpoints_count_list", G.PL.opened_checkpoints.Count);
		if(G.PL.opened_checkpoints.Count>0)
			for (int i=0; i<G.PL.opened_checkpoints.Count; i++) 
			{
				PlayerPrefs.SetString("PL_opened_checkpoints_level_"+i.ToString(), G.PL.opened_checkpoints[i].level);
				PlayerPrefs.SetInt("PL_opened_checkpoints_level_group_"+i.ToString(), G.PL.opened_checkpoints[i].level_group);
				PlayerPrefs.SetString("PL_opened_checkpoints_pos_"+i.ToString(), G.PL.opened_checkpoints[i].pos.x.ToString()+"_"+G.PL.opened_checkpoints[i].pos.y.ToString()+"_"+G.PL.opened_checkpoints[i].pos.z.ToString() );
			}

		PlayerPrefs.SetInt("opened_helppoints_count_list", G.PL.opened_helppoints.Count);
		if(G.PL.opened_helppoints.Count>0)
			for (int i=0; i<G.PL.opened_helppoints.Count; i++) 
			{
				PlayerPrefs.SetString("PL_opened_helppoints_level_"+i.ToString(), G.PL.opened_helppoints[i].level);
				PlayerPrefs.SetInt("PL_opened_helppoints_level_group_"+i.ToString(), G.PL.opened_helppoints[i].level_group);
				PlayerPrefs.SetString("PL_opened_helppoints_pos_"+i.ToString(), G.PL.opened_helppoints[i].pos.x.ToString()+"_"+G.PL.opened_helppoints[i].pos.y.ToString()+"_"+G.PL.opened_helppoints[i].pos.z.ToString() );
			}
		
		for (int G_i=0; G_i<G.GAME.levels_group.Length; G_i++)
		{
			for (int L_i=0; L_i<25; L_i++)
			{
				PlayerPrefs.SetInt("victim_max_LG="+G_i.ToString()+"_L="+L_i.ToString(), G.GAME.levels_group[G_i].victim_max[L_i]);
				PlayerPrefs.SetInt("victim_opened_LG="+G_i.ToString()+"_L="+L_i.ToString(), G.GAME.levels_group[G_i].victim_opened[L_i]);
				PlayerPrefs.SetInt("coin_max_LG="+G_i.ToString()+"_L="+L_i.ToString(), G.GAME.levels_group[G_i].coin_max[L_i]);
				PlayerPrefs.SetInt("coin_opened_LG="+G_i.ToString()+"_L="+L_i.ToString(), G.GAME.levels_group[G_i].coin_opened[L_i]);
			}
		}
		
		// The coin total is also stored as coins*5+133, and load_progress reverses it. For
		// example, 20 coins are stored as 233 and read back as (233-133)/5 = 20.
		PlayerPrefs.SetInt("total", G.PL.coins*5+133);
	}
	
	public void load_progress()
	{
		// Without the marker, only the single cur_level key is read, and it raises each group's
		// cur_lvl to at least that value.
		if(!PlayerPrefs.HasKey("new_cur_lvl_system"))
		{
			if(PlayerPrefs.HasKey("cur_level"))
			{
				G.PL.cur_level = PlayerPrefs.GetInt("cur_level");
				foreach (G._levels_group L  in G.GAME.levels_group ) 
				{
					if(L.cur_lvl<G.PL.cur_level)
						L.cur_lvl = G.PL.cur_level;
				}
			}
		}
		else
		{
			for (int G_i=0; G_i<G.GAME.levels_group.Length; G_i++)
			{
				// A missing key (a group added since the save) keeps the group's cur_lvl.
				G.GAME.levels_group[G_i].cur_lvl = PlayerPrefs.GetInt("levels_group_"+G_i+"_cur_lvl", G.GAME.levels_group[G_i].cur_lvl);
			}
			// GetInt returns 0 when the key is missing, so the first group is chosen in that case.
			G.PL.cur_levels_group = PlayerPrefs.GetInt("cur_levels_group");
		}
		
		
		int saved_npc_count_list = 0;
		if(PlayerPrefs.HasKey("saved_npc_count_list"))
			saved_npc_count_list = PlayerPrefs.GetInt("saved_npc_count_list");
		
		if(saved_npc_count_list>0)
			for (int i=0; i<saved_npc_count_list; i++) 
			{
				player._global_progress GP = new player._global_progress();
				
				GP.level = PlayerPrefs.GetString("PL_saved_npc_level_"+i.ToString());
				GP.level_group = PlayerPrefs.GetInt("PL_saved_npc_level_group_"+i.ToString());
				GP.count = PlayerPrefs.GetInt("PL_saved_npc_count_"+i.ToString());
				
				// Entries are appended to the lists already held in G.PL.
				G.PL.saved_npc.Add(GP);
			}

		int opened_coins_count_list = 0;
		if(PlayerPrefs.HasKey("opened_coins_count_list"))
			opened_coins_count_list = PlayerPrefs.GetInt("opened_coins_count_list");
		
		if(opened_coins_count_list>0)
			for (int i=0; i<opened_coins_count_list; i++) 
			{
				player._global_progress GP = new player._global_progress();
				GP.level = PlayerPrefs.GetString("PL_opened_coins_level_"+i.ToString());
				GP.level_group = PlayerPrefs.GetInt("PL_opened_coins_level_group_"+i.ToString());
				string str = PlayerPrefs.GetString("PL_opened_coins_pos_"+i.ToString());
				string[] splits = str.Split(char.Parse("_"));
				// Each position needs three underscore-separated numbers; with fewer parts, the
				// index or float.Parse throws.
				GP.pos = new Vector3(float.Parse(splits[0]), float.Parse(splits[1]), float.Parse(splits[2]));
				G.PL.opened_coins.Add(GP);
			}

		int opened_checkpoints_count_list = 0;
		if(PlayerPrefs.HasKey("opened_checkpoints_count_list"))
			opened_checkpoints_count_list = PlayerPrefs.GetInt("opened_checkpoints_count_list");
		
		if(opened_checkpoints_count_list>0)
			for (int i=0; i<opened_checkpoints_count_list; i++) 
			{
				player._global_progress GP = new player._global_progress();
				GP.level = PlayerPrefs.GetString("PL_opened_checkpoints_level_"+i.ToString());
				GP.level_group = PlayerPrefs.GetInt("PL_opened_checkpoints_level_group_"+i.ToString());
				string str = PlayerPrefs.GetString("PL_opened_checkpoints_pos_"+i.ToString());
				string[] splits = str.Split(char.Parse("_"));
				GP.pos = new Vector3(float.Parse(splits[0]), float.Parse(splits[1]), float.Parse(splits[2]));
				G.PL.opened_checkpoints.Add(GP);
			}

		int opened_helppoints_count_list = 0;
		if(PlayerPrefs.HasKey("opened_helppoints_count_list"))
			opened_helppoints_count_list = PlayerPrefs.GetInt("opened_helppoints_count_list");
		
		if(opened_helppoints_count_list>0)
			for (int i=0; i<opened_helppoints_count_list; i++) 
			{
				player._global_progress GP = new player._global_progress();
				GP.level = PlayerPrefs.GetString("PL_opened_helppoints_level_"+i.ToString());
				GP.level_group = PlayerPrefs.GetInt("PL_opened_helppoints_level_group_"+i.ToString());
				string str = PlayerPrefs.GetString("PL_opened_helppoints_pos_"+i.ToString());
				string[] splits = str.Split(char.Parse("_"));
				GP.pos = new Vector3(float.Parse(splits[0]), float.Parse(splits[1]), float.Parse(splits[2]));
				G.PL.opened_helppoints.Add(GP);
			}
		
		for (int G_i=0; G_i<G.GAME.levels_group.Length; G_i++)
		{
			for (int L_i=0; L_i<25; L_i++)
			{
				// Only the victim_max key is checked. The other three tallies read as 0 if their
				// keys are missing.
				if(PlayerPrefs.HasKey("victim_max_LG="+G_i.ToString()+"_L="+L_i.ToString()))
				{
					G.GAME.levels_group[G_i].victim_max[L_i] = PlayerPrefs.GetInt("victim_max_LG="+G_i.ToString()+"_L="+L_i.ToString());
					G.GAME.levels_group[G_i].victim_opened[L_i] = PlayerPrefs.GetInt("victim_opened_LG="+G_i.ToString()+"_L="+L_i.ToString());
					G.GAME.levels_group[G_i].coin_max[L_i] = PlayerPrefs.GetInt("coin_max_LG="+G_i.ToString()+"_L="+L_i.ToString());
					G.GAME.levels_group[G_i].coin_opened[L_i] = PlayerPrefs.GetInt("coin_opened_LG="+G_i.ToString()+"_L="+L_i.ToString());
				}
			}
		}
		
		// Coins are restored from total, not from the coins key.
		if(PlayerPrefs.HasKey("total"))
		{
			G.PL.coins = (PlayerPrefs.GetInt("total")-133)/5;
		}
		
		// The stored group is used as an index, so it must be within levels_group. A group still
		// in development falls back to group 0.
		if(G.GAME.levels_group[G.PL.cur_levels_group].in_developing)
			G.PL.cur_levels_group = 0;
		
		// all_count runs across all groups, like cur_lvl, so a group's remaining count is one past
		// its last level minus its cur_lvl. With 3 levels in group 0 and 2 in group 1, group 0
		// ends at 4 and group 1 at 6, so a cur_lvl of 4 in group 1 leaves 2. Zero or negative
		// results and in-development groups count as 0.
		int all_count = 1;
		System.Collections.Generic.List<int> left_lvls = new System.Collections.Generic.List<int>();
		
		for (int G_i=0; G_i<G.GAME.levels_group.Length; G_i++)
		{
			for (int L_i=0; L_i<25; L_i++)
			{
				string level = G.GAME.levels_group[G_i].levels[L_i];
				if(level != string.Empty)
					all_count++;				
			}
			if(!G.GAME.levels_group[G_i].in_developing)
			{
				int diff = all_count-G.GAME.levels_group[G_i].cur_lvl;
				if(diff<1) diff = 0;
				left_lvls.Add(diff);
			}
			else
			{
				left_lvls.Add(0);
			}
		}
		
		// If the chosen group has nothing left, the first group that still has levels is chosen.
		// If no group has any, the choice stays as it is.
		if(left_lvls[G.PL.cur_levels_group] == 0)
		{
			for (int i=0; i<left_lvls.Count; i++) 
			{
				if(left_lvls[i] != 0)
				{
					G.PL.cur_levels_group = i;
					break;
				}
			}
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void clear_all_saves()
	{
		// Removes every PlayerPrefs key, not only the keys written here.
		PlayerPrefs.DeleteAll ();
	}
	
	public void save_bool(string Pname, bool prop)
	{
		PlayerPrefs.SetInt( Pname, bool2int(prop) );
	}
	
	public bool load_bool(string Pname)
	{
		// A missing key reads as 0 and so as false.
		return int2bool( PlayerPrefs.GetInt(Pname) );
	}
	
	int bool2int(bool B)
	{
		if(B)
			return 1;
		else
			return 0;
	}
	
	
	bool int2bool(int I)
	{
		if(I==0)
			return false;
		else
			return true;
	}
	
	
}
