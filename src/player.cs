/*
 * Holds the player's settings, coin balance and level progress, and moves between screens based on
 * them. Progress is kept in two layers. The first is per-level lists of victim positions, with
 * "_CP" copies taken when a checkpoint is set and restored when play resumes from it. The second
 * is global lists of _global_progress records (opened coins, checkpoints, helppoints, saved-victim
 * counts), keyed by level name and position. set_global applies the global records to a freshly
 * loaded level by removing coins already taken and opening recorded checkpoints. Every coin change
 * goes through G.decod and G.cod and is followed by a save through G.SL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class player : MonoBehaviour
{
    public int cur_levels_group;
    public int cur_hero;
    public bool use_move_hold;

    [Header("purchaise")]
    public bool unlock_checkpoints;

    [Header("coins & costs")]
    public int coins;

    public bool enable_dpad;
    public bool flip_control;
    public int hold_orientation; //0 - nothing; 1 - horizontal; 2 - vertical;

    [Header("local progress")]
    public bool use_checkpoint; //flag for check_point pos :: set when player use checkpoint
    //level statistic
    public int total_lvl_victims;
    public int saved_lvl_victims;
    public int total_lvl_coins;
    public int saved_lvl_coins;
    //
    public bool use_last_pos;

    [Header("global progress")]
    public Vector2 default_resolution;

    public bool daily_open;
    public int MAX_LIFE = 2;
    public int saved_npc_count;

    /// <summary>
    /// The version string below becomes part of the PlayerPrefs keys built in
    /// check_rate_before_fin_screen, so each value of version gets its own set of rate prompts.
    /// </summary>
    [Header("Game Version")]
    public string version = "0.1";

    /// <summary>
    /// checkpoint_cost and helppoint_cost are subtracted from coins, while ad_rewarded_cost and
    /// fin_daily_cost are added, each in its own method further down.
    /// </summary>
    public int checkpoint_cost = 3;
    public int ad_rewarded_cost = 7;
    public int fin_daily_cost = 13;
    public int helppoint_cost = 5;
    [Header("settings")]
    public bool enable_sound = true;
    public bool enable_music = true;
    /// <summary>
    /// Set from the hero position in set_checkpoint. load_checkpoint moves the hero back here and
    /// uses its four neighbouring cells to place opened victims.
    /// </summary>
    public Vector3 checkpoint = new Vector3(); //pos only player
    //local progress
    public List<Vector3> dead_victims = new List<Vector3>();
    /// <summary>
    /// Each _CP list is a copy of its live list taken in set_checkpoint and copied back in
    /// load_checkpoint. set_global empties only the live lists; clear_local empties both.
    /// </summary>
    public List<Vector3> dead_victims_CP = new List<Vector3>();
    public List<Vector3> open_victims = new List<Vector3>();
    public List<Vector3> open_victims_CP = new List<Vector3>();
    public List<Vector3> evaq_victims = new List<Vector3>();
    public List<Vector3> evaq_victims_CP = new List<Vector3>();
    public bool daily_ability_info_open;

    public Vector3 last_pos = new Vector3();

    //level statistic
    public List<hero._item> items = new List<hero._item>();

    public bool start_from_first_lvl = true;
    //global progress
    public List<_global_progress> opened_coins = new List<_global_progress>();
    /// <summary>
    /// Records are matched by level name and position. The add_* methods append a new record on
    /// every call, while saved_npc keeps one record per level, updated in add_opened_victims.
    /// </summary>
    public List<_global_progress> opened_checkpoints = new List<_global_progress>();
    public List<_global_progress> opened_helppoints = new List<_global_progress>();
    public List<_global_progress> saved_npc = new List<_global_progress>();

    //daily

    [Header("Month,Day,Year")]
    public int daily_open_after_level = 7;
    /// <summary>
    /// Parsed once in Awake into FirstDailyDate; changing this string after Awake does not update
    /// that field.
    /// </summary>
    public string _FirstDailyDate = "01/23/2017";

    internal DateTime FirstDailyDate;
    /// <summary>
    /// CurDate and today are both set from the system clock in prepare_daily. Only CurDate is later
    /// moved by change_player_CurDate, so the two can differ by whole days.
    /// </summary>
    internal DateTime CurDate;
    internal DateTime today;
    internal DateTime CurDailyStartDate;

    internal int cur_level = 1;

    /// <summary>
    /// Returns to the hero-selection screen through previous_group only when that was the last
    /// screen and the decoded balance now covers the cost of the hero shown there; otherwise does
    /// nothing.
    /// </summary>
    public void check_add_coin_back_to_shop()
    {
        if (G.NUI.last_group == "select_hero")
        {
            if (G.decod(G.PL.coins) >= G.GAME.CHARS[G.NUI.NUI_select_hero.cur_shown].cost)
            {
                G.NUI.previous_group();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Wipes all saves and state through G.SL but keeps which characters are opened and the
    /// unlock_checkpoints purchase. Both are copied before clear_all_saves and reset_all and
    /// written back afterwards; without the copy, bought characters and the paid unlock would be
    /// lost.
    /// </summary>
    public void reset_game()
    {
        bool IsPaid = unlock_checkpoints;
        List<bool> I = new List<bool>();
        for (int R = 0; R < G.GAME.CHARS.Length; R++)
        {
            bool K = G.GAME.CHARS[R].opened;
            I.Add(K);
        }


        G.SL.clear_all_saves();
        G.SL.reset_all();

        for (int R = 0; R < G.GAME.CHARS.Length; R++)
        {
            G.GAME.CHARS[R].opened = I[R];
        }
        unlock_checkpoints = IsPaid;

        // Saving before loading makes the restored flags the values that are read back before
        // level one starts.
        G.SL.save_all();
        G.SL.load_all();

        G.GAME.load_level("lvl_1");
    }

    /// <summary>
    /// Stores the level's best saved-victim count, updates and reports the level statistics, then
    /// picks the next screen: a one-time rate prompt, the finish screen, or an ad. It also writes
    /// the found level index into level.lvl_N.
    /// </summary>
    public void check_rate_before_fin_screen()
    {
        G.PL.add_opened_victims();
        G.NUI.update_level_statistic();
        G.NUI.report_level_stat();

        //show rate
        bool ask_rate = false;
        string rate_key = string.Empty;
        // Only the first 25 entries of the current group's levels are compared with the loaded
        // level's name; the first match ends the scan.
        for (int l = 0; l < 25; l++)
        {
            if (G.GAME.levels_group[G.PL.cur_levels_group].levels[l] == G.GAME.level.name)
            {
                G.GAME.level.lvl_N = l;
                if (G.GAME.levels_group[G.PL.cur_levels_group].rate_ask[l])
                {
                    // The key joins group index, level name and version: group 0, level "lvl_1",
                    // version "0.1" gives "rate_lg0_lvl_1_V0.1". The key's presence alone marks
                    // the prompt as shown; the stored 0 is never read here.
                    rate_key = "rate_lg" + G.PL.cur_levels_group + "_" + G.GAME.levels_group[G.PL.cur_levels_group].levels[l] + "_V" + version;

                    if (!PlayerPrefs.HasKey(rate_key))
                        ask_rate = true;
                }
                break;
            }
        }

        if(ask_rate)
        {
            G.NUI.show_group("rate_game_1");
            PlayerPrefs.SetInt(rate_key, 0);
        }
        else
        {
            // && binds tighter than ||, so this reads: group 0 with cur_lvl above 3, or any later
            // group. Earlier levels of group 0 go straight to the finish screen.
            if(G.PL.cur_levels_group == 0 && G.GAME.levels_group[G.PL.cur_levels_group].cur_lvl > 3 || G.PL.cur_levels_group > 0)
            {
                // Without the purchase, show_culldown drops by one per finished level and stops at
                // 0. If it is still above 0 after that, the finish screen is shown; at 0 an ad is
                // requested instead. For example 2 becomes 1 and shows the screen, 1 becomes 0 and
                // shows an ad, and this method never raises it again.
                if (!G.PL.unlock_checkpoints)
                {
                    if (G.AdMob.show_culldown > 0)
                        G.AdMob.show_culldown--;
                }

                if (G.PL.unlock_checkpoints || (!G.PL.unlock_checkpoints && G.AdMob.show_culldown > 0))
                {
                    //unlock_checkpoints
                    G.NUI.show_group("fin_level_screen");
                }
                else
                {
                    //ads
                    G.AdMob.show_ad("fin_level_screen");
                }
            }
            else
            {
                G.NUI.show_group("fin_level_screen");
            }
        }
    }

    /// <summary>
    /// Toggles the orientation lock. Any lock returns to 0 (free); otherwise a landscape
    /// orientation gives 1 and a portrait one gives 2, and any other value leaves 0. The new mode
    /// is applied, saved with the settings, and the controls are rebuilt.
    /// </summary>
    public void switch_hold_screen_orintation()
    {
        if (hold_orientation > 0)
            hold_orientation = 0;
        else
        {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.LandscapeLeft)
                hold_orientation = 1;
            if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
                hold_orientation = 2;
        }

        apply_screen_orintation();

        G.SL.save_sets();
        G.NUI.start_controls();
    }

    /// <summary>
    /// Maps hold_orientation to Unity's rotation flags: 0 allows all four directions, 1 only
    /// landscape, 2 only portrait. For a lock, the screen is first forced into an allowed
    /// orientation if it is not in one. AutoRotation is then set so the device can still turn
    /// between the two allowed sides. Values other than 0 to 2 change nothing.
    /// </summary>
    public void apply_screen_orintation()
    {
        if (hold_orientation == 0)
        {
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }

        if (hold_orientation == 1)
        {
            if (Screen.orientation != ScreenOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeLeft)
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
        }

        if (hold_orientation == 2)
        {
            if (Screen.orientation != ScreenOrientation.Portrait && Screen.orientation != ScreenOrientation.PortraitUpsideDown)
                Screen.orientation = ScreenOrientation.Portrait;
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
        }
    }

    /// <summary>
    /// Grants the checkpoint unlock. When bought from the checkpoint screen during a level, the
    /// hero's current cell is recorded and taken as the checkpoint (if a hero object exists), and
    /// every checkpoint in the level is opened. The later branches choose feedback and navigation
    /// from the current and previous UI group; settings are saved last.
    /// </summary>
    public void purchase_unlock_checkpoints()
    {
        G.PL.unlock_checkpoints = true;
        if (G.GAME.level.lvl != null && G.NUI.last_group == "checkpoint_screen")
        {
            if (G.GAME.level.heroO != null)
            {
                G.PL.add_checkpoint();
                G.PL.set_checkpoint();
            }

            G.PL.unlock_all_level_checkpoints();
        }

        if (G.NUI.cur_group == "purchase_noADS")
        {
            G.NUI.post.glow.gameObject.active = true;
            G.GAME.add_effect("success", new Vector3(G.CamRoot.position.x, 24.29f, G.CamRoot.position.z), 75);
            G.GAME.play_sound("open_new_stuff", false, false);
        }

        if (G.NUI.last_group == "settings" || G.NUI.last_group == "dead_screen" || G.NUI.last_group == "fin_level_screen" || G.NUI.last_group == "fin_daily_screen")
            G.NUI.previous_group();

        // Bought from the checkpoint screen, the player goes straight back into the level.
        if (G.NUI.last_group == "checkpoint_screen")
            G.NUI.show_group("game_level");

        G.SL.save_sets();
    }

    /// <summary>
    /// Builds a two-digit product id from the shown hero index: 7 gives "char_07" and 12 gives
    /// "char_12". Indexes of 100 or more give three digits.
    /// </summary>
    public void try_to_purchase_char()
    {
        string idx = G.NUI.NUI_select_hero.cur_shown.ToString();
        if (G.NUI.NUI_select_hero.cur_shown<10)
            idx = "0" + idx;

        G.IAP.Purchase("char_" + idx);
    }

    /// <summary>
    /// Marks character I (an index into G.GAME.CHARS) as opened and saves skins. The selection
    /// screen is repainted with a success effect only if it is the screen currently shown.
    /// </summary>
    public void purchase_char(int I)
    {
        G.ANAL.purchase_character(G.GAME.CHARS[I].name);
        G.GAME.CHARS[I].opened = true;
        G.SL.save_skins();
        if (G.NUI.cur_group == "select_hero")
        {
            G.NUI.set_select_hero();
            G.NUI.repaint_select_hero();
            G.NUI.post.glow.gameObject.active = true;
            G.GAME.add_effect("success", new Vector3(G.CamRoot.position.x, 24.29f, G.CamRoot.position.z), 75);
            G.GAME.play_sound("open_new_stuff", false, false);
        }
    }

    void Awake()
    {
        default_resolution = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);

        // Screens larger than 1000 pixels in both dimensions are halved and kept full screen, e.g.
        // 2560x1440 becomes 1280x720.
        if (default_resolution.y > 1000 && default_resolution.x > 1000)
            Screen.SetResolution((int)default_resolution.x / 2, (int)default_resolution.y / 2, true);

        // The serialized coins value passes through G.cod once here; every later change in this
        // class decodes it, adjusts the number and encodes it again.
        coins = G.cod(coins);
        // _FirstDailyDate is read as Month/Day/Year whatever the device locale.
        FirstDailyDate = Convert.ToDateTime(_FirstDailyDate, System.Globalization.CultureInfo.InvariantCulture);
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Stores the choice, rebuilds the controls so it takes effect at once, and saves the settings.
    /// </summary>
    public void enable_Dpad(bool enable)
    {
        enable_dpad = enable;
        G.NUI.start_controls();
        G.SL.save_sets();
    }

    /// <summary>
    /// Resets per-attempt state: the checkpoint flag plus the live and snapshot victim lists.
    /// Unlike set_global, it also drops the _CP snapshots, so a load_checkpoint after this restores
    /// empty lists.
    /// </summary>
    public void clear_local()
    {
        //checkpoint
        use_checkpoint = false; //flag for check_point pos :: set when player use checkpoint
        //local dead_victims
        dead_victims = new List<Vector3>();
        dead_victims_CP = new List<Vector3>();
        //local open_victims
        open_victims = new List<Vector3>();
        open_victims_CP = new List<Vector3>();
        //local evaq_victims
        evaq_victims = new List<Vector3>();
        evaq_victims_CP = new List<Vector3>();
    }

    /// <summary>
    /// The balance is not compared with the cost here; callers decide whether the player can pay.
    /// </summary>
    public void substract_checkpoint_cost()
    {
        G.PL.coins = G.cod(G.decod(G.PL.coins) - checkpoint_cost);
        G.SL.save_progress();
    }

    public void substract_helppoint_cost()
    {
        G.PL.coins = G.cod(G.decod(G.PL.coins) - helppoint_cost);
        G.SL.save_progress();
    }

    /// <summary>
    /// Adds the daily-finish reward and saves progress at once, like the other coin methods.
    /// </summary>
    public void add_fin_daily_coins()
    {
        G.PL.coins = G.cod(G.decod(G.PL.coins) + fin_daily_cost);
        G.SL.save_progress();
    }

    public void add_rewarded_coins()
    {
        G.PL.coins = G.cod(G.decod(G.PL.coins) + ad_rewarded_cost);
        G.SL.save_progress();
    }

    /// <summary>
    /// Records a picked-up coin by position and level so set_global removes it on later loads,
    /// counts it for the level statistic, and adds one coin to the balance.
    /// </summary>
    public void add_coin(Vector3 V3, string LVLname)
    {
        _global_progress I = new _global_progress();
        I.pos = V3;
        I.level = LVLname;
        opened_coins.Add(I);
        saved_lvl_coins++;
        coins = G.cod(G.decod(coins) + 1);

        G.NUI.report_coins_stat();
        G.SL.save_progress();
    }

    /// <summary>
    /// Keeps the best saved-victim count per level in saved_npc. An existing record is raised only
    /// when this run saved more: stored 3 with a run of 5 becomes 5, while stored 5 with a run of 2
    /// stays 5. A level with no record gets a new one tagged with the current group.
    /// </summary>
    public void add_opened_victims()
    {
        bool level_found = false;
        foreach (_global_progress file in saved_npc) // for all files
        {
            if (file.level == G.GAME.level.name) //for current level name
            {
                if (file.count < saved_lvl_victims)
                    file.count = saved_lvl_victims;

                level_found = true; // to skip adding to stat! 
                break;
            }
        }
        //if no current level name in the file list, add a new level name with count victims in it!
        if (!level_found)
        {
            _global_progress file = new _global_progress();
            file.level = G.GAME.level.name;
            file.level_group = cur_levels_group;
            file.count = saved_lvl_victims;
            saved_npc.Add(file);
        }
    }

    /// <summary>
    /// Prepares a freshly loaded level. It empties the live victim lists (not the _CP snapshots),
    /// counts the coins and victims the level holds, removes coins taken in earlier runs, and opens
    /// checkpoints.
    /// </summary>
    public void set_global()
    {
        //local dead_victims
        dead_victims = new List<Vector3>();

        //local open_victims
        open_victims = new List<Vector3>();

        //local evaq_victims
        evaq_victims = new List<Vector3>();

        //get coins
        total_lvl_coins = 0;
        saved_lvl_coins = 0;

        // Counting starts from the level's VICTIMS list; victims hidden in boxes are added in the
        // loop below.
        total_lvl_victims = G.GAME.level.VICTIMS.Count;
        saved_lvl_victims = 0;

        foreach (obj O in G.GAME.level.OBJS)
        {
            if (O.name == "coin")
                total_lvl_coins++;

            //or box with coin inside
            box CB = O.GetComponent<box>();
            if (CB != null && CB.content != null && CB.content.name == "coin")
                total_lvl_coins++;


            //count level victims in boxes 
            if (CB != null)
            {
                if (CB.content != null)
                {
                    if (CB.content.name == "victim")
                        total_lvl_victims++;
                }
            }
        }

        foreach (_global_progress I in opened_coins)
        {
            if (I.level == G.GAME.level.name)
            {
                obj O = G.GAME.get_obj(I.pos);
                if (O != null)
                {
                    // A stored position may now hold either the coin or the box it came from;
                    // either one is destroyed and counted as already saved.
                    if (O.name == "coin" || O.name == "box") //coin in the box!
                    {
                        Destroy(O.gameObject);
                        saved_lvl_coins++;
                    }
                }
            }
        }

        // With the purchase every checkpoint is opened; otherwise only those recorded for this
        // level in opened_checkpoints.
        if (G.PL.unlock_checkpoints)
        {
            unlock_all_level_checkpoints();
        }
        else
        {
            foreach (_global_progress I in opened_checkpoints)
            {
                if (I.level == G.GAME.level.name)
                {
                    Fobj FO = G.GAME.get_Fobj(I.pos);
                    if (FO != null && FO.is_checkpoint != null)
                    {
                        FO.is_checkpoint.set_opened(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens every checkpoint in the loaded level, skipping null entries and objects that are not
    /// checkpoints.
    /// </summary>
    public void unlock_all_level_checkpoints()
    {
        foreach (Fobj FO in G.GAME.level.FOBJS)
        {
            if (FO != null && FO.is_checkpoint != null)
            {
                FO.is_checkpoint.set_opened(true);
            }
        }
    }

    /// <summary>
    /// Shows the opened marker on each helppoint recorded for this level. Positions are matched on
    /// rounded x and z only, so height is ignored; for example 3.4 and 2.6 both round to 3.
    /// </summary>
    public void load_helppoint()
    {
        foreach (_global_progress I in opened_helppoints)
        {
            if (I.level == G.GAME.level.name)
            {
                foreach (helppoint HP in G.GAME.level.HELPPOINTS)
                {
                    if (Mathf.RoundToInt(I.pos.x) == Mathf.RoundToInt(HP.transform.position.x))
                    {
                        if (Mathf.RoundToInt(I.pos.z) == Mathf.RoundToInt(HP.transform.position.z))
                        {
                            HP.oppened.active = true;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores play from the last checkpoint: the live victim lists become copies of the
    /// snapshots, the hero moves to checkpoint, and the checkpoint object there rebuilds its
    /// targets. Copying rather than assigning leaves the snapshots unchanged for a later restore.
    /// </summary>
    public void load_checkpoint()
    {
        //local dead_victims / evacu:
        dead_victims = new List<Vector3>();
        foreach (Vector3 I in dead_victims_CP)
        {
            dead_victims.Add(I);
        }


        //local evaq_victims
        evaq_victims = new List<Vector3>();
        foreach (Vector3 I in evaq_victims_CP)
        {
            evaq_victims.Add(I);
        }

        //local open_victims
        open_victims = new List<Vector3>();
        foreach (Vector3 I in open_victims_CP)
        {
            open_victims.Add(I);
        }

        // The hero's old grid cell is cleared before pos2 places it at the checkpoint.
        G.GAME.grid_remove_obj(G.GAME.level.heroT.position, G.GAME.level.heroO);
        G.GAME.level.heroO.pos2(checkpoint);

        // Looked up after the move, so this is the object in the checkpoint cell.
        Fobj FO = G.GAME.get_Fobj(G.GAME.level.heroT.position);
        if (FO != null)
        {
            if (FO.is_checkpoint != null)
            {
                // Dead victims that are also targets of this checkpoint are destroyed.
                foreach (Vector3 I in dead_victims) //for all dead victims check targets
                {
                    obj V = G.GAME.get_obj(I);
                    if (V != null)
                    {
                        if (V.name == "victim")
                        {
                            if (FO.Targets.Contains(V.gameObject)) //clear previos checkpoint targets
                            {
                                Destroy(V.gameObject);
                            }
                        }
                    }
                }

                //set checkpoints item states
                check_point CK = FO.GetComponent<check_point>();
                // Equipment is set to the state stored on the checkpoint, with the jetpack
                // optionally emptied.
                if (CK != null)
                {
                    if (CK.empty_jetpack)
                        G.GAME.level.heroS.set_item_count("jetpack", 0);
                    G.GAME.level.heroS.set_item_enable("shotgun", CK.shotgun_enable);
                    G.GAME.level.heroS.set_item_enable("grenade", CK.grenade_enable);
                    G.GAME.level.heroS.set_item_enable("jetpack", CK.jetpack_enable);
                }


                // Each target is handled by kind. Victims evacuated at snapshot time are removed
                // and counted as saved. Victims opened at snapshot time move to a random free
                // neighbour of the checkpoint, or stay put if none is free. Objects with
                // use_checkpoint_place return there. Anything else is deleted, with a hole added
                // first where it was a broken_place.
                foreach (GameObject I in FO.Targets) //for all target V in Fobj grid
                {
                    if (I != null)
                    {
                        obj V = I.GetComponent<obj>();
                        Fobj VF = I.GetComponent<Fobj>();
                        if (V != null && V.name == "victim")
                        {
                            // Vstart is the position used to match a victim against the snapshot
                            // lists.
                            if (evaq_victims_CP.Contains(V.Vstart))
                            {
                                G.PL.saved_lvl_victims++;
                                Destroy(V.gameObject);
                                continue;
                            }

                            if (open_victims_CP.Contains(V.Vstart))
                            {
                                List<Vector3> CHEK = new List<Vector3>();
                                CHEK.Add(checkpoint + new Vector3(0, 0, 1));
                                CHEK.Add(checkpoint + new Vector3(0, 0, -1));
                                CHEK.Add(checkpoint + new Vector3(1, 0, 0));
                                CHEK.Add(checkpoint + new Vector3(-1, 0, 0));
                                CHEK = G.EV.ShuffleV3List(CHEK);
                                foreach (Vector3 VC in CHEK)
                                {
                                    if (!G.GAME.out_of_world(VC) && G.GAME.get_obj(VC, V) == null)
                                    {
                                        V.pos2(VC);
                                        break;
                                    }
                                }
                            }
                        }
                        else if (V != null && V.use_checkpoint_place)
                        {
                            G.GAME.grid_remove_obj(V.transform.position, V);
                            V.pos2(V.checkpoint_place);
                        }
                        else
                        {
                            if (VF != null && VF.name == "broken_place") //check for broken place!
                            {
                                G.GAME.add_obj("hole", I.transform.position).GetComponent<hole>().add_this_hole();
                            }

                            G.GAME.level.OBJS.Remove(V);
                            Destroy(I);
                        }
                    }
                }

                // The checkpoint object is destroyed after use, so its targets are processed only
                // once.
                Destroy(FO.gameObject); //remove checkpoint!
            }
        }
    }

    /// <summary>
    /// Records the helppoint at the hero's position or, with no hero transform, at the controllable
    /// enemy's. If neither exists the record keeps the default zero position.
    /// </summary>
    public void add_helppoint()
    {
        _global_progress I = new _global_progress();
        if (G.GAME.level.heroT)
            I.pos = G.GAME.level.heroT.position;
        else if (G.GAME.level.lvl.controlable_ene)
            I.pos = G.GAME.level.lvl.controlable_ene.transform.position;

        I.level = G.GAME.level.name;
        opened_helppoints.Add(I);

        G.SL.save_progress();
    }

    /// <summary>
    /// Marks the helppoint under the controlled object as opened; when a controllable enemy exists
    /// it takes the hero's place.
    /// </summary>
    public void set_helppoint()
    {
        G.GAME.play_sound("get_checkpoint", true, false);
        G.NUI.show_group("helppoint");
        obj O = G.GAME.level.heroO;
        if (G.GAME.level.lvl.controlable_ene)
            O = G.GAME.level.lvl.controlable_ene;

        foreach (helppoint HP in G.GAME.level.HELPPOINTS)
        {
            obj O2 = G.GAME.get_obj(HP.transform.position);
            if (O2 != null && O2 == O)
            {
                HP.oppened.active = true;
                break;
            }
        }
    }

    /// <summary>
    /// Records the checkpoint at the hero's cell for this level; set_global reopens it on later
    /// loads.
    /// </summary>
    public void add_checkpoint()
    {
        _global_progress I = new _global_progress();
        I.pos = G.GAME.level.heroT.position;
        I.level = G.GAME.level.name;
        opened_checkpoints.Add(I);

        G.SL.save_progress();
    }

    /// <summary>
    /// Takes the snapshot that load_checkpoint restores: copies of the three live victim lists, the
    /// hero position and the use_checkpoint flag. The checkpoint object under the hero then
    /// destroys any other checkpoints it targets and is itself destroyed, and two effects mark the
    /// spot.
    /// </summary>
    public void set_checkpoint()
    {
        G.GAME.play_sound("get_checkpoint", true, false);
        //local dead_victims
        dead_victims_CP = new List<Vector3>();
        foreach (Vector3 I in dead_victims)
        {
            dead_victims_CP.Add(I);
        }

        //local evaq_victims
        evaq_victims_CP = new List<Vector3>();
        foreach (Vector3 I in evaq_victims)
        {
            evaq_victims_CP.Add(I);
        }

        //local open_victims
        open_victims_CP = new List<Vector3>();
        foreach (Vector3 I in open_victims)
        {
            open_victims_CP.Add(I);
        }

        use_checkpoint = true;
        checkpoint = G.GAME.level.heroT.position;

        Fobj FO = G.GAME.get_Fobj(G.GAME.level.heroT.position);
        if (FO != null)
        {
            if (FO.is_checkpoint != null)
            {
                foreach (GameObject I in FO.Targets)
                {
                    if (I != null)
                    {
                        Fobj TC = I.GetComponent<Fobj>();
                        if (TC != null)
                        {
                            if (TC.is_checkpoint != null) //clear previos checkpoint targets
                            {
                                Destroy(I);
                            }
                        }
                    }
                }

                Destroy(FO.gameObject); //remove checkpoint!
            }
        }

        //add_checkpoint
        G.GAME.add_effect("add_checkpoint", G.GAME.level.heroT.position + new Vector3(0, 1, 0), 1);
        G.GAME.add_effect("add_plus", G.GAME.level.heroT.position + new Vector3(-.45f, 1.1f, 0f), 1);
    }

    /// <summary>
    /// TO is a step added to the group index, such as -1 or +1; no bounds are checked here.
    /// </summary>
    public void change_cur_levels_group(int TO)
    {
        cur_levels_group += TO;
        G.NUI.print_opened_victims();
        G.NUI.set_levels_group();
    }

    /// <summary>
    /// Shifts CurDate by whole days (negative values go back), then refreshes the daily button.
    /// </summary>
    public void change_player_CurDate(int day)
    {
        CurDate += TimeSpan.FromDays(day);
        G.NUI.set_daily_btn();
    }

    public void prepare_daily()
    {
        CurDate = System.DateTime.Now;
        today = System.DateTime.Now.Date;
    }

    /// <summary>
    /// One progress record: positions identify coins, checkpoints and helppoints, while saved_npc
    /// records use count for a level's best saved-victim total.
    /// </summary>
    [Serializable]
    public class _global_progress
    {
        public int level_group;
        public string level = string.Empty;
        public Vector3 pos = new Vector3();

        public int count;
    }
}
