/*
 * Runs a turn-based game on a grid. At scene start it copies its inspector references into static
 * fields, loads level scenes additively and builds an integer grid of cells from the positions of
 * every obj and Fobj. Objects are looked up, added, moved and removed by rounding their x and z to
 * a cell. check_Vto uses those cells to decide whether a move is blocked, collects a pickup, or
 * pushes or swaps a neighbour. Player input in control_hero leads to start_turn, which adds a
 * fixed sequence of named steps through EV.add_EV; control_hero accepts input only while EV.EVS is
 * empty. Level loading is staged: load_level requests the load, load_level_go loads the scene and
 * starts a two-frame countdown, prepare_level builds the grid, and two frames later Update runs
 * the post-load checks.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class G : MonoBehaviour
{
    /// <summary>
    /// Inspector-side mirror of the static references below. set_all copies each field here into
    /// the static of the same name, so adding a shared reference needs a field here, a static field
    /// and an assignment in set_all; otherwise the static stays null.
    /// </summary>
    [System.Serializable]
    public class _shares
    {
        public G GAME;
        public Transform CamRoot;
        public Camera Cam;
        public _editor ed;
        public joystick JS;
        public events EV;
        public nui NUI;
        public debug DBG;
        public player PL;
        public my_UnityAds Uads;
        public my_AdMob AdMob;
        public save_load SL;
        public links LINKS;
        public Purchaser IAP;
        public analytic ANAL;
        public set_fps SFPS;
        public selfie_cam SC;
        public gamepad GP;
        public localization LOC;
    }
    public Font cur_font;
    /// <summary>
    /// Set after control_hero has run its four-neighbour check for the controllable enemy, so the
    /// check runs once per turn; start_turn clears it.
    /// </summary>
    bool eye_move_block_check;
    [SerializeField]
    public List<ParticleSystem> effects = new List<ParticleSystem>();
    public _audio audio;
    /// <summary>
    /// Every child of this transform adds its ParticleSystem to effects in Awake, and add_effect
    /// later finds those systems by the child's name.
    /// </summary>
    public Transform effects_pool;
    public _curves curves;
    public _level level;
    public color_theme[] color_themes;
    public Transform weatherFX;
    //-chars
    public _chars[] CHARS;
    /// <summary>
    /// Counted once in Start as the number of CHARS entries with enable_in_store set. It is only
    /// ever incremented and never reset, so the count is right only if Start runs once.
    /// </summary>
    public int real_CHARS_Length;
    public _levels_group[] levels_group;
    public _share_objs share_objs;
    /// <summary>
    /// True when a level scene was already open when Start ran. The first post-load pass in Update
    /// then either switches to the main menu or reloads that level through load_level_go, and
    /// clears the flag.
    /// </summary>
    bool unload_on_start;
    /// <summary>
    /// Frame countdown set to 2 at the end of prepare_level. Update decrements it, and on the frame
    /// it reaches 0 the post-load work runs; control_hero accepts input only at 0.
    /// </summary>
    int first_end_phase;
    /// <summary>
    /// Raised by start_hero_attak when the current item is the jetpack; this class only sets it.
    /// </summary>
    internal bool skip_AI_start;
    //-debug,-don't transit to build
    internal bool hide_batery_sound;
    /// <summary>
    /// Frame countdown set to 2 by load_level_go. While it is non-zero, Update only decrements it.
    /// When it reaches 0, prepare_level runs, so the additively loaded scene has had frames to
    /// appear before FindObjectOfType looks for it.
    /// </summary>
    int prepare_level_request;
    //-INSTANCE
    public _shares shares;
    public static G GAME;//Сам компонент его нужно использовать в одном эксемпляре в сцене
    public static Transform CamRoot;
    public static Camera Cam;
    public static _editor ed;
    public static joystick JS;
    public static events EV;
    public static nui NUI;
    public static debug DBG;
    public static player PL;
    public static my_UnityAds Uads;
    public static my_AdMob AdMob;
    public static save_load SL;
    public static links LINKS;
    public static Purchaser IAP;
    public static analytic ANAL;
    public static set_fps SFPS;
    public static selfie_cam SC;
    /// <summary>
    /// Shake strength read by LateUpdate, which decays it by 2 per second and clamps it to 0..1.25;
    /// a value of 1 shakes for about half a second.
    /// </summary>
    internal float cam_shake;
    public static gamepad GP;
    public static localization LOC;

    /// <summary>
    /// Each check_XEV_* method turns its flag on only while the matching list has entries;
    /// start_turn adds the matching check only when the flag is true. A null list would throw at
    /// the Count access.
    /// </summary>
    public void check_XEV_MINES()
    {
        level.XEV_MINES = true;
        if (level.MINES.Count == 0) level.XEV_MINES = false;
    }

    public void check_XEV_TRIGGERS()
    {
        level.XEV_TRIGGERS = true;
        if (level.TRIGGERS.Count == 0) level.XEV_TRIGGERS = false;
    }

    public void check_XEV_HIDERS()
    {
        level.XEV_HIDERS = true;
        if (level.HIDERS.Count == 0) level.XEV_HIDERS = false;
    }

    public void check_XEV_BURNING_PLACE()
    {
        level.XEV_BURNING_PLACE = true;
        if (level.BURNING_PLACE.Count == 0) level.XEV_BURNING_PLACE = false;
    }

    public void check_XEV_ALL_BNG_ON_DEATH()
    {
        level.XEV_ALL_BNG_ON_DEATH = true;
        if (level.ALL_BNG_ON_DEATH.Count == 0) level.XEV_ALL_BNG_ON_DEATH = false;
    }

    /// <summary>
    /// Runs on the first post-load pass in Update, two frames after prepare_level, so the flags
    /// reflect the lists of the loaded level.
    /// </summary>
    public void check_XEV()
    {
        check_XEV_MINES();
        check_XEV_HIDERS();
        check_XEV_TRIGGERS();
        check_XEV_BURNING_PLACE();
        check_XEV_ALL_BNG_ON_DEATH();
    }

    /// <summary>
    /// Gives other code access to the shared references as G.NAME. Awake calls it before any Start
    /// runs, and OnApplicationFocus repeats it when the static CamRoot has become null.
    /// </summary>
    public void set_all()
    {
        G.GAME = shares.GAME;
        G.CamRoot = shares.CamRoot;
        G.ed = shares.ed;
        G.JS = shares.JS;
        G.EV = shares.EV;
        G.Cam = shares.Cam;
        G.NUI = shares.NUI;
        G.DBG = shares.DBG;
        G.PL = shares.PL;
        G.Uads = shares.Uads;
        G.AdMob = shares.AdMob;
        G.SL = shares.SL;
        G.LINKS = shares.LINKS;
        G.IAP = shares.IAP;
        G.ANAL = shares.ANAL;
        G.SFPS = shares.SFPS;
        G.SC = shares.SC;
        G.GP = shares.GP;
        G.LOC = shares.LOC;
    }

    /// <summary>
    /// Labels every cell for the breadth-first search in astar. A label of -1 means open and not
    /// yet visited. A label of -2 means the cell holds at least one non-moveable object that is not
    /// hidden from get_obj; the search never expands from such a cell.
    /// </summary>
    void clear_astar()
    {
        _grid g;
        _grid[,] gr = level.grid;
        int GI = gr.GetLength(0);
        int GJ = gr.GetLength(1);
        for (int i = 0; i < GI; i++)
            for (int j = 0; j < GJ; j++)
            {
                g = gr[i, j];
                g.A = -1;
                foreach (obj o in g.objs)
                {
                    if (!o.moveable && !o.hide_from_get_obj)
                    {
                        g.A = -2;
                        break;
                    }
                }
            }
    }

    /// <summary>
    /// Builds a random permutation by repeatedly drawing a random remaining index and moving that
    /// element to the result, so the caller's list is empty afterwards. For [a,b,c], a first draw
    /// of 1 gives [b] and leaves [a,c]; n draws follow in total.
    /// </summary>
    public List<_chars> ShuffleCharList(List<_chars> source)
    {
        List<_chars> result = new List<_chars>();
        int n = source.Count;
        int pick;
        for (int i = 0; i < n; i++)
        {
            pick = Random.Range(0, source.Count);
            result.Add(source[pick]);
            source.RemoveAt(pick);
        }
        return result;
    }

    /// <summary>
    /// Answers whether Oto lies within search_depth four-way steps of Vfrom, using its own blocking
    /// rule. A cell blocks when it holds a non-moveable, visible object with aim_block set, or when
    /// it holds any object named hole and ignor_water is false. The call overwrites the labels in
    /// level.grid, including any labels astar left there.
    /// </summary>
    public bool astar_alarm(Vector3 Vfrom, obj Oto, int search_depth, bool ignor_water = false)
    {
        if (!GAME.out_of_world(Vfrom))
        {
            _grid g;
            _grid[,] gr = level.grid;
            int GI = gr.GetLength(0);
            int GJ = gr.GetLength(1);
            for (int i = 0; i < GI; i++)
                for (int j = 0; j < GJ; j++)
                {
                    g = gr[i, j];
                    g.A = -1;
                    foreach (obj o in g.objs)
                    {
                        if ((!o.moveable && !o.hide_from_get_obj && o.aim_block) || (o.name == "hole" && !ignor_water))
                        {
                            g.A = -2;
                            break;
                        }
                    }
                }
            // Vfrom is rounded with the same Mathf.RoundToInt as out_of_world, so this index
            // already passed the in-world test above.
            int isX = Mathf.RoundToInt(Vfrom.x);
            int isZ = Mathf.RoundToInt(Vfrom.z);
            List<_grid> summa = new List<_grid>();
            level.grid[isX, isZ].A = 0;
            summa.Add(level.grid[isX, isZ]);
            int _X = 0;
            int _Z = 0;
            // Each pass grows one ring of the search. Cells first reached in this pass get the
            // label step and form the next frontier, so each label equals the four-way distance
            // from Vfrom through unblocked cells. A search_depth of 0 runs no pass and returns
            // false.
            for (int step = 1; step < search_depth + 1; step++)
            {
                List<_grid> newsumma = new List<_grid>();
                foreach (_grid GD in summa)
                {
                    for (int dir = 0; dir < 4; dir++)
                    {
                        _X = GD.X;
                        _Z = GD.Z;
                        if (dir == 0) _X++;
                        if (dir == 1) _X--;
                        if (dir == 2) _Z++;
                        if (dir == 3) _Z--;
                        if (_X > -1 & _X < level.grid.GetLength(0) & _Z > -1 & _Z < level.grid.GetLength(1))
                        {
                            if (level.grid[_X, _Z].A == -1)
                            {
                                level.grid[_X, _Z].A = step;
                                newsumma.Add(level.grid[_X, _Z]);
                            }
                            // Containment is tested on every in-range neighbour, including one
                            // labelled -2 or already visited, so a blocked cell holding Oto still
                            // counts as reached.
                            if (level.grid[_X, _Z].objs.Contains(Oto))
                            {
                                return true;
                            }
                        }
                    }
                }
                summa = newsumma;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first cell to step onto from Vfrom toward Oto, as (x,0,z). It returns (-1,-1,-1)
    /// when Vfrom is off the grid or Oto is not reached within search_depth steps. Cells are
    /// labelled by clear_astar, and rings then grow as in astar_alarm until the first neighbour
    /// containing Oto is found.
    /// </summary>
    public Vector3 astar(Vector3 Vfrom, obj Oto, int search_depth)
    {
        if (!GAME.out_of_world(Vfrom))
        {
            clear_astar();
            int isX = Mathf.RoundToInt(Vfrom.x);
            int isZ = Mathf.RoundToInt(Vfrom.z);
            List<_grid> summa = new List<_grid>();
            level.grid[isX, isZ].A = 0;
            summa.Add(level.grid[isX, isZ]);
            // Ring number at which Oto was seen; -1 means Oto has not been found yet.
            int finded = -1;
            int _X = 0;
            int _Z = 0;
            for (int step = 1; step < search_depth + 1; step++)
            {
                List<_grid> newsumma = new List<_grid>();
                foreach (_grid GD in summa)
                {
                    for (int dir = 0; dir < 4; dir++)
                    {
                        _X = GD.X;
                        _Z = GD.Z;
                        if (dir == 0) _X++;
                        if (dir == 1) _X--;
                        if (dir == 2) _Z++;
                        if (dir == 3) _Z--;
                        if (_X > -1 & _X < level.grid.GetLength(0) & _Z > -1 & _Z < level.grid.GetLength(1))
                        {
                            if (level.grid[_X, _Z].A == -1)
                            {
                                level.grid[_X, _Z].A = step;
                                newsumma.Add(level.grid[_X, _Z]);
                            }
                            if (level.grid[_X, _Z].objs.Contains(Oto))
                            {
                                finded = step;
                                break;
                            }
                        }
                    }
                    // These breaks carry the hit out of the direction, frontier and ring loops,
                    // and leave _X and _Z on the cell that contains Oto.
                    if (finded > -1) break;
                }
                if (finded > -1) break;
                summa = newsumma;
            }
            if (finded > -1)
            {
                // Walks from Oto's cell back toward Vfrom, moving each round to a neighbour
                // labelled smooth. Neighbouring cells sit on rings that differ by one, so the
                // round where smooth equals finded never moves. Later rounds follow labels
                // finded-1 down to 1, ending on a ring-1 cell. Example: Vfrom (2,2) and Oto at
                // (4,2) on open ground give finded 2; the walk moves to (3,2) and returns (3,0,2).
                // With finded 1, Oto's own cell is returned.
                _grid curd = level.grid[_X, _Z];
                for (int smooth = finded; smooth > 0; smooth--)
                {
                    // The random starting direction chooses among equally short predecessors, so
                    // repeated calls can return different first steps.
                    int rnd_dir = UnityEngine.Random.Range(0, 4);
                    for (int dir = 0; dir < 4; dir++)
                    {
                        _X = curd.X;
                        _Z = curd.Z;
                        rnd_dir++;
                        if (rnd_dir > 3) rnd_dir = 0;
                        if (rnd_dir == 0) _X++;
                        if (rnd_dir == 1) _X--;
                        if (rnd_dir == 2) _Z++;
                        if (rnd_dir == 3) _Z--;
                        if (_X > -1 & _X < level.grid.GetLength(0) & _Z > -1 & _Z < level.grid.GetLength(1) && level.grid[_X, _Z].A == smooth)
                        {
                            curd = level.grid[_X, _Z];
                            break;
                        }
                    }
                }
                // The returned cell is relabelled -9; any later search relabels every cell before
                // it starts.
                curd.A = -9;
                return new Vector3(curd.X, 0, curd.Z);
            }
        }
        return new Vector3(-1, -1, -1);
    }

    /// <summary>
    /// A child's Start can run before the parent's Awake, so the statics are set here rather than
    /// in Start.
    /// </summary>
    void Awake()//у дочерних объектов Start вызывается раньше чем Awake у родителя, поэтому Start лучше не использовать
    {
        // Each child is read with GetComponent, so a child without a ParticleSystem leaves a null
        // entry, which add_effect skips.
        foreach (Transform T in effects_pool)
        {
            effects.Add(T.GetComponent<ParticleSystem>());
        }
        set_all();
        // With emission off, the pooled systems produce particles only through the explicit Emit
        // calls in add_effect.
        foreach (ParticleSystem P in effects) P.enableEmission = false;
    }

    /// <summary>
    /// Called by load_level_go right after the new scene is requested. It hides the tutorial
    /// prompts, stops copter_loop and removes live particles from every pooled effect, so none of
    /// them carry over into the next level.
    /// </summary>
    void clear_level()
    {
        NUI.tutor_move.active = false;
        NUI.tutor_attak.active = false;
        NUI.tutor_item.gameObject.active = false;
        GAME.share_objs.copter_loop.Stop();
        foreach (ParticleSystem P in effects)
        {
            P.Clear();
        }
    }

    void OnApplicationFocus()
    {
        if (CamRoot == null)
        {
            set_all();
        }
    }

    /// <summary>
    /// Chooses how the session begins. If a level scene is already open, it is prepared at once,
    /// and unload_on_start later lets Update go to the menu or reload that level. Otherwise the
    /// menu path starts with EV_fade_off.
    /// </summary>
    void Start()
    {
        // Destroys every existing child under the cutscene root.
        if (NUI.cutscene._root)
            foreach (Transform T in NUI.cutscene._root)
                Destroy(T.gameObject);
        foreach (G._chars C in GAME.CHARS) if (C.enable_in_store) real_CHARS_Length++;
        level.lvl = (level)FindObjectOfType(typeof(level));
        if (level.lvl)
            unload_on_start = true;
        // start_from_first_lvl overrides the menu start here only when no level was open; with an
        // open level, Update applies the same override on the post-load pass.
        if (!unload_on_start && PL.start_from_first_lvl)
            level.start_from_menu = false;
        Destroy(ed.cursor.gameObject);
        hide_share_objs();
        if (!level.start_from_menu) prepare_level();
        else
        {
            if (unload_on_start)
            {
                //early_start
                prepare_level();
            }
            else
            {
                EV.add_EV("EV_fade_off");
            }
            NUI.show_group("main_menu");
            prepare_main_menu();
        }
        share_objs.jelly_wave.active = false;
        PL.prepare_daily();
    }

    /// <summary>
    /// Applies the menu colour theme when one is set, hides the four grid borders and shows the
    /// menu water; build_grid reverses the border and water settings when a level is prepared.
    /// </summary>
    void prepare_main_menu()
    {
        if (level.Menu_theme) level.Menu_theme.apply_theme();
        level.border_L.gameObject.active = false;
        level.border_D.gameObject.active = false;
        level.border_U.gameObject.active = false;
        level.border_R.gameObject.active = false;
        share_objs.menu_water.active = true;
    }

    /// <summary>
    /// Prepares a level after its scene has loaded. It finds the level component, registers every
    /// obj and Fobj, builds the grid, applies level and checkpoint state, restores a daily run when
    /// asked, and places the camera. If no level component is found, it requests the load again
    /// through load_level with an empty name.
    /// </summary>
    void prepare_level()
    {
        GP.hide_attack_buttons();
        NUI.tutor_item.gameObject.active = false;
        NUI.tutor_move.active = false;
        NUI.tutor_attak.active = false;
        level.lvl = (level)FindObjectOfType(typeof(level));
        if (level.lvl)
        {
            AdMob.check_loaded_fail();
            NUI.show_group("game_level");
            // The daily start time is stamped, and build_daily runs before objects are collected
            // and the grid is built.
            if (level.lvl.is_daily)
            {
                PL.CurDailyStartDate = System.DateTime.Now;
                level.lvl.build_daily();
            }
            // level.name takes the loaded scene's name; restart_level, load_next_level and
            // goto_main_menu all read it later.
            level.name = level.lvl.gameObject.scene.name;
            level.heroS = (hero)FindObjectOfType(typeof(hero));
            if (level.heroS)
            {
                level.heroT = level.heroS.transform;
                level.heroO = level.heroT.GetComponent<obj>();
            }
            // FindObjectsOfType searches every loaded scene, not only the level scene.
            obj[] all_objs = FindObjectsOfType(typeof(obj)) as obj[];
            Fobj[] all_Fobjs = FindObjectsOfType(typeof(Fobj)) as Fobj[];
            foreach (obj O in all_objs)
            {
                O.add_to_G_OBJS();
            }
            foreach (Fobj FO in all_Fobjs)
            {
                if (!level.FOBJS.Contains(FO)) level.FOBJS.Add(FO);
            }
            // build_grid seeds its bounds from level.OBJS[0] and walks level.FOBJS, so it has to
            // run after the registration loops above.
            build_grid();
            PL.set_global();
            // The level's flags decide which of the three weapons start enabled; checkpoint and
            // daily data loaded below can change item state again.
            if (level.heroS)
            {
                int I = level.heroS.item_I("shotgun");
                level.heroS.items[I].enable = level.lvl.enable_shotgun;
                I = level.heroS.item_I("grenade");
                level.heroS.items[I].enable = level.lvl.enable_grenade;
                I = level.heroS.item_I("jetpack");
                level.heroS.items[I].enable = level.lvl.enable_jetpack;
            }

            if (PL.use_checkpoint)
                PL.load_checkpoint();
            PL.load_helppoint();
            // Daily levels rebuild their walls and holes and reset ALL_OBJS. When use_last_pos is
            // set, the hero returns to the saved position and saved item state is copied slot by
            // slot. Slots beyond PL.items.Count keep the level's values: 4 hero items and 3 saved
            // ones copy slots 0 to 2 only. use_last_pos is cleared here, so the restore happens
            // once.
            if (level.lvl.is_daily)
            {

                foreach (wall WA in level.WALLS)
                {
                    WA.rebuild_wall();
                }
                foreach (hole H in level.HOLES)
                {
                    H.rebuild_hole();
                }
                GAME.level.ALL_OBJS = new List<obj>();
                if (PL.use_last_pos)
                {
                    GAME.level.heroO.pos2(PL.last_pos);
                    for (int ii = 0; ii < level.heroS.items.Count; ii++)
                    {
                        if (ii < PL.items.Count)
                        {
                            level.heroS.items[ii].enable = PL.items[ii].enable;
                            level.heroS.items[ii].maxcount = PL.items[ii].maxcount;
                            level.heroS.items[ii].count = PL.items[ii].count;
                            level.heroS.items[ii].modifer = PL.items[ii].modifer;
                            level.heroS.items[ii].modifer_count = PL.items[ii].modifer_count;
                        }
                    }
                    level.heroS.update_indicators();
                    level.lvl.daily_continue = true;
                    PL.use_last_pos = false;
                }
                else
                {
                    // A fresh daily run resets the saved position; hero_dead compares last_pos.z
                    // against 10 before it offers a continue.
                    PL.last_pos = new Vector3();
                }
            }
            if (level.lvl.ColorTheme) level.lvl.ColorTheme.apply_theme();//SCENE
            // The camera root jumps to the hero. On levels without a hero it uses the first
            // ENES_EYE entry, and it stays where it is when that list is empty.
            if (level.heroT)
                CamRoot.position = level.heroT.position;
            else
            {
                NUI.update_screen_control_pos();
                if (level.ENES_EYE.Count > 0) CamRoot.position = level.ENES_EYE[0].transform.position;
            }
            // Starts the two-frame wait before the post-load pass in Update.
            first_end_phase = 2;
        }
        else
        {
            load_level(string.Empty);
        }
    }

    /// <summary>
    /// Sizes the grid to the integer span of all obj and Fobj positions, then shifts the level root
    /// by the minimum corner so positions become cell indices starting at 0. Example: x from -3 to
    /// 4 and z from 2 to 6 give an 8 by 5 grid and an offset of (-3,0,2).
    /// </summary>
    void build_grid()
    {
        obj[] all_objs = FindObjectsOfType(typeof(obj)) as obj[];
        float min_pos_x = level.OBJS[0].transform.position.x;
        float min_pos_z = level.OBJS[0].transform.position.z;
        float max_pos_x = min_pos_x;
        float max_pos_z = min_pos_z;
        foreach (obj O in all_objs)
        {
            if (O.transform.position.x < min_pos_x)
                min_pos_x = O.transform.position.x;
            if (O.transform.position.x > max_pos_x)
                max_pos_x = O.transform.position.x;

            if (O.transform.position.z < min_pos_z)
                min_pos_z = O.transform.position.z;
            if (O.transform.position.z > max_pos_z)
                max_pos_z = O.transform.position.z;
        }
        foreach (Fobj O in level.FOBJS)
        {
            if (O.transform.position.x < min_pos_x)
                min_pos_x = O.transform.position.x;
            if (O.transform.position.x > max_pos_x)
                max_pos_x = O.transform.position.x;

            if (O.transform.position.z < min_pos_z)
                min_pos_z = O.transform.position.z;
            if (O.transform.position.z > max_pos_z)
                max_pos_z = O.transform.position.z;
        }
        float GX = max_pos_x - min_pos_x + 1;
        float GZ = max_pos_z - min_pos_z + 1;
        // The (int) casts truncate, so a span of 7.6 gives 8 cells after the +1 above.
        level.grid = new _grid[(int)GX, (int)GZ];
        for (int i = 0; i < level.grid.GetLength(0); i++)
            for (int j = 0; j < level.grid.GetLength(1); j++)
            {
                level.grid[i, j] = new _grid();
                level.grid[i, j].X = i;
                level.grid[i, j].Z = j;
            }
        Vector3 offset = new Vector3(min_pos_x, 0, min_pos_z);
        // Moving the level root by -offset moves everything parented under it. checkpoint_place is
        // a stored vector, so it is shifted by the same offset here.
        level.lvl.transform.position -= offset;
        foreach (obj O in all_objs)
        {
            O.checkpoint_place -= offset;
            // pos2 receives the shifted position before the object is entered in the cell that
            // this position rounds to.
            O.pos2(O.transform.position);
            grid_add_obj(O.transform.position, O);
        }
        foreach (Fobj FO in level.FOBJS) grid_add_Fobj(FO.transform.position, FO);
        // GX and GZ become the index of the last cell, for example 7 and 4 for an 8 by 5 grid.
        // That places borders L and D at the origin, U at (3.5,0,4) and R at (7,0,2).
        GX -= 1;
        GZ -= 1;
        level.border_L.position = new Vector3();
        level.border_D.position = new Vector3();
        level.border_U.position = new Vector3(GX * 0.5f, 0, GZ);
        level.border_R.position = new Vector3(GX, 0, GZ * 0.5f);
        level.border_L.gameObject.active = true;
        level.border_D.gameObject.active = true;
        level.border_U.gameObject.active = true;
        level.border_R.gameObject.active = true;
        share_objs.menu_water.active = false;
    }
    /// <summary>
    /// Application.Quit has no effect when the game runs inside the Unity editor.
    /// </summary>
    public void exit_game()
    {
        Application.Quit();
    }
    /// <summary>
    /// Each frame it fades the ambient track, advances the global wave shader offset and handles
    /// Escape. It then either counts down a pending level preparation or runs the post-load pass,
    /// the debug hotkeys and turn control.
    /// </summary>
    void Update()
    {
        // Ambient plays while music is on and the UI shows a level-like group, during the
        // EV_level_01_start event, or when no level is loaded. The parachutist popup always
        // silences it.
        bool ambientFl = false;
        if (PL.enable_music)
        {
            if (audio.cutscene_ambient || NUI.cur_group == "cinematic" || NUI.cur_group == "game_level" || NUI.cur_group == string.Empty || NUI.cur_group == "confirm_evacuation")
                ambientFl = true;
            if (EV.EVS.Count > 0 && EV.EVS[0].name == "EV_level_01_start")
                ambientFl = true;
        }
        if (PL.enable_music && !GAME.level.lvl)//when start game with AutoOpen = true
            ambientFl = true;
        if (NUI.post.parachutist.active) ambientFl = false;
        if (ambientFl)
        {
            // Volume rises by 2 per second and falls by 5 per second. With max_ambient_volume at
            // 1, a full fade in takes 0.5 s and a full fade out takes 0.2 s.
            if (audio.ambient.volume < audio.max_ambient_volume)
                audio.ambient.volume = Mathf.Clamp(audio.ambient.volume += Time.deltaTime * 2, 0, audio.max_ambient_volume);
        }
        else
        {
            if (audio.ambient.volume > 0)
                audio.ambient.volume = Mathf.Clamp(audio.ambient.volume -= Time.deltaTime * 5, 0, audio.max_ambient_volume);
        }
        // _WaveOffset climbs from -5 toward 5 over 250 seconds of Time.time, then wraps back to
        // -5; at 125 s it is 0.
        Shader.SetGlobalFloat("_WaveOffset", Mathf.Repeat(Time.time * 0.04f, 10f) - 5f);
        // Escape opens the exit dialog only while EV.EVS is empty, the wait popup is hidden and no
        // cutscene group is showing; a second press returns to the previous group.
        if (Input.GetKeyDown(KeyCode.Escape) && EV.EVS.Count == 0 && !NUI.post.wait.active && NUI.cur_group != "cutscene")
        {
            if (NUI.cur_group != "exit_game")
                NUI.show_group("exit_game");
            else
                NUI.previous_group();
        }
        // While a level preparation is pending, the hotkeys, the post-load pass and turn control
        // are all skipped.
        if (prepare_level_request == 0)
        {
            if (G.DBG.use_hotkey)
            {
                if (Input.GetKeyDown(KeyCode.R))
                    load_level(string.Empty);
                if (Input.GetKeyDown(KeyCode.Q))
                {
                    if (NUI.cur_group != "debug_screen")
                        NUI.show_group("debug_screen");
                    else
                        NUI.show_group("game_level");
                }
            }
            // The frame on which first_end_phase reaches 0 comes once per prepare_level call, so
            // everything inside runs once per loaded level.
            if (first_end_phase > 0)
            {
                first_end_phase--;
                if (first_end_phase == 0)
                {
                    // A debug flag, set on the first post-load pass.
                    hide_batery_sound = true;//debug
                    if (unload_on_start)
                    {
                        if (PL.start_from_first_lvl)
                            level.start_from_menu = false;
                        if (level.start_from_menu)
                        {
                            level.start_from_menu = false;
                            goto_main_menu();
                        }
                        else
                        {
                            load_level_go(string.Empty);
                        }
                        unload_on_start = false;
                    }
                    else
                    {
                        // hero_lvl records whether this level has a hero; without a hero, the
                        // three item buttons are hidden.
                        if (level.heroS)
                        {
                            level.heroS.update_indicators();
                            GAME.level.lvl.hero_lvl = true;
                        }
                        else
                        {
                            GAME.level.lvl.hero_lvl = false;
                            NUI.it_grenade.gameObject.active = false;
                            NUI.it_jetpack.gameObject.active = false;
                            NUI.it_shotgun.gameObject.active = false;
                        }
                        // The XEV flags are refreshed first, then the initial checks are added in
                        // this order. EV_rebuild_walls_and_holes is added only when a checkpoint
                        // is in use, and EV_check_ENES_EYE only on levels without a hero.
                        check_XEV();
                        EV.add_EV("EV_AI_end");
                        EV.add_EV("EV_show_aims");
                        EV.add_EV("EV_check_gates");
                        EV.add_EV("EV_check_hiders");
                        EV.add_EV("EV_box_shuffle_content");
                        if (PL.use_checkpoint)
                            EV.add_EV("EV_rebuild_walls_and_holes");
                        EV.add_EV("EV_check_burning_place");
                        EV.add_EV("EV_check_triggers");
                        EV.add_EV("EV_fade_off");
                        EV.add_EV("EV_check_mines_visible");
                        if (!level.heroS) EV.add_EV("EV_check_ENES_EYE");
                        EV.add_EV("EV_set_sound_old_stat");
                    }
                }
            }
            // In cinematic mode a turn starts on its own each time EV.EVS empties; otherwise turns
            // start from player input in control_hero.
            if (!level.cinematic_mod)
                control_hero();
            else
            {
                if (EV.EVS.Count == 0)
                    start_turn();
            }
        }
        else
        {
            prepare_level_request--;
            if (prepare_level_request == 0)
            {
                prepare_level();
            }
        }
    }

    void hide_share_objs()
    {
        share_objs.copter_big.gameObject.active = false;
    }

    /// <summary>
    /// Unloads the current level scene if one is loaded and shows the main menu. EV_fade_off is
    /// added only when it is not already present, so repeated calls add a single fade.
    /// </summary>
    public void goto_main_menu()
    {
        GP.hide_attack_buttons();
        NUI.tutor_item.gameObject.active = false;
        prepare_main_menu();
        if (level.lvl)
            Application.UnloadLevel(level.name);
        share_objs.jelly_wave.active = false;
        if (!EV.EV_exist("EV_fade_off"))
            EV.add_EV("EV_fade_off");
        NUI.show_group("main_menu");
    }

    /// <summary>
    /// Works out the next scene from the current name, then either loads it or returns to the main
    /// menu. Example: lvl_7 gives lvl_8. If the rest of the name is not a number, curLVL stays 0
    /// and the result is lvl_0.
    /// </summary>
    public void load_next_level()
    {
        string num_text = level.name.Replace("lvl_", string.Empty);
        int curLVL = 0;
        if (int.TryParse(num_text, out curLVL))
            curLVL++;
        string tname = "lvl_" + curLVL.ToString();
        print(tname);
        bool open_new_lab = false;
        bool need_to_collect = false;
        // The menu is used instead when the scene cannot be loaded, when daily is still closed and
        // the next number passes daily_open_after_level in group 0, or when a victim_block entry
        // for the next level exceeds the saved NPC count.
        if (!Application.CanStreamedLevelBeLoaded(tname))
        {
            need_to_collect = true;
        }
        if (!PL.daily_open && curLVL > PL.daily_open_after_level && PL.cur_levels_group == 0)
        {
            need_to_collect = true;
        }
        // calculate_saved_npc_count runs before the victim_block comparison below, which reads
        // PL.saved_npc_count.
        NUI.calculate_saved_npc_count();
        if (!need_to_collect)
            foreach (_levels_group SS in GAME.levels_group)
            {
                // Only the first 25 slots of each group are read, so levels and victim_block need
                // at least 25 entries. A slot blocks when its victim_block is positive and above
                // the saved count, for example 12 against 9; EV_open_lab is then added after the
                // menu is shown.
                for (int j = 0; j < 25; j++)
                {
                    if (SS.levels[j] == tname && SS.victim_block[j] > 0 && SS.victim_block[j] > PL.saved_npc_count)
                    {
                        need_to_collect = true;
                        open_new_lab = true;
                        break;
                    }
                }
                if (need_to_collect) break;
            }
        if (!need_to_collect)
        {
            bool found = false;
            // The group that lists the next level becomes PL.cur_levels_group; when no group lists
            // it, the current group is kept.
            for (int i = 0; i < GAME.levels_group.Length && !found; i++)
                for (int j = 0; j < 25; j++)
                    if (GAME.levels_group[i].levels[j] == tname)
                    {
                        PL.cur_levels_group = i;
                        found = true;
                        break;
                    }
            load_level(tname);
        }
        else
        {
            goto_main_menu();
            if (open_new_lab) EV.add_EV("EV_open_lab");
        }
    }

    public void restart_level()
    {
        load_level(G.GAME.level.name);
    }

    /// <summary>
    /// Replaces EV.EVS with a new list, dropping anything still pending, then adds a fade and the
    /// load of NAME; load_level_go keeps level.name when the name is empty. When
    /// start_from_first_lvl is set, the fade in is skipped and a fade out is added after the load.
    /// </summary>
    public void load_level(string NAME)
    {
        GP.start_waitinh_next_nui_group();
        if (NAME != string.Empty)
            play_sound("copter_start");
        EV.EVS = new List<events._events>();
        if (!PL.start_from_first_lvl)
            EV.add_EV("EV_fade_on");
        EV.add_EV_load_level(NAME);
        if (PL.start_from_first_lvl)
            EV.add_EV("EV_fade_off");
    }

    /// <summary>
    /// Performs the scene switch. The string "null" is ignored, an empty name keeps the current
    /// level.name, and a non-empty name also calls PL.clear_local. The old level scene is unloaded,
    /// the object and event lists are reset and the new scene is loaded additively. prepare_level
    /// is then scheduled two frames later through prepare_level_request.
    /// </summary>
    public void load_level_go(string NAME)
    {
        if (NAME != "null")
        {
            if (NAME != string.Empty)
                PL.clear_local();
            hide_share_objs();
            EV.EVS = new List<events._events>();
            level.OBJS = new List<obj>();
            level.FOBJS = new List<Fobj>();
            share_objs.jelly_wave.active = false;
            if (level.lvl)
                Application.UnloadLevel(level.name);
            if (NAME != string.Empty)
                level.name = NAME;
            // start_from_first_lvl forces lvl_1 and is cleared before SL.save_sets is called, so
            // the forced start happens once.
            if (PL.start_from_first_lvl)
            {
                level.name = "lvl_1";
                PL.start_from_first_lvl = false;
                SL.save_sets();
            }
            Application.LoadLevelAdditive(level.name);
            clear_level();
            prepare_level_request = 2;
        }
    }



    /// <summary>
    /// Adds one full turn: AI start, movement, then the follow-up checks, each optional check only
    /// when its XEV flag is set. The burning-place check is added both before and after EV_AI_end.
    /// It also clears the per-turn flags and calls GP.hide_attack_buttons.
    /// </summary>
    void start_turn()
    {
        EV.after_mines_check_hiders = false;
        EV.after_mines_check_aims = false;
        GP.hide_attack_buttons();
        // Clearing this lets control_hero test once more whether the controllable enemy is boxed
        // in.
        eye_move_block_check = false;
        if (level.cinematic_mod)
            EV.add_EV("EV_pause");//но не на старте
        EV.add_EV("EV_AI_start");
        if (level.XEV_BURNING_PLACE)
            EV.add_EV("EV_start_burning_place");
        EV.add_EV("EV_move");
        if (level.XEV_BURNING_PLACE)
            EV.add_EV("EV_check_burning_place");
        if (level.XEV_ALL_BNG_ON_DEATH)
            EV.add_EV("EV_check_burning");
        if (level.XEV_HIDERS)
            EV.add_EV("EV_check_hiders");
        EV.add_EV("EV_AI_end");
        EV.add_EV("EV_check_gates");
        if (level.XEV_BURNING_PLACE)
            EV.add_EV("EV_check_burning_place");
        EV.add_EV("EV_check_EPoint_targets");
        EV.add_EV("EV_check_hiden_ene");
        EV.add_EV("EV_check_broken_places");
        if (level.XEV_TRIGGERS)
            EV.add_EV("EV_check_triggers");
        EV.add_EV("EV_show_aims");
        EV.add_EV("EV_checkpoints");
        if (GAME.level.lvl && GAME.level.lvl.is_daily) EV.add_EV("EV_dailypoints");
        if (level.XEV_MINES)
            EV.add_EV("EV_check_mines_visible");
        EV.add_EV("EV_Invoke_lvl_special");
    }

    /// <summary>
    /// Removes entries whose Unity object has been destroyed, relying on Unity's overloaded == that
    /// treats destroyed objects as null. Positions are rounded to cells with no range check, so
    /// they must fall inside the grid; the same holds for the other grid_* methods here.
    /// </summary>
    public void grid_clear_obj(Vector3 pos)
    {
        int XI = Mathf.RoundToInt(pos.x);
        int ZI = Mathf.RoundToInt(pos.z);
        level.grid[XI, ZI].objs.RemoveAll(o => o == null);//очистка от неуничтоженных объектов
    }

    public void grid_remove_obj(Vector3 pos, obj OBJ)
    {
        int XI = Mathf.RoundToInt(pos.x);
        int ZI = Mathf.RoundToInt(pos.z);
        level.grid[XI, ZI].objs.Remove(OBJ);
    }
    public void grid_remove_Fobj(Vector3 pos, Fobj FOBJ)
    {
        int XI = Mathf.RoundToInt(pos.x);
        int ZI = Mathf.RoundToInt(pos.z);
        level.grid[XI, ZI].Fobjs.Remove(FOBJ);
    }

    /// <summary>
    /// OBJ is added only if the cell does not already list it, so repeated adds leave one entry.
    /// </summary>
    public void grid_add_obj(Vector3 pos, obj OBJ)
    {
        int XI = Mathf.RoundToInt(pos.x);
        int ZI = Mathf.RoundToInt(pos.z);
        if (!level.grid[XI, ZI].objs.Contains(OBJ))
            level.grid[XI, ZI].objs.Add(OBJ);
    }
    public void grid_add_Fobj(Vector3 pos, Fobj FOBJ)
    {
        int XI = Mathf.RoundToInt(pos.x);
        int ZI = Mathf.RoundToInt(pos.z);
        if (!level.grid[XI, ZI].Fobjs.Contains(FOBJ))
            level.grid[XI, ZI].Fobjs.Add(FOBJ);
    }

    /// <summary>
    /// A move within the same cell removes and re-adds OBJ, leaving one entry. An object not listed
    /// at pos_from is simply added at pos_to.
    /// </summary>
    public void grid_move_obj(Vector3 pos_from, Vector3 pos_to, obj OBJ)
    {
        int XI = Mathf.RoundToInt(pos_from.x);
        int ZI = Mathf.RoundToInt(pos_from.z);
        level.grid[XI, ZI].objs.Remove(OBJ);
        XI = Mathf.RoundToInt(pos_to.x);
        ZI = Mathf.RoundToInt(pos_to.z);
        if (!level.grid[XI, ZI].objs.Contains(OBJ))
            level.grid[XI, ZI].objs.Add(OBJ);
    }

    /// <summary>
    /// Ignored while EV.EVS has entries, so the item cannot change during a turn.
    /// </summary>
    public void select_hero_item_if_no_ev(string NAME)
    {
        if (EV.EVS.Count == 0)
            select_hero_item(NAME);
    }

    public void select_hero_item(string NAME)
    {
        int I = level.heroS.item_I(NAME);
        select_hero_item(I);
    }

    /// <summary>
    /// Plays the item's select sound, which is suppressed if the same clip started less than 0.1 s
    /// ago. It then makes the item current and sets the hero's switch_stretch to 1.
    /// </summary>
    public void select_hero_item(int I)
    {
        GP.hide_attack_buttons();
        if (GAME.level.heroS.items[I].select_sound != string.Empty)
            GAME.play_sound(GAME.level.heroS.items[I].select_sound, false, false);
        set_hero_item(I);
        level.heroO.switch_stretch = 1f;
    }

    /// <summary>
    /// use_last_pos makes the next prepare_level restore the saved daily position and items.
    /// </summary>
    public void hero_continue_daily()
    {
        PL.use_last_pos = true;
        GAME.load_level(string.Empty);
    }

    /// <summary>
    /// Offers a daily continue once per run, and only when an ad is ready and the saved position
    /// has z above 10; otherwise it shows the death screen or an ad. With checkpoints locked,
    /// show_culldown is decremented first, and the ad plays only when the value is 0 afterwards. So
    /// 2 becomes 1 and shows the screen, 1 becomes 0 and shows the ad, and 0 stays 0 and shows the
    /// ad.
    /// </summary>
    public void hero_dead()
    {
        NUI.show_group(string.Empty);
        if (level.lvl.is_daily && !level.lvl.daily_continue && Uads.adv_ready() && PL.last_pos.z > 10)
        {
            level.lvl.daily_continue = true;
            EV.add_EV("EV_show_continue_daily");
        }
        else
        {
            if (!PL.unlock_checkpoints && AdMob.show_culldown > 0) AdMob.show_culldown--;
            if (PL.unlock_checkpoints || (!PL.unlock_checkpoints && AdMob.show_culldown > 0))
                EV.add_EV("EV_show_dead_screen");
            else
                EV.add_EV("EV_show_dead_ad");
        }
    }

    /// <summary>
    /// Handles one frame of player control, and only once the post-load pass is done, EV.EVS is
    /// empty and the game_level group is showing. Without a hero, it drives the level's
    /// controllable enemy instead.
    /// </summary>
    void control_hero()
    {
        if (first_end_phase == 0 & EV.EVS.Count == 0 && NUI.cur_group == "game_level")
        {
            obj hero = level.heroO;
            if (!hero && GAME.level.lvl.controlable_ene)
            {
                hero = this.level.lvl.controlable_ene;
                //-проверка если ЭнТс какбы упёрся кудато
                if (!eye_move_block_check)
                {
                    eye_move_block_check = true;
                    int block_co = 0;
                    bool npc_move_find = false;
                    obj chk_obj = GAME.get_obj(this.level.lvl.controlable_ene.Vto + new Vector3(1, 0, 0), null);
                    if (chk_obj && !chk_obj.moveable)
                    {
                        block_co++; if (chk_obj.npc < 0) npc_move_find = true;
                    }
                    chk_obj = GAME.get_obj(this.level.lvl.controlable_ene.Vto + new Vector3(-1, 0, 0), null);
                    if (chk_obj && !chk_obj.moveable)
                    {
                        block_co++; if (chk_obj.npc < 0) npc_move_find = true;
                    }
                    chk_obj = GAME.get_obj(this.level.lvl.controlable_ene.Vto + new Vector3(0, 0, 1), null);
                    if (chk_obj && !chk_obj.moveable)
                    {
                        block_co++; if (chk_obj.npc < 0) npc_move_find = true;
                    }
                    chk_obj = GAME.get_obj(this.level.lvl.controlable_ene.Vto + new Vector3(0, 0, -1), null);
                    if (chk_obj && !chk_obj.moveable)
                    {
                        block_co++; if (chk_obj.npc < 0) npc_move_find = true;
                    }
                    if (block_co == 4 && npc_move_find) start_turn();
                }
            }
            if (hero)
            {
                // A move is tried when JS.press is set or JS.hold2 exceeds 0.15. The step is one
                // cell along JS.arrow and is refused when check_Vto reports a block or the cell is
                // off the grid. check_Vto may push, swap or collect what is there before Vto is
                // set.
                if (JS.press || JS.hold2 > 0.15f)
                {
                    if (!check_Vto(hero, hero.Vfrom + JS.arrow) && !out_of_world(hero.Vfrom + JS.arrow))
                    {
                        hero.Vto = hero.Vfrom + JS.arrow;
                        grid_move_obj(hero.Vfrom, hero.Vto, hero);
                        start_turn();
                    }
                }
                GP.check_pause();
                if (level.heroS)
                {
                    GP.check_switch_item();
                    GP.check_attak();
                }
                // A tap or click attacks only when the ray from the pointer hits the transform of
                // one of the chain parts of the current item's aim.
                if (JS.press_real > 0 && level.heroS)
                {
                    JS.press_real = 0;
                    RaycastHit hit = new RaycastHit();
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    Physics.Raycast(ray, out hit, 100.0f);
                    foreach (aim._chain C in level.heroS.items[level.heroS.cur_item].AIM.chain)
                    {
                        foreach (aim._chain_part P in C.GO)
                        {
                            if (hit.transform == P.T)
                            {
                                start_hero_attak(hit.transform.position);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The jetpack sets skip_AI_start first. The attack entry is added before start_turn's entries,
    /// and then Start is called on every aim.
    /// </summary>
    public void start_hero_attak(Vector3 pos)
    {
        if (level.heroS.items[level.heroS.cur_item].name == "jetpack")
            skip_AI_start = true;
        EV.add_EV_hero_attak(pos);
        start_turn();
        hide_aims();
    }

    /// <summary>
    /// Hides every item's aim, then shows the new item's aim only while EV.EVS is empty, so aims
    /// appear only between turns.
    /// </summary>
    public void set_hero_item(int IT)
    {
        level.heroS.cur_item = IT;
        foreach (hero._item I in level.heroS.items)
        {
            if (I.AIM)
                I.AIM.gameObject.active = false;
        }
        if (level.heroS.items[level.heroS.cur_item].AIM & EV.EVS.Count == 0)
            level.heroS.items[level.heroS.cur_item].AIM.show_aim();
        level.heroS.update_indicators();
    }

    /// <summary>
    /// Steps through the items in direction to, wrapping at both ends, and selects the first one
    /// that is enabled with a count above 0; the current item itself is not re-tested. Example:
    /// with 4 items, current 3 and to = 1, slots 0, 1 and 2 are tried in order. When no item
    /// qualifies, nothing changes.
    /// </summary>
    public void change_hero_item(int to)
    {
        int ii = level.heroS.cur_item;
        for (int i = 1; i < GAME.level.heroS.items.Count; i++)
        {
            ii += to;
            if (ii < 0)
                ii = GAME.level.heroS.items.Count - 1;
            if (ii > GAME.level.heroS.items.Count - 1)
                ii = 0;
            if (level.heroS.items[ii].enable && level.heroS.items[ii].count > 0)
            {
                select_hero_item(ii);
                break;
            }
        }
    }

    public void hide_aims()
    {
        foreach (aim A in level.AIMS)
            A.Start();
    }

    /// <summary>
    /// Camera follow runs after all Update work. The camera root eases toward the controllable
    /// enemy if the level has one, otherwise toward a living hero, closing 5 × deltaTime of the gap
    /// per frame (about 8% at 60 fps). Following pauses in cinematic mode, while the first EV.EVS
    /// entry has hold_cam set, and on the daily finish screen.
    /// </summary>
    void LateUpdate()
    {
        bool hold_cam = false;
        if (level.cinematic_mod) hold_cam = true;
        else
        {
            if (EV.EVS.Count > 0) hold_cam = EV.EVS[0].hold_cam;
            if (!hold_cam && NUI.cur_group == "fin_daily_screen") hold_cam = true;
        }
        if (!hold_cam)
        {
            if (GAME.level.lvl && GAME.level.lvl.controlable_ene)
                CamRoot.position = Vector3.Lerp(CamRoot.position, GAME.level.lvl.controlable_ene.Vto, Time.deltaTime * 5f);
            else if (level.heroO && level.heroO.life > 0)
                CamRoot.position = Vector3.Lerp(CamRoot.position, level.heroO.Vto, Time.deltaTime * 5f);
        }
        // Shake moves the camera's local x and z by random amounts up to cam_shake around a fixed
        // height of 25, easing toward them at 10 × deltaTime while cam_shake decays.
        if (cam_shake > 0)
        {
            cam_shake = Mathf.Clamp(cam_shake - Time.deltaTime * 2f, 0f, 1.25f);
            Cam.transform.localPosition = Vector3.Lerp(
                Cam.transform.localPosition,
                new Vector3(Random.Range(-1f, 1f) * cam_shake, 25, Random.Range(-1f, 1f) * cam_shake),
                Time.deltaTime * 10f);
        }
    }

    /// <summary>
    /// Returns true when OBJ may not enter Vto, and false when the cell is free or has been made
    /// free. Along the way it can collect a pickup for the hero, push a moveable object one cell
    /// further, drop a ground block into a hole, or swap a blocker into OBJ's old cell, updating
    /// the grid entries as it goes.
    /// </summary>
    public bool check_Vto(obj OBJ, Vector3 Vto)//obj OBJ -кто проверяет, если проверяет герой то можно толкать жертву
    {
        obj o = get_obj(Vto, OBJ);
        if (o)
        {
            //-только для героя
            if (level.heroS && level.heroS.victims.Contains(OBJ))
            {
                // When OBJ is itself one of the hero's victims, it is blocked by any victim listed
                // before it in victims.
                foreach (obj OV in level.heroS.victims)
                {
                    if (OV == o) return true;
                    if (OV == OBJ) break;
                }
            }

            if (o && level.heroO == OBJ)//герой себя не проверяет!-ни розовый куб, ни желе
            {
                // Walking into a door destroys the door and sets hit_door; the move itself is
                // still allowed.
                if (o.name == "door")
                {
                    o.life = 0;
                    grid_remove_obj(o.transform.position, o);
                    level.OBJS.Remove(o);
                    Destroy(o.gameObject);
                    G.GAME.level.heroS.hit_door = true;
                    return false;
                }
                else if (o.name == "shotgun_powerUP")
                {
                    // A shotgun powerup on top of an existing one adds 2 to modifer_count, while a
                    // first one sets it to 2; add_item_count is then called with 10.
                    if (level.heroS.items[0].modifer == "shotgun_powerUP")
                        level.heroS.items[0].modifer_count += 2;
                    else
                        level.heroS.items[0].modifer_count = 2;
                    level.heroS.add_item_count("shotgun", 10);
                    level.heroS.items[0].modifer = "shotgun_powerUP";
                    level.heroS.update_indicators();
                    add_effect("add_shotgun_powerUP", o.transform.position + new Vector3(0, 1, 0), 1);
                    add_effect("add_plus", o.transform.position + new Vector3(-0.45f, 1.1f, 0), 1);
                    o.life = 0;
                    grid_remove_obj(o.transform.position, o);
                    level.OBJS.Remove(o);
                    Destroy(o.gameObject);
                    return false;
                }
                else if (o.name == "grenade_powerUP")
                {
                    if (level.heroS.items[1].modifer == "grenade_powerUP")
                        level.heroS.items[1].modifer_count += 2;
                    else
                        level.heroS.items[1].modifer_count = 2;
                    int I = level.heroS.item_I("grenade");
                    level.heroS.items[I].enable = true;
                    level.heroS.add_item_count("grenade", 0);
                    level.heroS.items[1].modifer = "grenade_powerUP";
                    level.heroS.update_indicators();
                    add_effect("add_grenade_powerUP", o.transform.position + new Vector3(0, 1, 0), 1);
                    add_effect("add_plus", o.transform.position + new Vector3(-0.45f, 1.1f, 0), 1);
                    o.life = 0;
                    grid_remove_obj(o.transform.position, o);
                    level.OBJS.Remove(o);
                    Destroy(o.gameObject);
                    return false;
                }
                else if (o.name == "grenade")
                {
                    // A pickup with a condition (grenade or jetpack below maxcount, shotgun not
                    // yet enabled, health below max_life) falls through to the push and block
                    // rules below when the condition fails. The item then stays where it is,
                    // acting as an obstacle or as a pushable object.
                    int IN = level.heroS.item_I("grenade");
                    if (level.heroS.items[IN].count < level.heroS.items[IN].maxcount)
                    {
                        add_effect("add_grenade", o.transform.position + new Vector3(0, 1, 0), 1);
                        add_effect("add_plus", o.transform.position + new Vector3(-0.45f, 1.1f, 0), 1);
                        level.heroS.items[IN].enable = true;
                        GAME.level.heroS.add_item_count("grenade", 1);
                        grid_remove_obj(o.transform.position, o);
                        level.OBJS.Remove(o);
                        o.life = 0;
                        Destroy(o.gameObject);
                        return false;
                    }
                }
                else if (o.name == "jetpack")
                {
                    int IN = level.heroS.item_I("jetpack");
                    if (!level.heroS.items[IN].enable || level.heroS.items[IN].count < level.heroS.items[IN].maxcount)
                    {
                        add_effect("add_jetpack", o.transform.position + new Vector3(0, 1, 0), 1);
                        add_effect("add_plus", o.transform.position + new Vector3(-0.45f, 1.1f, 0), 1);
                        level.heroS.items[IN].enable = true;
                        GAME.level.heroS.add_item_count("jetpack", 1);
                        grid_remove_obj(o.transform.position, o);
                        level.OBJS.Remove(o);
                        o.life = 0;
                        Destroy(o.gameObject);
                        return false;
                    }
                }
                else if (o.name == "shotgun")
                {
                    int IN = level.heroS.item_I("shotgun");
                    if (!level.heroS.items[IN].enable)
                    {
                        add_effect("add_shotgun", o.transform.position + new Vector3(0, 1, 0), 1);
                        add_effect("add_plus", o.transform.position + new Vector3(-0.45f, 1.1f, 0), 1);
                        level.heroS.items[IN].enable = true;
                        GAME.level.heroS.add_item_count("shotgun", 10);
                        grid_remove_obj(o.transform.position, o);
                        level.OBJS.Remove(o);
                        o.life = 0;
                        Destroy(o.gameObject);
                        return false;
                    }
                }
                else if (o.name == "health" && level.heroO.life < level.heroS.max_life)
                {
                    add_effect("add_health", o.transform.position + new Vector3(0, 1, 0), 1);
                    add_effect("add_plus", o.transform.position + new Vector3(-0.45f, 1.1f, 0), 1);
                    level.heroO.life++;
                    grid_remove_obj(o.transform.position, o);
                    level.OBJS.Remove(o);
                    o.life = 0;
                    Destroy(o.gameObject);
                    return false;
                }
                else if (o.name == "coin")
                {
                    // The coin is recorded by its start position and its scene name before it is
                    // destroyed.
                    PL.add_coin(o.Vstart, o.gameObject.scene.name);
                    add_effect("add_coin", o.transform.position + new Vector3(0, 1, 0), 1);
                    add_effect("add_plus", o.transform.position + new Vector3(-0.45f, 1.1f, 0), 1);
                    grid_remove_obj(o.transform.position, o);
                    level.OBJS.Remove(o);
                    o.life = 0;
                    Destroy(o.gameObject);
                    return false;
                }
            }

            // Pushing applies to a moveable object that is standing still, or to any moveable
            // victim of the hero. next is the step direction: OBJ at (3,0,3) moving to (4,0,3)
            // gives next (1,0,0), and o2 is whatever stands at o.Vto + next.
            if ((o.moveable && o.Vto == o.Vfrom) || (o.moveable && level.heroS && level.heroS.victims.Contains(o)))
            {
                Vector3 next = Vto - OBJ.Vfrom;
                obj o2 = get_obj(o.Vto + next, o);
                o.skip_this_AI = true;
                // A ground block pushed onto a hole moves into it and gets ground_block_activate
                // set; the mover is let through.
                if (o.name == "ground_block" && o2 && o2.name == "hole")
                {
                    grid_remove_obj(o.Vfrom, o);
                    grid_remove_obj(o.Vto, o);
                    o.Vto = Vto + next;
                    o.Vfrom = o.transform.position;
                    if (o.npc == 0)
                        GAME.play_sound("move_obj", false, true);
                    grid_remove_obj(o.Vto, o);
                    grid_add_obj(o.Vto, o);
                    o.ground_block_activate = true;
                    return false;
                }
                // If o cannot be pushed on (something beyond it, off the grid, an NPC, or the
                // hero's victim), o takes OBJ's old cell. When the mover is the controlled unit
                // and o is not its victim, that swap happens only with JS.press set or
                // use_move_hold off; otherwise true is returned.
                if (o2 || (OBJ == level.heroO && level.heroS.victims.Contains(o)) || GAME.out_of_world(o.Vto + next) ||  o.npc!=0)
                {
                    obj TO = level.heroO;
                    if (GAME.level.lvl.controlable_ene) TO = GAME.level.lvl.controlable_ene;
                    if ((OBJ == TO && level.heroS && level.heroS.victims.Contains(o)) || (OBJ == TO && JS.press) || (OBJ != TO || !PL.use_move_hold))
                    {
                        grid_remove_obj(o.Vfrom, o);
                        grid_remove_obj(o.Vto, o);
                        o.Vto = OBJ.Vfrom;
                        o.Vfrom = o.transform.position;
                        if (o.npc == 0)
                            GAME.play_sound("move_obj", false, true);
                        if (OBJ == TO && level.heroS && level.heroS.victims.Contains(o))
                        {
                            // The swapped victim moves to the front of victims, which the ordering
                            // check at the top of this method reads.
                            level.heroS.victims.Remove(o);
                            level.heroS.victims.Insert(0, o);
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // Nothing stands beyond o, so o slides one more cell, to Vto + next.
                    grid_remove_obj(o.Vfrom, o);
                    grid_remove_obj(o.Vto, o);
                    o.Vto = Vto + next;
                    o.Vfrom = o.transform.position;
                    if (o.npc == 0)
                        GAME.play_sound("move_obj", false, true);
                }
                // Removing and then adding leaves o listed exactly once in its new cell, even if
                // it was already there.
                grid_remove_obj(o.Vto, o);
                grid_add_obj(o.Vto, o);
                return false;
            }
            // A non-moveable occupant, or a moveable one that is already moving and is not a
            // victim, blocks the move.
            return true;
        }
        // No visible occupant other than OBJ, or a Vto off the grid, gives false; control_hero
        // tests out_of_world separately.
        return false;
    }

    /// <summary>
    /// Rounds each axis half away from zero by adding or subtracting 0.5 and truncating: 2.5 gives
    /// 3, -2.5 gives -3, 1.4 gives 1 and -1.4 gives -1. Mathf.RoundToInt, used by the grid methods,
    /// rounds halves to even instead (2.5 gives 2).
    /// </summary>
    public static Vector3 grid_pos(Vector3 pos)
    {
        float A = 0.5f;
        if (pos.x < 0f)
        {
            A = -0.5f;
        }
        float x = (int)(pos.x + A);
        A = 0.5f;
        if (pos.y < 0f)
        {
            A = -0.5f;
        }
        float y = (int)(pos.y + A);
        A = 0.5f;
        if (pos.z < 0f)
        {
            A = -0.5f;
        }
        float z = (int)(pos.z + A);
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// cod adds 133 and decod subtracts it, so decod(cod(x)) returns x; cod(5) is 138. Near
    /// int.MaxValue the addition wraps in the default unchecked context, and the round trip still
    /// returns x.
    /// </summary>
    public static int cod(int I)
    {
        return I + 133;
    }

    public static int decod(int I)
    {
        return I - 133;
    }

    /// <summary>
    /// Looks up the clip by name and plays it on the first idle source in audio.Asource at volume
    /// V. If every source is busy or no clip has that name, nothing plays. Pitch is left at
    /// whatever the source last used.
    /// </summary>
    public void play_sound_volume(string name, float V)
    {
        if (G.PL.enable_sound)
            foreach (AudioClip F in audio.Aclip)
            {
                if (F.name == name)
                {
                    foreach (AudioSource A in audio.Asource)
                    {
                        if (!A.isPlaying)
                        {
                            A.clip = F;
                            A.Play();
                            A.volume = V;
                            return;
                        }
                    }
                    return;
                }
            }
    }

    /// <summary>
    /// Plays with overlap allowed and at normal pitch.
    /// </summary>
    public void play_sound(string name)
    {
        play_sound(name, true, false);
    }

    /// <summary>
    /// Plays the given clip on the first idle source at volume and pitch 1; nothing plays when all
    /// sources are busy or sound is off.
    /// </summary>
    public void play_AC(AudioClip AC)
    {
        if (G.PL.enable_sound)
        {
            foreach (AudioSource A in audio.Asource)
            {
                if (!A.isPlaying)
                {
                    A.clip = AC;
                    A.Play();
                    A.volume = 1f;
                    A.pitch = 1.0f;
                    return;
                }
            }
        }
        return;
    }

    /// <summary>
    /// With multiplay false, the same clip started on any source less than 0.1 s ago suppresses the
    /// new one, so several calls in one frame give one sound. randomize_speed picks a pitch between
    /// 0.9 and 1.1; otherwise pitch is reset to 1, because sources are reused.
    /// </summary>
    public void play_sound(string name,bool multiplay,bool randomize_speed = false)
    {
        if (G.PL.enable_sound)
        {
            bool can_play = true;
            if (!multiplay)
            {
                foreach (AudioSource A in audio.Asource)
                    if (A.isPlaying && A.clip.name == name && A.time < 0.1f)
                    {
                        can_play = false;
                        break;
                    }
            }
            if (can_play)
            {
                foreach (AudioClip F in audio.Aclip)
                {
                    if (F.name == name)
                    {
                        foreach (AudioSource A in audio.Asource)
                        {
                            if (!A.isPlaying)
                            {
                                A.clip = F;
                                A.Play();
                                A.volume = 1f;
                                if (randomize_speed) A.pitch = Random.Range(0.9f, 1.1f);
                                else A.pitch = 1f;
                                return;
                            }
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the first pooled ParticleSystem with this name to pos and emits count particles there.
    /// Null or destroyed entries are skipped, and an unknown name does nothing.
    /// </summary>
    public void add_effect(string name, Vector3 pos,int count = 1)
    {
        foreach (ParticleSystem P in effects)
        {
            if (P && P.name == name)
            {
                P.transform.position = pos;
                P.Emit(count);
                return;
            }
        }
    }

    /// <summary>
    /// Instantiates the first GameObject in ed.objects with this name at pos, parents it under the
    /// current level root and enters it in the cell that pos rounds to. Returns null when nothing
    /// matches. The prefab must carry an obj component.
    /// </summary>
    public GameObject add_obj(string name, Vector3 pos)
    {
        foreach (GameObject GO in ed.objects)
        {
            if (GO && GO.name == name)
            {
                GameObject NGO = Instantiate(GO, pos, Quaternion.identity) as GameObject;
                NGO.transform.parent = GAME.level.lvl.transform;
                NGO.GetComponent<obj>().pos2(pos);
                grid_add_obj(pos, NGO.GetComponent<obj>());
                return NGO;
            }
        }
        return null;
    }

    /// <summary>
    /// Snaps a direction to one of four unit steps, testing +x, then -x, then +z against a 0.7
    /// threshold. Anything else, including a zero vector or a diagonal such as (0.6,0,0.6), gives
    /// (0,0,-1).
    /// </summary>
    public static Vector3 get_arrow(Vector3 MoveDir)
    {
        Vector3 arrow = new Vector3();
        if (MoveDir.x > 0.7f)
            arrow = new Vector3(1, 0, 0);
        else
        if (MoveDir.x < -0.7f)
            arrow = new Vector3(-1, 0, 0);
        else
        if (MoveDir.z > 0.7f)
            arrow = new Vector3(0, 0, 1);
        else
            arrow = new Vector3(0, 0, -1);
        return arrow;
    }

    /// <summary>
    /// Returns the first object in the cell that is not exclude and not hide_from_get_obj, or null
    /// off the grid or when nothing qualifies. A destroyed entry met on the way is removed, and the
    /// lookup restarts; the loop is left right after the removal, so the list is not iterated after
    /// it changes.
    /// </summary>
    public obj get_obj(Vector3 pos, obj exclude = null)
    {
        int XI = Mathf.RoundToInt(pos.x);
        int ZI = Mathf.RoundToInt(pos.z);
        if (XI > -1 & XI < level.grid.GetLength(0) & ZI > -1 & ZI < level.grid.GetLength(1))
        {
            if (level.grid[XI, ZI].objs.Count > 0)
            {
                foreach (obj O in level.grid[XI, ZI].objs)
                    if (O != exclude && !O.hide_from_get_obj)
                    {
                        if (O)
                            return O;
                        else
                        {
                            level.grid[XI, ZI].objs.Remove(O);
                            return get_obj(pos, exclude);
                        }
                    }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first Fobj in the cell other than exclude, or null off the grid; unlike get_obj,
    /// it applies no hidden filter and no cleanup.
    /// </summary>
    public Fobj get_Fobj(Vector3 pos, obj exclude = null)
    {
        int XI = Mathf.RoundToInt(pos.x);
        int ZI = Mathf.RoundToInt(pos.z);
        if (XI > -1 & XI < level.grid.GetLength(0) & ZI > -1 & ZI < level.grid.GetLength(1))
        {
            if (level.grid[XI, ZI].Fobjs.Count > 0)
            {
                foreach (Fobj O in level.grid[XI, ZI].Fobjs)
                    if (O != exclude)
                    {
                        return O;
                    }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same rounding as the grid lookups, so x and z count as inside when they round into
    /// 0..width-1 and 0..depth-1. With a width of 10, x = 9.4 is inside, 9.5 rounds to 10 and is
    /// outside, and -0.5 rounds to 0 and is inside.
    /// </summary>
    public bool out_of_world(Vector3 pos)
    {
        int XI = Mathf.RoundToInt(pos.x);
        int ZI = Mathf.RoundToInt(pos.z);
        if (XI > -1 & XI < level.grid.GetLength(0) & ZI > -1 & ZI < level.grid.GetLength(1))
            return false;
        return true;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so dir is 0 to 3 and each of the
    /// four steps is equally likely.
    /// </summary>
    public static Vector3 rnd_arrow()
    {
        Vector3 arrow = new Vector3();
        int dir = Random.Range(0, 4);
        if (dir == 0)
            arrow = new Vector3(1, 0, 0);
        if (dir == 1)
            arrow = new Vector3(-1, 0, 0);
        if (dir == 2)
            arrow = new Vector3(0, 0, 1);
        if (dir == 3)
            arrow = new Vector3(0, 0, -1);
        return arrow;
    }

    /// <summary>
    /// Daily levels go straight to the daily finish screen; other levels go through
    /// PL.check_rate_before_fin_screen.
    /// </summary>
    public void fin_level()
    {
        if (level.lvl.is_daily)
            NUI.show_group("fin_daily_screen");
        else
            PL.check_rate_before_fin_screen();
    }

    /// <summary>
    /// Saves the daily result, then applies the same cooldown rule as hero_dead: the main-menu ad
    /// plays only when checkpoints are locked and show_culldown is 0 after the decrement.
    /// </summary>
    public void fin_daily()
    {
        SL.save_cur_daily();
        if (!PL.unlock_checkpoints && AdMob.show_culldown > 0) AdMob.show_culldown--;
        if (PL.unlock_checkpoints || (!PL.unlock_checkpoints && AdMob.show_culldown > 0))
        {
        }
        else
        {
            AdMob.show_ad("main_menu");
        }
    }

    /// <summary>
    /// Seeds Unity's random generator from the clock; the cast to int keeps the low 32 bits of the
    /// tick count.
    /// </summary>
    public void reset_random()
    {
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
    }

    /// <summary>
    /// Asource is the pool of sources that the play_* methods reuse. Aclip is searched by name, and
    /// the first matching clip is used. ambient is faded in Update up to max_ambient_volume.
    /// </summary>
    [System.Serializable]
    public class _audio
    {
        public bool cutscene_ambient;
        public List<AudioClip> Aclip = new List<AudioClip>();
        public List<GameObject> GO = new List<GameObject>();
        public AudioSource ambient;
        public AudioSource[] Asource;
        public float max_ambient_volume = 1f;
    }
    [System.Serializable]
    public class _curves
    {
        public AnimationCurve phase_go;
        public AnimationCurve phase_go_ene;
        public AnimationCurve phase_veloc;
        public AnimationCurve phase_obj_from_box;
        public AnimationCurve copter_evacuation_x;
        public AnimationCurve copter_evacuation_z;
        public AnimationCurve sucker_jump;
        public AnimationCurve jetpack;
        public AnimationCurve show_ene;
        public AnimationCurve NUIgroup_scx;
        public AnimationCurve NUIgroup_scy;
        public AnimationCurve NUIgroup_scx_end;
        public AnimationCurve NUIgroup_scy_end;
        public AnimationCurve copter_rope;
        public AnimationCurve ene_eye_fin_lvl;
        public AnimationCurve boss2_attack;
        public AnimationCurve boss2_falling;
    }
    /// <summary>
    /// One cell of level.grid. X and Z are its own indices, and objs and Fobjs are what stands on
    /// it. A is scratch space for path searches: -1 open, -2 blocked, 0 the start, n the ring
    /// distance, and -9 the step astar returned.
    /// </summary>
    [System.Serializable]
    public class _grid
    {
        public int A;
        public int X;
        public int Z;
        public List<obj> objs = new List<obj>();
        public List<Fobj> Fobjs=new List<Fobj>();
    }
    /// <summary>
    /// Per-level state. load_level_go replaces OBJS and FOBJS with empty lists, and grid stays a
    /// single cell until build_grid runs. The XEV flags default to true until check_XEV recomputes
    /// them.
    /// </summary>
    [System.Serializable]
    public class _level
    {
        public bool cinematic_mod;
        public color_theme Menu_theme;
        public Transform border_L;
        public Transform border_R;
        public Transform border_U;
        public Transform border_D;
        public int lvl_N;
        public level lvl;
        public Transform heroT;
        public hero heroS;
        public obj heroO;
        public List<obj> OBJS;
        public List<obj> ENE_TARGETS;
        public List<Fobj> MINES;
        public List<Fobj> FOBJS;
        public List<aim> AIMS;
        public List<ene> ENES;
        public List<obj> ENES_EYE;
        public List<victim> VICTIMS;
        public List<hider> HIDERS;
        public List<battery> BATTERYS;
        public List<gate> GATES;
        public List<Fobj> CHARGINGPS;//ограниченный
        public List<Fobj> BATTERYPS;
        //-фобжы
        public List<Fobj> BROKEN_PLACE;
        public List<Fobj> BURNING_PLACE;
        public List<trigger> TRIGGERS;
        //-daily
        public List<wall> WALLS;
        public List<hole> HOLES;
        public List<obj> ALL_OBJS;
        public List<Transform> DAILY_CP;
        public List<obj> ALL_BNG_ON_DEATH;
        public List<helppoint> HELPPOINTS;
        public string name = string.Empty;
        public _grid[,] grid = new _grid[1, 1];
        public bool start_from_menu = true;
        [Header("исключения событий")]
        public bool XEV_MINES = true;
        public bool XEV_TRIGGERS = true;
        public bool XEV_HIDERS = true;
        public bool XEV_BURNING_PLACE = true;
        public bool XEV_ALL_BNG_ON_DEATH = true;
    }
    /// <summary>
    /// One playable character. The Range attributes keep the daily limits between 1 and 3 in the
    /// inspector, and entries with enable_in_store set are counted into real_CHARS_Length.
    /// </summary>
    [System.Serializable]
    public class _chars
    {
        public Material skin;
        public GameObject selfie_skin;//kit
        public string name = string.Empty;
        public bool enable_in_store = true;//store hide skin
        public bool selfie_skin_face = true;
        public int cost = 50;
        public bool opened;//main menu stats
        public bool NEW = true;
        internal bool NEW2 = true;
        [Header("-daily-")]
        [Range(1,3)]
        public int max_health = 1;
        [Range(1, 3)]
        public int max_shotgun = 1;
        [Range(1, 3)]
        public int max_grenade = 1;
        [Range(1, 3)]
        public int max_jetpack = 1;
        public bool infinity_shotgun_powerUP = false;
    }
    /// <summary>
    /// A group of up to 25 levels held in parallel arrays indexed by slot; load_next_level reads
    /// levels and victim_block for slots 0 to 24.
    /// </summary>
    [System.Serializable]
    public class _levels_group
    {
        public string name;
        public int cur_lvl;
        public bool in_developing;
        public string[] levels = new string[25];
        public int[] victim_block = new int[25];
        public bool[] rate_ask = new bool[25];
        [Space(10)]
        public int[] victim_max = new int[25];
        public int[] victim_opened = new int[25];
        public int[] coin_max = new int[25];
        public int[] coin_opened = new int[25];
        public Color lable_color;
    }

    /// <summary>
    /// Objects this class toggles: jelly_wave is hidden on start, on menu and on load; copter_big
    /// by hide_share_objs; menu_water by prepare_main_menu and build_grid; copter_loop is stopped
    /// in clear_level.
    /// </summary>
    [System.Serializable]
    public class _share_objs
    {
        public GameObject jelly_wave;
        internal float jelly_wave_z;
        public Transform copter_big;
        public GameObject rain;
        public AudioSource copter_loop;
        public GameObject menu_water;
    }
}
