/*
 * Sequences the game as a queue of named events in EVS, processed one at a time from the head.
 * Each frame Update dispatches the head by its name to a handler. Instant handlers call next_EV,
 * which removes the head and lets the next event run in the same frame. Timed handlers advance
 * their own phase with Time.deltaTime and call next_EV only when done, holding the queue
 * meanwhile. Handlers and the add_ helpers push follow-ups to the end or to index 1, right behind
 * the running head, so blasts, pushes and death checks run before anything queued earlier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// All queue changes in this class go through EVS: handlers finish by removing index 0 in next_EV,
/// and new entries are appended, inserted at index 1, or inserted after a queued EV_move. Nothing
/// here reorders events once they are queued.
/// </summary>
public class events : MonoBehaviour
{
    /// <summary>
    /// The event at the head of EVS, refreshed by control_events before each dispatch. Handlers
    /// read and write their per-event state through it. Several add_ methods rename and re-insert
    /// this same record instead of creating a new one.
    /// </summary>
    _events EV;
    /// <summary>
    /// Pending events in run order. Index 0 is the running event and stays there until its handler
    /// calls next_EV, so inserting at index 1 means "run next".
    /// </summary>
    public List<_events> EVS = new List<_events>();
    /// <summary>
    /// Set by next_EV and cleared before each dispatch in Update. The do-while therefore keeps
    /// dispatching only while each handler finishes within its call.
    /// </summary>
    bool loop;
    /// <summary>
    /// Raised when a mine explodes. EV_check_npc_lifes uses it to queue one hider check after a
    /// wall breaks and then clears it; next_EV also clears it when called on an empty queue.
    /// </summary>
    public bool after_mines_check_hiders;
    /// <summary>
    /// Raised together with the flag above when a mine explodes, so after_velocity queues
    /// EV_show_aims and EV_AI_end. In this class only next_EV on an empty queue clears it, so it
    /// stays raised for every later velocity step until then.
    /// </summary>
    public bool after_mines_check_aims;
    string old_name = "";
    void Start ()
    {

	}

    /// <summary>
    /// Dispatches repeatedly within one frame. A chain of instant events, each calling next_EV, all
    /// run now. The loop stops at the first timed event that returns unfinished, or when the queue
    /// is empty. Example: with EV_check_gates, EV_show_aims and EV_move queued, the first two
    /// finish at once and EV_move runs its first frame, then the loop stops because the move needs
    /// about 1/6 s.
    /// </summary>
    void Update()
    {
        do
        {
            // Cleared before each dispatch so that only a handler calling next_EV causes another
            // pass. An empty queue or an unfinished timed event ends the loop.
            loop = false;
            control_events();
        } while (loop);
    }

    /// <summary>
    /// Reads the head of EVS into EV and calls the handler whose name equals EV.name. The tests are
    /// independent ifs, not else-if, so after a handler returns, the remaining names are still
    /// compared against the same EV record. A handler that renames EV through an add_ method that
    /// reuses it can therefore match a later test in this same call. A name matching no test leaves
    /// the head in place, ends the loop, and is tried again next frame. An empty queue does
    /// nothing.
    /// </summary>
    public void control_events ()
    {
        if (EVS.Count > 0)
        {
            // EV keeps pointing at this record even after next_EV removes it from EVS. That is why
            // the later name tests below compare against the finished event and not the new head.
            EV = EVS[0];

            if (EV.name == "EV_move")
            {
                EV_move();
            }
            if (EV.name == "EV_AI_start")
            {
                EV_AI_start();
            }
            if (EV.name == "EV_AI_end")
            {
                EV_AI_end();
            }
            if (EV.name == "EV_hero_attak")
            {
                EV_hero_attak();
            }
            if (EV.name == "EV_ene_attak")
            {
                EV_ene_attak();
            }
            if (EV.name == "EV_check_npc_lifes")
            {
                EV_check_npc_lifes();
            }
            if (EV.name == "EV_bang")
            {
                EV_bang();
            }
            if (EV.name == "EV_velocity")
            {
                EV_velocity();
            }
            if (EV.name == "EV_bangs_on_death")
            {
                EV_bangs_on_death();
            }
            if (EV.name == "EV_check_burning")
            {
                EV_check_burning();
            }
            if (EV.name == "EV_check_gates")
            {
                EV_check_gates();
            }
            if (EV.name == "EV_show_aims")
            {
                EV_show_aims();
            }
            if (EV.name == "EV_phase_obj_from_box")
            {
                EV_phase_obj_from_box();
            }
            if (EV.name == "EV_check_burning_place")
            {
                EV_check_burning_place();
            }
            if (EV.name == "EV_start_burning_place")
            {
                EV_start_burning_place();
            }
            if (EV.name == "EV_check_EPoint_targets")
            {
                EV_check_EPoint_targets();
            }
            if (EV.name == "EV_show_evacuation_point")
            {
                EV_show_evacuation_point();
            }
            if (EV.name == "EV_start_evacuation")
            {
                EV_start_evacuation();
            }
            if (EV.name == "EV_check_hiders")
            {
                EV_check_hiders();
            }
            if (EV.name == "EV_sucker_morphing")
            {
                EV_sucker_morphing();
            }
            if (EV.name == "EV_check_hiden_ene")
            {
                EV_check_hiden_ene();
            }
            if (EV.name == "EV_check_broken_places")
            {
                EV_check_broken_places();
            }
            if (EV.name == "EV_checkpoints")
            {
                EV_checkpoints();
            }
            if (EV.name == "EV_box_shuffle_content")
            {
                EV_box_shuffle_content();
            }
            if (EV.name == "EV_rebuild_walls_and_holes")
            {
                EV_rebuild_walls_and_holes();
            }
            if (EV.name == "EV_show_dead_screen")
            {
                EV_show_dead_screen();
            }
            if (EV.name == "EV_check_triggers")
            {
                EV_check_triggers();
            }
            if (EV.name == "EV_boss1_add_child")
            {
                EV_boss1_add_child();
            }
            if (EV.name == "EV_boss_dead")
            {
                EV_boss_dead();
            }
            if (EV.name == "EV_show_hiden_ene_focus")
            {
                EV_show_hiden_ene_focus();
            }
            if (EV.name == "EV_show_dead_ad")
            {
                EV_show_dead_ad();
            }
            if (EV.name == "EV_win_daily")
            {
                EV_win_daily();
            }
            if (EV.name == "EV_show_continue_daily")
            {
                EV_show_continue_daily();
            }
            if (EV.name == "EV_fade_off")
            {
                EV_fade_off();
            }
            if (EV.name == "EV_fade_on")
            {
                EV_fade_on();
            }
            if (EV.name == "EV_load_level")
            {
                EV_load_level();
            }
            if (EV.name == "EV_open_daily")
            {
                EV_open_daily();
            }
            if (EV.name == "EV_shake_closed_dail")
            {
                EV_shake_closed_dail();
            }
            if (EV.name == "EV_open_lab")
            {
                EV_open_lab();
            }
            if (EV.name == "EV_dailypoints")
            {
                EV_dailypoints();
            }
            if (EV.name == "EV_boss_stay_frame")
            {
                EV_boss_stay_frame();
            }
            if (EV.name == "EV_level_01_start")
            {
                EV_level_01_start();
            }
            if (EV.name == "EV_level_01_end")
            {
                EV_level_01_end();
            }
            if (EV.name == "EV_pause")
            {
                EV_pause();
            }
            if (EV.name == "EV_end_cinematic")
            {
                EV_end_cinematic();
            }
            if (EV.name == "EV_mine_timer_bang")
            {
                EV_mine_timer_bang();
            }
            if (EV.name == "EV_mine_bang")
            {
                EV_mine_bang();
            }
            if (EV.name == "EV_check_mines_visible")
            {
                EV_check_mines_visible();
            }
            if (EV.name == "EV_ground_block_activate")
            {
                EV_ground_block_activate();
            }
            if (EV.name == "EV_eye_poison")
            {
                EV_eye_poison();
            }
            if (EV.name == "EV_eye_poison_morph")
            {
                EV_eye_poison_morph();
            }
            if (EV.name == "EV_check_ENES_EYE")
            {
                EV_check_ENES_EYE();
            }
            if (EV.name == "EV_ene_eye_fin_lvl")
            {
                EV_ene_eye_fin_lvl();
            }
            if (EV.name == "EV_fin_level_after_pause")
            {
                EV_fin_level_after_pause();
            }
            if (EV.name == "EV_all_victim_allert")
            {
                EV_all_victim_allert();
            }
            if (EV.name == "EV_Invoke_lvl_special")
            {
                EV_Invoke_lvl_special();
            }
            if (EV.name == "EV_lvl_eye_catch_fin1part")
            {
                EV_lvl_eye_catch_fin1part();
            }
            if (EV.name == "EV_lvl_eye_catch_fin2part")
            {
                EV_lvl_eye_catch_fin2part();
            }
            if (EV.name == "EV_boss2_end_fall_culldown")
            {
                EV_boss2_end_fall_culldown();
            }
            if (EV.name == "EV_boss2_start_fall_culldown")
            {
                EV_boss2_start_fall_culldown();
            }
            if (EV.name == "EV_boss2_attak")
            {
                EV_boss2_attak();
            }
            if (EV.name == "EV_boss2_start")
            {
                EV_boss2_start();
            }
            if (EV.name == "EV_boss2_dead")
            {
                EV_boss2_dead();
            }
            if (EV.name == "EV_boss1_end_switch_to_eye")
            {
                EV_boss1_end_switch_to_eye();
            }
            if (EV.name == "EV_set_sound_old_stat")
            {
                EV_set_sound_old_stat();
            }
        }
    }

    /// <summary>
    /// Clears G.GAME.hide_batery_sound and finishes in the same call.
    /// </summary>
    void EV_set_sound_old_stat()
    {
        G.GAME.hide_batery_sound = false;
        next_EV();
    }
    /// <summary>
    /// Hands control from the hero to the boss2 eye in one step. It hides the aims and the current
    /// item's aim, marks the level as not a hero level, hides the three item buttons, nulls all
    /// three hero references and makes BOSS2.boss2_eye.OBJ the controllable enemy. EV_boss2_dead
    /// later restores the hero references by finding the object named hero.
    /// </summary>
    void EV_boss1_end_switch_to_eye()
    {
        G.GAME.hide_aims();
        G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].AIM.gameObject.active = false;
        G.GAME.level.lvl.hero_lvl = false;

        G.NUI.it_grenade.gameObject.active = false;
        G.NUI.it_jetpack.gameObject.active = false;
        G.NUI.it_shotgun.gameObject.active = false;

        G.GAME.level.heroO = null;
        G.GAME.level.heroS = null;
        G.GAME.level.heroT = null;
        // Setting this show_after entry to null removes it as a reveal condition, because
        // EV_check_hiden_ene drops null entries before checking what remains.
        G.GAME.level.lvl.BOSS2.boss2_eye.show_after[0] = null;
        G.GAME.level.lvl.controlable_ene = G.GAME.level.lvl.BOSS2.boss2_eye.OBJ;
        G.NUI.show_group("game_level");
        next_EV();
    }

    /// <summary>
    /// Boss2 death scene, about 5 s. It uses the once-per-threshold test found across this class:
    /// ph is the phase before this frame's increment, so (EV.phase &gt;= t &amp; ph &lt;= t) fires
    /// on the single frame whose step crosses t. Example at 60 fps: phase steps from 0.493 to 0.510
    /// and crosses 0.5 exactly once. EV.E must already hold the boss when this event is queued.
    /// </summary>
    void EV_boss2_dead()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        // First frame only: stores where the camera started, so the pan below lerps from a fixed
        // origin rather than from its moving current position.
        if (ph == 0f)
        {
            EV.V = G.CamRoot.position;
            G.GAME.play_sound("boss2_morph");
        }

        if (EV.phase >= 0.5f & ph <= 0.5f)
        {
            EV.E.OBJ.AUV.setframe(1);
            EV.E.OBJ.switch_stretch = 1f;
        }
        // For the first 2.5 s the camera eases to the boss position plus half a cell along
        // phase_go during the first second. From 1.5 s the boss is also pulled toward a random
        // point within half a cell of its grid cell, with a pull growing from 0 at 1.5 s to full
        // at 2.5 s, which reads as shaking.
        if (EV.phase < 2.5f)
        {
            G.CamRoot.position = Vector3.Lerp(EV.V, G.GAME.level.lvl.BOSS2.transform.position + new Vector3(0.5f, 0f, 0.5f), G.GAME.curves.phase_go.Evaluate(Mathf.Clamp01(EV.phase)));
            Vector3 rand = EV.E.OBJ.Vto + new Vector3(UnityEngine.Random.Range(0f, 1f) - 0.5f, 0f, UnityEngine.Random.Range(0f, 1f) - 0.5f);
            EV.E.transform.position = Vector3.Lerp(EV.E.transform.position, rand, Mathf.Clamp01(EV.phase - 1.5f));

        }
        if (EV.phase >= 2.3f & ph <= 2.3f)
        {
            G.GAME.play_sound("eye_born");
        }
        // At 2.65 s four small eye bursts cover the cells at Vto, +x, +x+z and +z. The boss then
        // snaps back onto its cell and shows frame 3.
        if (EV.phase >= 2.65f & ph <= 2.65f)
        {
            G.GAME.cam_shake = 0.5f;
            Vector3 pos = EV.E.OBJ.Vto;

            G.GAME.add_effect("bang_eye_small", pos + new Vector3(0, 2.5f, 0), 4);
            G.GAME.add_effect("bang_eye_small", pos + new Vector3(1f, 2.5f, 0), 4);
            G.GAME.add_effect("bang_eye_small", pos + new Vector3(1f, 2.5f, 1f), 4);
            G.GAME.add_effect("bang_eye_small", pos + new Vector3(0, 2.5f, 1f), 4);
            EV.E.transform.position = EV.E.OBJ.Vto;
            EV.E.OBJ.AUV.setframe(3);
            EV.E.OBJ.switch_stretch = 1f;
        }
        // The glaz object blinks: on at 4 s, off at 4.2 s, on again at 4.3 s. Each "on" plays the
        // boss2_eye sound.
        if (EV.phase >= 4f & ph <= 4f)
        {
            EV.E.isboss.boss2_glaz.active = true;
            G.GAME.play_sound("boss2_eye", false, true);
        }
        if (EV.phase >= 4.2f & ph <= 4.2f)
        {
            EV.E.isboss.boss2_glaz.active = false;
        }
        if (EV.phase >= 4.3f & ph <= 4.3f)
        {
            EV.E.isboss.boss2_glaz.active = true;
            G.GAME.play_sound("boss2_eye", false, true);
        }
        // After 5 s control returns to the hero. The hero references are looked up through the
        // object named hero, the item buttons are shown again and the eye loses control. Body
        // objects stop aiming and cannot lose life. The follow-up checks are queued through G.EV.
        if (EV.phase > 5f)
        {
            EV.E.isboss.glaz_timer = 2f;
            G.GAME.level.heroO = GameObject.Find("hero").GetComponent<obj>();
            G.GAME.level.heroS = G.GAME.level.heroO.GetComponent<hero>();
            G.GAME.level.heroT = G.GAME.level.heroO.transform;
            G.GAME.level.lvl.hero_lvl = true;
            G.NUI.it_grenade.gameObject.active = true;
            G.NUI.it_jetpack.gameObject.active = true;
            G.NUI.it_shotgun.gameObject.active = true;
            G.GAME.level.lvl.controlable_ene = null;
            foreach (obj o in EV.E.isboss.BODYOBJS)
            {
                o.aiming = false;
                o.life_enable = false;
            }
            G.EV.add_EV("EV_check_EPoint_targets", true);
            G.EV.add_EV("EV_check_gates", true);
            G.EV.add_EV("EV_show_aims", false);
            G.NUI.show_group("game_level");
            next_EV();
        }
    }

    /// <summary>
    /// Boss2 intro, 3 s. On the first frame it hides the UI, sets hold_cam, takes EV.E from
    /// BOSS2.ENE and stores the camera origin. The camera then eases to the boss position plus half
    /// a cell along phase_go over the first second and holds there.
    /// </summary>
    void EV_boss2_start()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;


        if (ph == 0f)
        {
            EV.hold_cam = true;
            G.NUI.show_group("");
            EV.E = G.GAME.level.lvl.BOSS2.ENE;
            EV.V = G.CamRoot.position;
        }

        G.CamRoot.position = Vector3.Lerp(EV.V, G.GAME.level.lvl.BOSS2.transform.position + new Vector3(0.5f, 0f, 0.5f), G.GAME.curves.phase_go.Evaluate(Mathf.Clamp01(EV.phase)));



        // dfall is the moment the boss rises. Frame 0 and the start sound play once when the phase
        // crosses 1.5 s.
        float dfall = 1.5f;
        if (ph <= dfall & EV.phase >= dfall)
        {
            EV.E.OBJ.AUV.setframe(0);
            EV.E.OBJ.switch_stretch = 1f;
            G.GAME.play_sound("boss2_start");
        }
        // From 1.5 s boss2_flying ramps from 0 to 1 over half a second; for example, phase 1.75
        // gives 0.5. The cooldowns are rewritten every frame until the event ends, so
        // fall_culldown reads 0 and child_culldown reads 5 when control returns.
        if (EV.phase >= dfall)
        {
            EV.E.isboss.boss2_flying = Mathf.Clamp01((EV.phase - dfall) * 2f);
            EV.E.isboss.boss2_active = true;
            EV.E.isboss.fall_culldown = 0;
            EV.E.isboss.child_culldown = 5;

            // Once, at 2 s, every body object stops aiming, stops blocking aim and cannot lose
            // life while the boss flies.
            if (ph <= dfall + 0.5f & EV.phase >= dfall + 0.5f)
            {
                foreach (obj o in EV.E.isboss.BODYOBJS)
                {
                    o.aiming = false;
                    o.aim_block = false;
                    o.life_enable = false;
                }
            }
        }



        if (EV.phase >= 3f)
        {
            G.NUI.show_group("game_level");
            next_EV();
        }


    }

    /// <summary>
    /// Boss2 slam, about 1.2 s. The boss is offset along z by the boss2_attack curve and lands at
    /// 0.7 s with a shake and dust on every aim-chain cell. After 1.2 s it spawns hidden children
    /// near the hero, then damages, ignites and pushes whatever stands on the aim chain.
    /// </summary>
    void EV_boss2_attak()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        if (ph == 0f)
        {
            G.GAME.play_sound("boss2_attack");
            EV.E.OBJ.AUV.setframe(1);
            EV.E.OBJ.switch_stretch = 1f;
        }
        EV.E.transform.position = EV.E.OBJ.Vto + new Vector3(0f, 0f, G.GAME.curves.boss2_attack.Evaluate(EV.phase));

        // boss2_flying drops from 1 to 0 between 0.6 and 0.7 s (a factor of 10 per unit of phase)
        // and stays at 0 until 0.9 s. It then climbs back at 2 per second and is forced to 1 when
        // the event ends.
        float dfall = 0.6f;
        if (EV.phase > dfall & EV.phase < 0.9f)
        {
            EV.E.isboss.boss2_flying = Mathf.Clamp01(1f - Mathf.Clamp01(EV.phase - dfall) * 10f);
        }
        if (EV.phase > 0.9f)
        {
            EV.E.isboss.boss2_flying = Mathf.Clamp01(EV.E.isboss.boss2_flying + Time.deltaTime * 2f);
        }

        if (ph <= 0.7f & EV.phase >= 0.7f)
        {
            EV.E.OBJ.AUV.setframe(2);
            G.GAME.cam_shake = 2f;
            EV.E.OBJ.switch_stretch = 1f;
            foreach (aim._chain ch in EV.E.AIM.chain)
            {
                foreach (aim._chain_part p in ch.GO)
                {
                    G.GAME.add_effect("dust_floor", p.T.position + new Vector3(0, 1.5f, 0), 3);
                }
            }
        }
        if (ph <= 0.85f & EV.phase >= 0.85f)
        {
            EV.E.OBJ.AUV.setframe(0);
        }
        if (EV.phase > 1.2f)
        {
            EV.E.isboss.boss2_flying = 1f;
            EV.E.OBJ.AUV.setframe(0);
            // Children spawn only while a hero transform exists. Candidate cells lie in a 9x9
            // square around the hero (offsets -4 to 4) outside radius 3. Each must be inside the
            // world, empty, and accepted by astar_alarm with range 8. Example: offset (3,0) has
            // length exactly 3 and is excluded; (3,1) has length about 3.16 and is kept.
            if (G.GAME.level.heroT)
            {

                bool spawned = false;
                // Destroyed children are dropped first, so the cap of 11 below counts only live
                // ones.
                EV.E.isboss.childs.RemoveAll(GO => GO == null);
                List<Vector3> POSs = new List<Vector3>();

                for (int x = -4; x < 5; x++)
                {
                    Vector3 hero_pos = G.GAME.level.heroT.position;
                    for (int z = -4; z < 5; z++)
                    {
                        Vector3 cell = hero_pos + new Vector3(x, 0f, z);

                        if (new Vector3(x, 0, z).magnitude > 3f)
                        {
                            if (!G.GAME.out_of_world(cell) && !G.GAME.get_obj(cell, null))
                            {

                                if (G.GAME.astar_alarm(cell, G.GAME.level.heroO, 8, false))
                                {
                                    POSs.Add(cell);
                                }

                            }
                        }
                    }
                }

                POSs = ShuffleV3List(POSs);

                int POSind = 0;
                // One or two children spawn, because integer Random.Range excludes its upper
                // bound. They take the shuffled cells in order, and spawning stops early if cells
                // run out or the boss already has 11 children.
                int ch_cc = UnityEngine.Random.Range(1, 3);
                for (int i = 0; i < ch_cc; i++)
                {
                    if (POSs.Count > 0 && POSind < POSs.Count && EV.E.isboss.childs.Count < 11)
                    {
                        string enetype = "exploder";
                        // chance runs from 0 to 9: 1 gives mops, 2 spider, 3 sucker, and the other
                        // seven values keep exploder. About 70% of children are therefore
                        // exploders.
                        int chance = UnityEngine.Random.Range(0, 10);
                        if (chance == 1)
                        {
                            enetype = "mops";
                        }
                        if (chance == 2)
                        {
                            enetype = "spider";
                        }
                        if (chance == 3)
                        {
                            enetype = "sucker";
                        }

                        // The child is created at EV.V, moved onto its chosen cell with pos2 and
                        // hidden. Listing itself in show_after makes EV_check_hiden_ene reveal it
                        // at once. fall_rnd_place false makes that reveal try the child's own cell
                        // before any neighbour.
                        ene child = G.GAME.add_obj(enetype, EV.V).GetComponent<ene>();
                        child.show_after.Add(child.gameObject);
                        G.GAME.level.ENES.Add(child);
                        child.OBJ = child.GetComponent<obj>();
                        child.fall_rnd_place = false;
                        child.OBJ.pos2(POSs[POSind]);
                        child.OBJ.enable_meshrender(false);
                        spawned = true;
                        EV.E.isboss.childs.Add(child.gameObject);

                        POSind++;
                    }
                }
                // The reveal is inserted at index 1 only if at least one child spawned.
                if (spawned)
                {
                    add_EV("EV_check_hiden_ene", true);
                }
            }

            // Also inserted at index 1, so this hider check runs before the EV_check_hiden_ene
            // inserted just above.
            if (G.GAME.level.XEV_HIDERS)
            {
                add_EV("EV_check_hiders", true);
            }




            // P1 is the boss position shifted by half a cell on each axis. Each struck cell picks
            // its push direction by comparing its position to P1 with a one-cell margin, and the z
            // tests come last so they override x. Example: a part at P1.x - 2.5 gets (-1,0,0). V1
            // is declared outside the loops, so a part that passes none of the tests keeps the
            // previous part's direction, which is zero for the first part.
            Vector3 P1 = EV.E.transform.position + new Vector3(0.5f, 0.5f, 0.5f);
            Vector3 V1 = new Vector3();
            bool VELOC = false;
            foreach (aim._chain ch in EV.E.AIM.chain)
            {
                foreach (aim._chain_part p in ch.GO)
                {
                    obj G_obj = G.GAME.get_obj(p.T.position, null);

                    if (G_obj)
                    {

                        // Only objects with life_enable and npc > -1 take EV.E.damage. Objects
                        // with npc below zero are still ignited and pushed.
                        if (G_obj.life_enable & G_obj.npc > -1)
                        {
                            G.GAME.add_effect("dead_effect", p.T.position + new Vector3(0, 1, 0), 1);
                            G.GAME.play_sound("hit_body", false, true);
                            G_obj.substract_life(EV.E.damage);
                            G.GAME.add_effect(EV.E.OBJ.dead_effect, EV.E.transform.position + new Vector3(0f, 1f, 0f), 1);

                        }



                        if (G_obj.burnable)
                        {
                            G_obj.burning = true;
                            G_obj.skip_burning_dmg = true;
                        }

                        if (p.T.position.x + 1 < P1.x) { V1 = new Vector3(-1, 0, 0); }
                        if (p.T.position.x - 1 > P1.x) { V1 = new Vector3(1, 0, 0); }
                        if (p.T.position.z + 1 < P1.z) { V1 = new Vector3(0, 0, -1); }
                        if (p.T.position.z - 1 > P1.z) { V1 = new Vector3(0, 0, 1); }


                        // A push moves the object one cell in the grid now (Vfrom, Vto and
                        // grid_move_obj) and marks it veloced. The visible slide happens later, in
                        // EV_velocity.
                        if (G_obj.velocable || G_obj.moveable)
                        {
                            if (!G.GAME.out_of_world(G_obj.Vto + V1))
                            {
                                if (!G.GAME.get_obj(G_obj.Vto + V1, null))
                                {
                                    G_obj.Vfrom = G_obj.Vto;
                                    G_obj.Vto = G_obj.Vto + V1;
                                    G_obj.veloced = true;
                                    G.GAME.grid_move_obj(G_obj.Vfrom, G_obj.Vto, G_obj);
                                    VELOC = true;
                                }
                            }
                        }
                    }
                }
            }
            // Every insert here goes to index 1, so the last one inserted runs first. If this
            // frame spawned children, hiders are in use and something was pushed, the queue after
            // the head reads EV_velocity, EV_check_npc_lifes, EV_check_hiders, EV_check_hiden_ene.
            add_EV_check_npc_lifes(true);
            if (VELOC)
            {
                add_EV("EV_velocity", true);
            }

            next_EV();
        }




    }

    /// <summary>
    /// Boss2 rises after a fall. The first frame plays the wake sound and shows frame 0, and
    /// boss2_flying ramps to 1 over 0.5 s. The body objects then stop aiming, stop blocking and
    /// become invulnerable again, which reverses what EV_boss2_start_fall_culldown sets.
    /// </summary>
    void EV_boss2_end_fall_culldown()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        if (ph == 0f)
        {
            G.GAME.play_sound("boss2_wake_up");
            EV.E.OBJ.AUV.setframe(0);
            EV.E.OBJ.switch_stretch = 1f;
        }

        EV.E.isboss.boss2_flying = Mathf.Clamp01(EV.phase * 2);

        if (EV.phase > 0.5f)
        {
            foreach (obj o in EV.E.isboss.BODYOBJS)
            {
                o.aiming = false;
                o.aim_block = false;
                o.life_enable = false;
            }
            next_EV();
        }
    }
    /// <summary>
    /// Boss2 falls and becomes hittable. The phase runs at 1.75x, so the event lasts about 0.57 s.
    /// boss2_flying falls from 1 to 0 with the phase, and the boss is offset along z by the
    /// boss2_falling curve. On finishing, the body objects aim, block aim and can lose life.
    /// </summary>
    void EV_boss2_start_fall_culldown()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime * 1.75f;
        if (ph == 0f)
        {
            G.GAME.play_sound("boss2_fall");
            EV.E.OBJ.AUV.setframe(1);
        }

        EV.E.isboss.boss2_flying = 1f - Mathf.Clamp01(EV.phase);
        EV.E.transform.position = EV.E.OBJ.Vto + new Vector3(0f, 0f, G.GAME.curves.boss2_falling.Evaluate(EV.phase));

        // The landing frame and a small shake come at phase 0.7, which is 0.4 s of real time.
        if (ph <= 0.7f & EV.phase >= 0.7f)
        {
            EV.E.OBJ.AUV.setframe(2);
            EV.E.OBJ.switch_stretch = 1f;
            G.GAME.cam_shake = 0.3f;
        }
        if (EV.phase > 1f)
        {
            foreach (obj o in EV.E.isboss.BODYOBJS)
            {
                o.aiming = true;
                o.aim_block = true;
                o.life_enable = true;
            }
            next_EV();
        }
    }

    /// <summary>
    /// Second part of a level finale, about 6 s with the UI hidden. The eye generator charges with
    /// random energy, burning and glow effects, wobbles at 2 s, releases a grenade powerUP at 4 s
    /// and wobbles again at 5.75 s. Finally it queues EV_all_victim_allert at the end of the queue.
    /// </summary>
    void EV_lvl_eye_catch_fin2part()
    {

        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        if (ph == 0f)
        {
            EV.hold_cam = true;
            G.NUI.show_group("");
            G.GAME.play_sound("eye_generator");
        }

        // The level's catch_ene_eye_lvl component is looked up every frame, so the level must
        // carry one.
        catch_ene_eye_lvl c = G.GAME.level.lvl.GetComponent<catch_ene_eye_lvl>();

        if (ph <= 2f & EV.phase >= 2f)
        {
            c.eye_UV.setframe(2);
            G.GAME.play_sound("victim_find_target", false, true);
        }

        // Wobble: T falls from 1 to 0 over 1/3.5 s, and scale = 1 - (sin((T-0.15)*360deg), 0,
        // cos(T*360deg)) * T * 0.3. At T = 1 this gives x about 1.24 and z 0.7; at T = 0 the scale
        // is back to (1,1,1).
        if (EV.phase > 2f)
        {
            float T = 1f - Mathf.Clamp01(Mathf.Clamp01(EV.phase - 2f) * 3.5f);
            c.eye_UV.transform.parent.localScale = new Vector3(1f, 1f, 1f) - new Vector3(Mathf.Sin((T - 0.15f) * 360f * Mathf.Deg2Rad), 0f, Mathf.Cos(T * 360f * Mathf.Deg2Rad)) * T * 0.3f;
        }

        if (ph <= 4f & EV.phase >= 4f)
        {
            G.NUI.post.glow.gameObject.active = true;
            c.eye_UV.setframe(3);
            c.eye_generator.GetComponent<obj>().switch_stretch = 1f;
            // A grenade_powerUP appears one cell to +x of the generator with a stretch pop, and
            // pos2 is called with its own position.
            GameObject g = G.GAME.level.lvl.add_obj("grenade_powerUP", c.eye_generator.transform.position + new Vector3(1f, 0, 0));
            g.GetComponent<obj>().switch_stretch = 1f;
            g.GetComponent<obj>().pos2(g.transform.position);

        }
        // Effects spawn by a per-frame random roll, so their density depends on frame rate.
        // Random.Range(0,5) == 0 is a 1-in-5 chance each frame.
        if (EV.phase < 4.5f)
        {

            if (UnityEngine.Random.Range(0, 5) == 0)
            {
                G.GAME.add_effect("energy", c.eye_generator.position + new Vector3(UnityEngine.Random.Range(-2f, 2f), 2f, UnityEngine.Random.Range(-1f, 1f)), 1);
            }
        }

        if (EV.phase > 2.25f && EV.phase < 4f)
        {

            if (UnityEngine.Random.Range(0, 3) == 0)
            {
                G.GAME.add_effect("energy", c.eye_generator.position + new Vector3(UnityEngine.Random.Range(-2f, 2f), 2f, UnityEngine.Random.Range(-1f, 1f)), 1);
            }
        }
        if (EV.phase > 1.5f && EV.phase < 4f)
        {
            if (UnityEngine.Random.Range(0, 5) == 0)
            {
                G.GAME.add_effect("burning_glow", c.eye_generator.position + new Vector3(UnityEngine.Random.Range(-1.7f, 1.7f), 2f, UnityEngine.Random.Range(-1f, 1f)), 1);
            }
        }
        if (EV.phase > 2.5f && EV.phase < 4f)
        {

            if (UnityEngine.Random.Range(0, 3) == 0)
            {
                G.GAME.add_effect("glow", c.eye_generator.position + new Vector3(1f, 2, 0), 1);
            }
        }

        if (EV.phase > 3.5f && EV.phase < 4f)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                G.GAME.add_effect("glow", c.eye_generator.position + new Vector3(1f, 2, 0), 1);
            }
        }

        // Camera shake grows with the phase and reaches 0.4 just before 4 s. After that this
        // handler no longer sets it.
        if (EV.phase < 4f)
        {
            G.GAME.cam_shake = EV.phase * 0.1f;
        }

        if (ph <= 5.75f & EV.phase >= 5.75f)
        {
            c.eye_UV.setframe(0);
            G.GAME.play_sound("throwing", false, true);
        }

        if (EV.phase > 5.75f)
        {
            float T = 1f - Mathf.Clamp01(Mathf.Clamp01(EV.phase - 5.75f) * 3.5f);
            c.eye_UV.transform.parent.localScale = new Vector3(1f, 1f, 1f) - new Vector3(Mathf.Sin((T - 0.15f) * 360f * Mathf.Deg2Rad), 0f, Mathf.Cos(T * 360f * Mathf.Deg2Rad)) * T * 0.3f;
        }

        if (EV.phase > 6f)
        {
            G.NUI.show_group("game_level");
            add_EV("EV_all_victim_allert", false);
            next_EV();
        }
        // Runs every frame, including the final frame after next_EV. The camera covers 0.6*dt of
        // the remaining distance per frame, so it approaches the generator but never snaps to it.
        G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, c.eye_generator.position + new Vector3(0, 0, 1), Time.deltaTime * 0.6f);
    }

    /// <summary>
    /// First part of the finale, 2.75 s. A black overlay fades in over the first second, stays
    /// opaque until 1.5 s and fades out by 2.5 s. At 1 s, while the screen is fully black, the hero
    /// is moved beside the eye generator and mirrored, the camera snaps to it, and the level's
    /// fin1partDESTROY objects are destroyed.
    /// </summary>
    void EV_lvl_eye_catch_fin1part()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        if (ph == 0f)
        {
            G.NUI.show_group("");
        }

        // alpha follows the phase up to 1.5, then equals 2.5 - phase. Clamp01 holds it at 1
        // between 1 and 1.5. Example: phase 2.0 gives alpha 0.5.
        float alpha = EV.phase;

        if (EV.phase > 1.5f)
        {
            alpha = 2.5f - EV.phase;
        }

        G.NUI.post.black.gameObject.active = true;
        G.NUI.post.black.color = new Color(0, 0, 0, Mathf.Clamp01(alpha));

        if (ph <= 1f & EV.phase >= 1f)
        {
            catch_ene_eye_lvl c = G.GAME.level.lvl.GetComponent<catch_ene_eye_lvl>();
            G.GAME.level.heroO.pos2(c.eye_generator.position + new Vector3(-2f, 0f, -1f));
            G.GAME.level.heroO.transform.localScale = new Vector3(-1f, 1, 1);
            G.CamRoot.position = G.GAME.level.heroO.Vto;

            foreach (GameObject o in c.fin1partDESTROY)
            {
                Destroy(o);
            }
        }


        if (EV.phase >= 2.75f)
        {
            G.NUI.post.black.gameObject.active = false;
            G.NUI.show_group("game_level");
            next_EV();
        }
    }

    /// <summary>
    /// Invokes G.GAME.level.lvl.add_EV_to_end and finishes in the same call.
    /// </summary>
    void EV_Invoke_lvl_special()
    {
        G.GAME.level.lvl.add_EV_to_end.Invoke();
        next_EV();
    }

    /// <summary>
    /// Every ENE_TARGETS object named victim or fake_victim gets a blue_alarm above it and a
    /// stretch pop. The sound plays once however many match, and not at all if none do.
    /// </summary>
    void EV_all_victim_allert()
    {
        bool PLAY = false;
        foreach (obj o in G.GAME.level.ENE_TARGETS)
        {
            if (o.name == "fake_victim" || o.name == "victim")
            {
                PLAY = true;
                G.GAME.add_effect("blue_alarm", o.transform.position + new Vector3(0, 1, 0.5f), 1);
                o.switch_stretch = 1f;
            }
        }
        if (PLAY)
        {
            G.GAME.play_sound("victim_find_target", false, true);
        }



        next_EV();

    }

    /// <summary>
    /// Holds the queue at the end of a level. It never calls next_EV, so it stays at the head and
    /// keeps easing the camera toward EV.V by 2.5*dt of the gap per frame. The rating check runs
    /// once, when the phase crosses 1.5.
    /// </summary>
    void EV_fin_level_after_pause()
    {
        float ph = EV.phase;
        // The phase stops growing once it reaches 2. From then on ph no longer moves, so the 1.5
        // crossing cannot fire again.
        if (EV.phase < 2f) { EV.phase += Time.deltaTime; }

        if (ph == 0f)
        {
            G.NUI.show_group("");
        }

        G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, EV.V, Time.deltaTime * 2.5f);

        if (ph <= 1.5f & EV.phase >= 1.5f)
        {
            G.PL.check_rate_before_fin_screen();
        }
    }

    /// <summary>
    /// End of a level played as the controllable eye. The eye drops along a curve and vanishes at
    /// 0.7 s. The floor tile under it pulses, and the rating check runs at 1 s. It holds the queue
    /// while the finish screen is up, and ends once the level is unloaded (back to the menu).
    /// </summary>
    void EV_ene_eye_fin_lvl()
    {
        // Without a level this ends at once; every later step reads the level.
        if (!G.GAME.level.lvl) { next_EV(); return; }

        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        // First frame: the UI is hidden, and the controllable enemy, if there is one, gets a
        // stretch and its walk frame.
        if (ph == 0f)
        {

            G.NUI.show_group("");
            if (G.GAME.level.lvl.controlable_ene)
            {
                G.GAME.level.lvl.controlable_ene.switch_stretch = 1f;
                G.GAME.level.lvl.controlable_ene.AUV.setframe(G.GAME.level.lvl.controlable_ene.GetComponent<ene>().anim.walk);
            }
            G.GAME.play_sound("throwing", true, true);


        }

        if (ph <= 0.55f & EV.phase >= 0.55f)
        {
            G.GAME.play_sound("tube", true, false);
        }

        // The enemy is offset along z by the ene_eye_fin_lvl curve, evaluated at the raw phase.
        if (G.GAME.level.lvl.controlable_ene)
        {
            G.GAME.level.lvl.controlable_ene.transform.position = G.GAME.level.lvl.controlable_ene.Vto + new Vector3(0, 0, G.GAME.curves.ene_eye_fin_lvl.Evaluate(EV.phase));
        }


        // The tile scale is 1 + curve(t) * 0.3 with t = clamp01(phase - 0.7) * 7. The curve's 0 to
        // 1 range therefore plays in the first 1/7 s after 0.7, and later frames evaluate it at
        // values up to 7.
        if (EV.phase >= 0.7f)
        {
            if (G.GAME.level.lvl && G.GAME.level.lvl.controlable_ene && G.GAME.level.lvl.controlable_ene.gameObject.active)
            {
                G.GAME.level.lvl.controlable_ene.gameObject.active = false;
            }

            Fobj F = G.GAME.get_Fobj(G.GAME.level.lvl.controlable_ene.Vto, null);

            if (F)
            {
                float SIZE = 1f + G.GAME.curves.ene_eye_fin_lvl.Evaluate(Mathf.Clamp01(EV.phase - 0.7f) * 7f) * 0.3f;
                F.transform.localScale = new Vector3(SIZE, 1, SIZE);
            }

        }

        if (EV.phase >= 1f & ph <= 1f)
        {
            G.PL.check_rate_before_fin_screen();
        }

    }

    /// <summary>
    /// When there is no hero, this picks which eye the player controls. Eyes are tried in ENES_EYE
    /// order. An eye is kept unless all four orthogonal neighbours hold objects that are not
    /// moveable, and the last eye is kept regardless. Example: eye 0 boxed in on four sides and eye
    /// 1 with one free side makes eye 1 controlable_ene. With no eyes, hero_dead is called unless
    /// the level sets dont_dead_if_no_hero.
    /// </summary>
    void EV_check_ENES_EYE()
    {
        if (!G.GAME.level.heroO)
        {
            if (G.GAME.level.ENES_EYE.Count > 0)
            {
                for (int i = 0; i < G.GAME.level.ENES_EYE.Count; i++)
                {
                    G.GAME.level.lvl.controlable_ene = G.GAME.level.ENES_EYE[i];

                    if (i + 1 < G.GAME.level.ENES_EYE.Count)
                    {
                        int _block = 0;
                        obj _o = G.GAME.get_obj(G.GAME.level.lvl.controlable_ene.Vto + new Vector3(1, 0, 0), null);
                        if (_o && !_o.moveable) { _block++; }
                        _o = G.GAME.get_obj(G.GAME.level.lvl.controlable_ene.Vto + new Vector3(-1, 0, 0), null);
                        if (_o && !_o.moveable) { _block++; }
                        _o = G.GAME.get_obj(G.GAME.level.lvl.controlable_ene.Vto + new Vector3(0, 0, 1), null);
                        if (_o && !_o.moveable) { _block++; }
                        _o = G.GAME.get_obj(G.GAME.level.lvl.controlable_ene.Vto + new Vector3(0, 0, -1), null);
                        if (_o && !_o.moveable) { _block++; }


                        if (_block < 4) { break; }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                if (G.GAME.level.lvl && !G.GAME.level.lvl.dont_dead_if_no_hero)
                {
                    G.GAME.hero_dead();
                }
            }
        }
        next_EV();
    }

    /// <summary>
    /// Turns every enemy in E_list into an eye over 0.75 s. The enemies jitter for the first 0.5 s,
    /// play their velocity animation and the birth sound at 0.1 s, and show a burn effect at 0.25
    /// s. At 0.5 s each is removed from the grid, destroyed and replaced by a new eye object on the
    /// same cell.
    /// </summary>
    void EV_eye_poison_morph()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        if (EV.phase < 0.5f)
        {
            // Each frame the enemy is lerped toward a random point within half a cell of Vto, by a
            // factor equal to the phase. The pull therefore grows from 0 to about 0.5.
            foreach (ene e in EV.E_list)
            {
                Vector3 rand = e.OBJ.Vto + new Vector3(UnityEngine.Random.Range(0f, 1f) - 0.5f, 0f, UnityEngine.Random.Range(0f, 1f) - 0.5f);
                e.transform.position = Vector3.Lerp(e.transform.position, rand, EV.phase);
            }
        }
        if (ph <= 0.1f & EV.phase > 0.1f)
        {
            foreach (ene e in EV.E_list)
            {
                if (e.OBJ.AUV)
                {

                    e.OBJ.veloc_anim.Invoke();
                }
            }
            G.GAME.play_sound("eye_born", false, true);
        }
        if (ph <= 0.25f & EV.phase > 0.25f)
        {
            foreach (ene e in EV.E_list)
            {
                G.GAME.add_effect("burn_eye", e.OBJ.Vto + new Vector3(0f, 2.5f, 0f), 1);
            }

        }
        if (ph <= 0.5f & EV.phase > 0.5f)
        {
            foreach (ene e in EV.E_list)
            {

                // Life is zeroed and the grid entry at Vfrom cleared before Destroy, which Unity
                // applies only at the end of the frame.
                e.OBJ.life = 0;
                G.GAME.grid_remove_obj(e.OBJ.Vfrom, e.OBJ);
                Vector3 pos = e.OBJ.Vto;
                Destroy(e.gameObject);
                GameObject eye = G.GAME.add_obj("eye", pos);
                eye.GetComponent<obj>().switch_stretch = 1f;
                G.GAME.add_effect("bang_eye_small", pos + new Vector3(0f, 2.5f, 0f), 4);
            }
        }

        if (EV.phase > 0.75f)
        {
            next_EV();
        }
    }

    /// <summary>
    /// Eye-poison blast at EV.V. The first frame plays effects and sound and collects every active,
    /// findable enemy with npc below zero whose Vto lies strictly within 1.5 of V on both x and z;
    /// on integer cells this is the 3x3 block. Each gets substract_life(0), and the group is handed
    /// to EV_eye_poison_morph at index 1. The morph therefore starts when this event ends after 0.4
    /// s.
    /// </summary>
    void EV_eye_poison()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        if (ph == 0f)
        {
            G.GAME.add_effect("bang_eye", EV.V + new Vector3(0f, 2.5f, 0f), 6);
            G.GAME.add_effect("bang_eye_small", EV.V + new Vector3(0f, 2.5f, 0f), 4);
            G.GAME.add_effect("bang_wave", EV.V + new Vector3(0, 1, 0), 1);
            G.GAME.add_effect("bloob_trail_eye", EV.V - new Vector3(0f, 1.75f, 0f), 1);
            G.GAME.play_sound("eye_poof", false, true);

            List<ene> eneS = new List<ene>();
            foreach (ene e in G.GAME.level.ENES)
            {
                if (e.OBJ.npc < 0 && e.gameObject.active && !e.OBJ.hide_from_get_obj && EV.V.z + 1.5f > e.OBJ.Vto.z && EV.V.z - 1.5f < e.OBJ.Vto.z && EV.V.x + 1.5f > e.OBJ.Vto.x && EV.V.x - 1.5f < e.OBJ.Vto.x)
                {
                    eneS.Add(e);
                    e.OBJ.substract_life(0);
                }
            }
            if (eneS.Count > 0)
            {
                add_EV_eye_poison_morph(eneS);
            }
        }


        if (EV.phase > 0.4f)
        {
            next_EV();
        }
    }

    /// <summary>
    /// Resolves a ground block that landed on a hole. The block is destroyed. The object get_obj
    /// then reports at that cell is removed with DestroyImmediate, which takes effect at once
    /// rather than at frame end. Every hole in the surrounding 3x3 is then rebuilt. If the block is
    /// already gone, the event just finishes.
    /// </summary>
    void EV_ground_block_activate()
    {
        if (EV.O)
        {
            Vector3 P = EV.O.Vto;
            Destroy(EV.O.gameObject);
            G.GAME.play_sound("ground_break", false, true);
            G.GAME.add_effect("dust_floor", P + new Vector3(0, 1.5f, 0), 5);
            obj O = G.GAME.get_obj(P, null);
            if (O)
            {
                DestroyImmediate(O.gameObject);

                for (int x = -1; x < 2; x++)
                {
                    for (int z = -1; z < 2; z++)
                    {
                        obj o = G.GAME.get_obj(P + new Vector3(x, 0f, z), null);
                        if (o && o.is_hole)
                        {
                            o.is_hole.rebuild_hole();
                        }
                    }
                }

            }
        }
        next_EV();
    }

    /// <summary>
    /// Reveals hidden mines near the hero. A mine with phaseL 0 whose position is strictly within
    /// 1.5 of the hero's Vto on x and z, the 3x3 block, gets phaseL 1 and its trigger mesh shown.
    /// Mines already revealed are skipped. One alarm and sound play if any mine was revealed in
    /// this pass.
    /// </summary>
    void EV_check_mines_visible()
    {
        if (G.GAME.level.heroT)
        {
            bool check = false;
            foreach (Fobj F in G.GAME.level.MINES)
            {
                if (F.phaseL == 0)
                {

                    if (G.GAME.level.heroO.Vto.z + 1.5f > F.transform.position.z)
                    {
                        if (G.GAME.level.heroO.Vto.z - 1.5f < F.transform.position.z)
                        {
                            if (G.GAME.level.heroO.Vto.x + 1.5f > F.transform.position.x)
                            {
                                if (G.GAME.level.heroO.Vto.x - 1.5f < F.transform.position.x)
                                {
                                    check = true;
                                    F.phaseL = 1;
                                    F.GetComponent<trigger>().mesh.active = true;
                                }
                            }
                        }
                    }
                }
            }
            if (check)
            {
                G.GAME.add_effect("blue_alarm", G.GAME.level.heroT.position + new Vector3(0, 1, 0.5f), 1);
                G.GAME.play_sound("victim_find_target", true);
            }
        }
        next_EV();
    }

    /// <summary>
    /// Explodes a mine at once: an EV_bang at its position goes to index 1, both after_mines flags
    /// are raised and the mine object is destroyed. A mine that is already destroyed just finishes
    /// the event.
    /// </summary>
    void EV_mine_bang()
    {
        if (EV.GO)
        {
            add_EV_bang(EV.GO.transform.position, true);
            after_mines_check_hiders = true;
            after_mines_check_aims = true;
            Destroy(EV.GO);
            next_EV();
        }
        else
        {
            next_EV();
        }
    }

    /// <summary>
    /// Same as EV_mine_bang, after a 0.45 s fuse. The timer sound plays on the first frame because
    /// phase is tested before it is advanced.
    /// </summary>
    void EV_mine_timer_bang()
    {
        if (EV.GO)
        {
            if (EV.phase == 0f)
            {
                G.GAME.play_sound("mine_timer", true);
            }
            EV.phase += Time.deltaTime;
            if (EV.phase > 0.45f)
            {
                add_EV_bang(EV.GO.transform.position, true);
                after_mines_check_hiders = true;
                after_mines_check_aims = true;
                Destroy(EV.GO);
                next_EV();
            }
        }
        else
        {
            next_EV();
        }
    }

    /// <summary>
    /// Ends a cinematic. add_EV_end_cinematic starts the phase at -0.1, so the cinematic flags
    /// clear after 0.55 s. The two cinematic planes then fade at 4 alpha per second, about 0.19 s
    /// from their 0.75 cap. A hero alarm shows at phase 0.8, and the game UI returns at 1.2, which
    /// is 1.3 s in total.
    /// </summary>
    void EV_end_cinematic()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        if (EV.phase > 0.45f)
        {
            if (EV.E)
            {
                EV.E.cinematic = false;
            }
            G.GAME.level.cinematic_mod = false;
        }

        if (EV.phase > 0.45f)
        {
            for (int i = 0; i < 2; i++)
            {
                G.NUI.cinematic_planes[i].color = new Color(0f, 0f, 0f, Mathf.Clamp(G.NUI.cinematic_planes[i].color.a - Time.deltaTime * 4f, 0f, 0.75f));
            }
        }

        if (ph <= 0.8f && EV.phase > 0.8f)
        {
            if (G.GAME.level.heroT)
            {
                G.GAME.add_effect("blue_alarm", G.GAME.level.heroT.position + new Vector3(0, 1, 0.5f), 1);
                G.GAME.play_sound("victim_find_target", true);
            }
        }

        if (EV.phase > 1.2f)
        {
            G.NUI.show_group("game_level");
            next_EV();
        }
    }

    /// <summary>
    /// A 0.2 s wait that does nothing else. EV_check_hiden_ene queues three of them to hold a
    /// cinematic reveal for about 0.6 s.
    /// </summary>
    void EV_pause()
    {
        EV.phase += Time.deltaTime;

        if (EV.phase > 0.2f)
        {
            next_EV();
        }
    }

    /// <summary>
    /// Intro of the first level, 2 s. A quake shake and sound come at 0.25 s and a question mark
    /// over the hero at 1.25 s. It ends with the game UI and the move tutorial shown.
    /// </summary>
    void EV_level_01_start()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        if (ph <= 0.25f & EV.phase > 0.25f)
        {
            G.GAME.cam_shake = 2;
            G.GAME.play_sound("earthsquake", true);
        }
        if (ph <= 1.25f & EV.phase > 1.25f)
        {

            G.GAME.add_effect("blue_question", G.GAME.level.heroT.position + new Vector3(0, 1, 0.5f), 1);
            G.GAME.play_sound("victim_find_target", true);
        }
        if (EV.phase > 2f)
        {
            G.NUI.show_group("game_level");
            G.NUI.tutor_move.active = true;
            next_EV();
        }
    }

    /// <summary>
    /// Finale of the first level. add_EV_level_01_end starts the phase at -0.5, so the first block
    /// fires when the phase crosses 0, half a second in. It hides the UI, finds the copter by name
    /// in ALL_OBJS and plays alarms over the hero and VICTIMS[0]. Both then jump into the copter
    /// and vanish at 2. The rotor spins up, the copter's Animator takes over at 3.5, and a fade to
    /// black ends the level.
    /// </summary>
    void EV_level_01_end()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;

        if (ph <= 0.0f & EV.phase > 0.0f)
        {
            G.NUI.show_group("");

            foreach (obj o in G.GAME.level.ALL_OBJS)
            {
                if (o.name == "copter")
                {
                    EV.O = o;
                    break;
                }
            }

            G.GAME.add_effect("blue_alarm", G.GAME.level.heroT.position + new Vector3(0, 1, 0.5f), 1);
            G.GAME.add_effect("blue_alarm", G.GAME.level.VICTIMS[0].transform.position + new Vector3(0, 1, 0.5f), 1);
            G.GAME.play_sound("victim_find_target", true);
        }
        // From phase 0 the camera follows the copter on x. On z it follows the copter's first
        // child, clamped between 0 and copter z + 2, and closes 2*dt of the gap per frame.
        if (EV.phase > 0f)
        {
            float zz = Mathf.Clamp(EV.O.transform.GetChild(0).position.z, 0, EV.O.transform.position.z + 2f);
            G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, new Vector3(EV.O.transform.position.x, 0f, zz), Time.deltaTime * 2f);
        }
        // Extra increments speed up parts of the timeline. Between 0 and 1 the phase grows 1.7
        // times faster, about 0.59 s. Between 1 and 2 (below) it grows 2.5 times faster, so the
        // jump takes about 0.4 s.
        if (EV.phase > 0f && EV.phase < 1f)
        {
            EV.phase += Time.deltaTime * 0.7f;
        }

        if (ph <= 1f & EV.phase > 1f)
        {
            G.GAME.level.heroO.AUV.setframe(8);
            G.GAME.level.VICTIMS[0].OBJ.AUV.setframe(8);

            G.GAME.play_sound("throwing", true, true);
        }

        if (EV.phase > 1f & EV.phase < 2f)
        {
            EV.phase += Time.deltaTime * 1.5f;
            // Jump arc: phh runs from 0 to 1, and sin(phh*180deg) adds up to one cell on z at the
            // midpoint. This sits on top of a straight lerp from each character's cell to the
            // copter position offset by half a cell.
            float phh = EV.phase - 1f;
            float jump = Mathf.Sin(phh * 180f * Mathf.Deg2Rad);
            G.GAME.level.heroT.position = Vector3.Lerp(G.GAME.level.heroO.Vto, EV.O.transform.position + new Vector3(0.5f, 0.5f, 0.5f + jump), phh);
            G.GAME.level.VICTIMS[0].transform.position = Vector3.Lerp(G.GAME.level.VICTIMS[0].OBJ.Vto, EV.O.transform.position + new Vector3(0.5f, 0.5f, 0.5f + jump), phh);
        }
        if (ph <= 2f & EV.phase > 2f)
        {
            EV.O.switch_stretch = 0.75f;
            G.GAME.level.heroT.gameObject.active = false;
            G.GAME.level.VICTIMS[0].gameObject.active = false;
            G.GAME.play_sound("item_jetpack", true, true);
        }
        if (ph <= 2.25f & EV.phase > 2.25f)
        {
            G.GAME.play_sound("copter_turn_up", true);
            G.GAME.share_objs.copter_loop.volume = 0f;
            if (!G.GAME.share_objs.copter_loop.isPlaying)
            {
                G.GAME.share_objs.copter_loop.Play();
            }
        }

        // Rotor spin-up: the angle is phh^2 * 500 degrees, about 281 degrees at 0.75 into the
        // window. The loop volume rises as phh*1.3, to about 0.98.
        if (EV.phase > 2.25f & EV.phase < 3f)
        {
            float phh = EV.phase - 2.25f;
            EV.O.transform.GetChild(0).GetChild(1).GetChild(0).localEulerAngles = new Vector3(0, 0, phh * phh * 500f);
            G.GAME.share_objs.copter_loop.volume = phh * 1.3f;
        }

        if (ph <= 3f & EV.phase > 3f)
        {
            EV.O.transform.GetChild(0).GetChild(1).gameObject.active = false;
            EV.O.transform.GetChild(0).GetChild(2).gameObject.active = true;
        }

        if (ph <= 3.5f & EV.phase > 3.5f)
        {
            EV.O.GetComponent<Animator>().enabled = true;
        }

        // Once the Animator runs, the loop volume fades over the last quarter of the clip: 1 -
        // clamp(t - 0.75, 0, 0.25) * 4, so normalizedTime 0.875 gives 0.5. After 0.8 the black
        // overlay is switched on at alpha 0 for one frame, then gains 1 alpha per second.
        if (EV.phase > 3.5f)
        {
            G.GAME.share_objs.copter_loop.volume = 1f - Mathf.Clamp(EV.O.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime - 0.75f, 0f, 0.25f) * 4f;
            if (EV.O.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.8f)
            {
                if (!G.NUI.post.black.gameObject.active)
                {
                    G.NUI.post.black.gameObject.active = true;
                    G.NUI.post.black.color = new Color(0f, 0f, 0f, 0f);
                }
                else
                {
                    float NC = Mathf.Clamp01(G.NUI.post.black.color.a + Time.deltaTime);
                    G.NUI.post.black.color = new Color(0f, 0f, 0f, NC);
                    // NC reaches exactly 1 because Clamp01 caps it. Only then are the open victims
                    // recorded as evacuated and counted, the level stats reported and the main
                    // menu loaded.
                    if (NC == 1f)
                    {
                        G.PL.evaq_victims = G.PL.open_victims;
                        G.PL.saved_lvl_victims += G.PL.open_victims.Count;
                        G.PL.add_opened_victims();
                        G.NUI.report_level_stat();
                        G.GAME.goto_main_menu();
                        next_EV();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Consumes the daily checkpoints the hero has passed. It walks DAILY_CP in order; each point
    /// whose z is below hero z + 0.5 saves last_pos (hero x, point z) and a copy of the hero's
    /// items, and is then removed and destroyed. The walk stops at the first point not yet reached,
    /// so entries after it wait for a later call even if they are behind the hero.
    /// </summary>
    void EV_dailypoints()
    {
        if (G.GAME.level.heroT && G.GAME.level.DAILY_CP.Count > 0)
        {
            List<Transform> RT = new List<Transform>();
            foreach (Transform T in G.GAME.level.DAILY_CP)
            {
                if (T.position.z < G.GAME.level.heroT.position.z + 0.5f)
                {
                    G.PL.last_pos = new Vector3(G.GAME.level.heroT.position.x, 0, T.position.z);
                    // The list is rebuilt for each reached point, so the saved items come from the
                    // last point reached in this call. Only count, enable, maxcount, modifer and
                    // modifer_count are copied into new _item records.
                    G.PL.items = new List<hero._item>();
                    foreach (hero._item item in G.GAME.level.heroS.items)
                    {
                        hero._item newitem = new hero._item();
                        newitem.count = item.count;
                        newitem.enable = item.enable;
                        newitem.maxcount = item.maxcount;
                        newitem.modifer = item.modifer;
                        newitem.modifer_count = item.modifer_count;
                        G.PL.items.Add(newitem);
                    }

                    RT.Add(T);

                }
                else
                {
                    break;
                }
            }

            // Removal comes after the walk, because calling List.Remove on DAILY_CP inside the
            // foreach over it would make the enumerator throw.
            foreach (Transform T in RT)
            {
                G.GAME.level.DAILY_CP.Remove(T);
                Destroy(T.gameObject);
            }
        }
        next_EV();
    }

    /// <summary>
    /// Switches the UI to the laboratory group and finishes.
    /// </summary>
    void EV_open_lab()
    {
        G.NUI.show_group("laboratory");
        next_EV();
    }

    /// <summary>
    /// Shakes the closed daily button for 0.25 s (phase at 4x). Each frame it eases toward its rest
    /// position plus a random offset of up to 50*(1 - phase) local units, so the shake dies out. It
    /// is then put back exactly. The focus overlay stays active but fully transparent while this
    /// runs.
    /// </summary>
    void EV_shake_closed_dail()
    {
        G.NUI.MM_daily_focus.gameObject.active = true;
        G.NUI.MM_daily_focus.color = new Color(0f, 0f, 0f, 0f);
        float ph = EV.phase;
        EV.phase += Time.deltaTime * 4f;
        if (ph == 0f)
        {
            G.GAME.play_sound("daily_close");
            EV.V = G.NUI.MM_daily_close.transform.localPosition;
        }

        G.NUI.MM_daily_close.transform.localPosition = Vector3.Lerp(G.NUI.MM_daily_close.transform.localPosition, EV.V + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * (1f - EV.phase) * 50f, Time.deltaTime * 25f);

        if (EV.phase > 1f)
        {
            G.NUI.MM_daily_focus.gameObject.active = false;
            G.NUI.MM_daily_close.transform.localPosition = EV.V;
            next_EV();
        }





    }

    /// <summary>
    /// Daily unlock reveal, about 4 s; the thresholds test ph, the phase before this frame's step.
    /// Until 1 s the focus overlay darkens to at most 0.5 alpha. From 1 to 2 s the closed button
    /// shakes with amplitude (phase - 1) * 50. After 2 s it is swapped for the open panel; the glow
    /// fades between 2 and 3 s and the focus between 2.75 and 3.75 s. After 4 s the flag is saved
    /// and daily_unlocked is shown.
    /// </summary>
    void EV_open_daily()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime;
        if (ph == 0f)
        {
            EV.V = G.NUI.MM_daily_close.transform.localPosition;
        }
        G.GP.finger.gameObject.active = false;
        G.NUI.MM_daily_focus.gameObject.active = true;
        if (ph < 1f)
        {

            G.NUI.MM_daily_focus.color = new Color(0f, 0f, 0f, Mathf.Clamp(EV.phase - 0.25f, 0f, 0.25f) * 2f);
        }
        if (ph > 1f & ph < 2f)
        {
            G.NUI.MM_daily_close.transform.localPosition = Vector3.Lerp(G.NUI.MM_daily_close.transform.localPosition, EV.V + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * (EV.phase - 1f) * 50f, Time.deltaTime * 25f);
        }
        if (ph > 2f)
        {
            G.NUI.MM_daily_close.transform.localPosition = EV.V;
            // MM_daily is inactive only on the first frame past 2 s, so the success effect and
            // sound play once.
            if (!G.NUI.MM_daily.active)
            {
                G.GAME.add_effect("success", new Vector3(G.CamRoot.position.x, 24.29f, G.CamRoot.position.z), 75);
                G.GAME.play_sound("open_new_stuff");
            }
            G.NUI.MM_daily_close.active = false;
            G.NUI.MM_daily.active = true;
            G.NUI.post.glow.gameObject.active = true;
            G.NUI.post.glow.color = new Color(1f, 1f, 1f, Mathf.Clamp01(3f - EV.phase));

            G.NUI.MM_daily_focus.color = new Color(0f, 0f, 0f, Mathf.Clamp01(3.75f - EV.phase));
        }

        if (ph > 4f)
        {
            G.NUI.post.glow.gameObject.active = false;
            G.NUI.MM_daily_focus.gameObject.active = false;
            G.PL.daily_open = true;
            G.SL.save_sets();
            G.NUI.show_group("daily_unlocked");
            next_EV();
        }




    }

    /// <summary>
    /// Fades the black overlay out over 0.5 s (phase at 2x, alpha 1 - phase). If the parachutist is
    /// showing, it slides from (-15, 35, -0.5) to (2.5, -90, -0.5) along phase_veloc while it and
    /// the wind fade. Both are hidden when the fade ends.
    /// </summary>
    void EV_fade_off()
    {
        float ph = EV.phase;
        EV.phase += Time.deltaTime * 2f;
        G.NUI.post.black.gameObject.active = true;
        G.NUI.post.black.color = new Color(0f, 0f, 0f, 1f - EV.phase);
        if (G.NUI.post.parachutist.active)
        {
            G.NUI.post.parachutist.transform.localPosition = Vector3.Lerp(new Vector3(-15f, 35f, -0.5f), new Vector3(-15f, 35f, -0.5f) - new Vector3(-17.5f, 125f, 0f), G.GAME.curves.phase_veloc.Evaluate(EV.phase));
            G.NUI.post.parachutist.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f - EV.phase);
            G.NUI.post.parachutist.transform.GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f - EV.phase);
            G.NUI.post.wind.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f - EV.phase);
            // The wind texture scrolls vertically by phase_veloc * 0.125.
            G.NUI.post.wind.GetComponent<Image>().material.SetTextureOffset("_MainTex", new Vector2(0, -G.GAME.curves.phase_veloc.Evaluate(EV.phase)) * 0.125f);
        }

        if (EV.phase > 1f)
        {
            G.NUI.post.black.gameObject.active = false;
            if (G.NUI.post.parachutist.active)
            {

                G.NUI.post.parachutist.active = false;
                G.NUI.post.wind.active = false;
            }
            next_EV();
        }
    }
    /// <summary>
    /// Mirror of EV_fade_off: the black alpha rises with the phase over 0.5 s. On the first frame
    /// the parachutist and wind are shown only if the current UI group is daily_calendar, main_menu
    /// or fin_level_screen, using the current hero's skin texture. The parachutist then drops from
    /// (-32.5, 160, -0.5) to (-15, 35, -0.5). The overlay is left fully black when the event ends.
    /// </summary>
    void EV_fade_on()
    {
        if (EV.phase == 0f)
        {
            EV.hold_cam = true;
            if (G.NUI.cur_group == "daily_calendar" || G.NUI.cur_group == "main_menu" || G.NUI.cur_group == "fin_level_screen")
            {
                G.NUI.post.parachutist.active = true;
                G.NUI.post.parachutist.transform.GetChild(1).GetComponent<Image>().material.mainTexture = G.GAME.CHARS[G.PL.cur_hero].skin.mainTexture;
                G.NUI.post.wind.active = true;
            }
        }
        float ph = EV.phase;
        EV.phase += Time.deltaTime * 2f;
        G.NUI.post.black.gameObject.active = true;
        G.NUI.post.black.color = new Color(0f, 0f, 0f, EV.phase);
        if (G.NUI.post.parachutist.active)
        {

            G.NUI.post.parachutist.transform.localPosition = Vector3.Lerp(new Vector3(-15f, 35f, -0.5f) + new Vector3(-17.5f, 125f, 0f), new Vector3(-15f, 35f, -0.5f), 1f - G.GAME.curves.phase_veloc.Evaluate(1f - EV.phase));
            G.NUI.post.parachutist.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, EV.phase);
            G.NUI.post.parachutist.transform.GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, EV.phase);
            G.NUI.post.wind.GetComponent<Image>().color = new Color(1f, 1f, 1f, EV.phase);
            G.NUI.post.wind.GetComponent<Image>().material.SetTextureOffset("_MainTex", new Vector2(0, G.GAME.curves.phase_veloc.Evaluate(1f - EV.phase)) * 0.125f);
        }

        if (EV.phase > 1f)
        {

            next_EV();
        }
    }

    /// <summary>
    /// The event is removed before load_level_go is called with the stored name. loop is already
    /// set, so the next event is dispatched in this same frame.
    /// </summary>
    void EV_load_level()
    {
        next_EV();
        G.GAME.load_level_go(EV.ST1);
    }

    /// <summary>
    /// Daily-level win, 3 s, which runs only while the hero lives and otherwise finishes at once.
    /// The first frame hides the UI, marks the level finished, starts the pump with 20 energy
    /// bursts, and fixes a camera target at x 4 on the hero's z. The target slides there from the
    /// hero over 1.33 s (phase * 0.75), and jelly_wave_z drops 2 per second. At 3 s
    /// fin_daily_screen opens and the wave is set 10 behind the camera.
    /// </summary>
    void EV_win_daily()
    {
        if (G.GAME.level.heroO && G.GAME.level.heroO.life > 0)
        {
            float ph = EV.phase;


            if (ph == 0f)
            {
                EV.hold_cam = true;
                G.NUI.show_group("");
                EV.V = new Vector3(4f, 0f, G.GAME.level.heroT.position.z);
                G.GAME.level.lvl.fin_lvl = true;
                G.GAME.level.lvl.daily_pump.Play();

                for (int i = 0; i < 20; i++)
                {
                    G.GAME.add_effect("energy", G.GAME.level.lvl.daily_pump.transform.position + new Vector3(UnityEngine.Random.Range(-2f, 2f), 2f, UnityEngine.Random.Range(-1f, 1f)), 1);
                }
                G.GAME.play_sound("daily_pump", false, true);
            }

            if (EV.phase < 1f && UnityEngine.Random.Range(0, 5) == 0)
            {
                G.GAME.add_effect("energy", G.GAME.level.lvl.daily_pump.transform.position + new Vector3(UnityEngine.Random.Range(-2f, 2f), 2f, UnityEngine.Random.Range(-1f, 1f)), 1);

            }

            EV.phase += Time.deltaTime;
            G.GAME.share_objs.jelly_wave_z -= Time.deltaTime * 2;

            Vector3 POS = G.GAME.level.heroT.position;

            POS = Vector3.Lerp(POS, EV.V, Mathf.Clamp01(EV.phase * 0.75f));

            G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, POS, Time.deltaTime * 10f);

            if (EV.phase >= 3f)
            {
                G.NUI.show_group("fin_daily_screen");
                next_EV();
                G.GAME.share_objs.jelly_wave_z = G.CamRoot.position.z - 10;
            }

        }
        else
        {
            next_EV();
        }
    }

    /// <summary>
    /// Camera focus on a hidden enemy, 2.5 s. The target is the enemy's position, plus half a cell
    /// on x and z for a boss, blended in from the hero over the first second. At 1.25 s the enemy
    /// becomes findable and visible with its fall frame. At 1.7 s it lands with dust, a stretch, a
    /// shake and, for a boss, its start sound. Emptying show_after keeps EV_check_hiden_ene from
    /// revealing it again.
    /// </summary>
    void EV_show_hiden_ene_focus()
    {
        float ph = EV.phase;

        if (ph == 0f)
        {
            G.NUI.show_group("");
            EV.V = EV.E.transform.position;
            if (EV.E.isboss)
            {
                EV.V += new Vector3(0.5f, 0, 0.5f);
            }
        }

        EV.phase += Time.deltaTime;

        Vector3 POS = G.GAME.level.heroT.position;

        POS = Vector3.Lerp(POS, EV.V, Mathf.Clamp01(EV.phase));

        G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, POS, Time.deltaTime * 10f);

        if (ph <= 1.25f & EV.phase >= 1.25f)
        {
            EV.E.OBJ.hide_from_get_obj = false;
            EV.E.OBJ.enable_meshrender(true);
            EV.E.show_after = new List<GameObject>();
            if (EV.E.OBJ.AUV)
            {
                EV.E.OBJ.AUV.setframe(EV.E.anim.fall);
            }

        }

        if (ph <= 1.7f & EV.phase >= 1.7f)
        {
            // The dust offsets on x are 0.5 + (i*0.2 - 1): ten puffs from -0.5 to 1.3, 0.2 apart.
            for (int i = 0; i < 10; i++)
            {
                G.GAME.add_effect("dust_floor", EV.E.OBJ.Vto + new Vector3(0.5f + (i * 0.2f - 1f), 1, 0), 1);
            }




            EV.E.OBJ.switch_stretch = 1f;
            if (EV.E.OBJ.AUV)
            {
                EV.E.OBJ.AUV.setframe(EV.E.anim.stay);
            }
            if (EV.E.isboss)
            {
                G.GAME.play_sound(EV.E.isboss.sounds.start, true, false);
            }

            G.GAME.cam_shake = 1f;

        }
        // The drop offset uses the show_ene curve at (phase - 1.25) * 1.2, which is negative
        // before 1.25 s. The enemy is positioned from this curve every frame, including before it
        // is shown.
        EV.E.transform.position = EV.E.OBJ.Vto + new Vector3(0f, 1f, 1f) * G.GAME.curves.show_ene.Evaluate((EV.phase - 1.25f) * 1.2f);

        if (EV.phase >= 2.5f)
        {
            G.NUI.show_group("game_level");
            next_EV();
        }
    }

    /// <summary>
    /// Boss death scene, 4 s, using EV.V from add_EV_boss_dead, the boss position plus half a cell.
    /// It advances only while a hero transform exists; without one, the event stays at the head
    /// unchanged.
    /// </summary>
    void EV_boss_dead()
    {
        if (G.GAME.level.heroT)
        {

            float ph = EV.phase;

            if (ph == 0f)
            {
                G.GAME.play_sound(EV.E.isboss.sounds.start_dead, true, false);
                G.NUI.show_group("");
                EV.E.OBJ.AUV.setframe(3);
                if (EV.E.GetComponent<boss>().TM)
                {
                    EV.E.GetComponent<boss>().TM.gameObject.active = false;
                }
            }

            EV.phase += Time.deltaTime;

            Vector3 POS = G.GAME.level.heroT.position;

            POS = Vector3.Lerp(POS, EV.V, Mathf.Clamp01(EV.phase * 2f));


            // About 1 frame in 30 spawns a jelly_bloob within 45 degrees either side of +z, 0.25
            // to 1 cell from the centre, with z scaled by 0.8.
            if (UnityEngine.Random.Range(0, 30) == 0)
            {
                float anglerand = UnityEngine.Random.Range(-45, 45) * Mathf.Deg2Rad;
                float lerp = UnityEngine.Random.Range(0.25f, 1f);
                G.GAME.add_effect("jelly_bloob", EV.V + new Vector3(Mathf.Sin(anglerand) * lerp, 1, Mathf.Cos(anglerand) * lerp * 0.8f), 1);
            }

            // phase2 counts down between hit bursts. During the first 2 s, each time it drops
            // below zero a hit effect and sound play, it resets to 0.125 to 0.25 s, and one time
            // in three the boss loses 1 life.
            EV.phase2 -= Time.deltaTime;
            if (EV.phase2 < 0f & EV.phase < 2f)
            {
                G.GAME.add_effect("dead_effect", EV.V + new Vector3(UnityEngine.Random.Range(-1f, 1f), 2, UnityEngine.Random.Range(-1, 1f)), 1);
                G.GAME.play_sound("hit_body", true, true);
                EV.phase2 = UnityEngine.Random.Range(0.125f, 0.25f);
                if (UnityEngine.Random.Range(0, 3) == 0)
                {
                    EV.E.OBJ.substract_life(1);
                }
            }

            // At 2.5 s the burst spawns 40 blobs, the last 5 of them big, plus 5 trails. It then
            // destroys every body object except the boss's own obj, and finally the boss itself.
            if (ph <= 2.5f & EV.phase >= 2.5f)
            {
                G.GAME.play_sound(EV.E.isboss.sounds.end_dead, true, false);
                G.GAME.cam_shake = 1f;
                for (int i = 0; i < 40; i++)
                {
                    if (i < 35)
                    {
                        G.GAME.add_effect("kill_blob", EV.V + new Vector3(UnityEngine.Random.Range(-1f, 1f), 1f, UnityEngine.Random.Range(-1, 1f)), 2);
                    }
                    else
                    {
                        G.GAME.add_effect("kill_blob_big", EV.V + new Vector3(UnityEngine.Random.Range(-1f, 1f), 1f, UnityEngine.Random.Range(-1, 1f)), 2);
                    }
                    if (i < 5)
                    {
                        G.GAME.add_effect("bloob_trail", EV.V + new Vector3(UnityEngine.Random.Range(-1f, 1f), -2f, UnityEngine.Random.Range(-1, 1f)), 1);
                    }
                }

                foreach (obj o in EV.E.GetComponent<boss>().BODYOBJS)
                {
                    if (o != EV.E.OBJ)
                    {
                        Destroy(o.gameObject);
                    }
                }
                Destroy(EV.E.gameObject);
            }

            // At 4 s the three checks are inserted at index 1, so they run in reverse order:
            // EV_check_EPoint_targets, then EV_check_gates, then EV_check_hiders when hiders are
            // in use.
            if (ph <= 4f & EV.phase >= 4f)
            {
                G.NUI.show_group("game_level");
                if (G.GAME.level.XEV_HIDERS)
                {
                    add_EV("EV_check_hiders", true);
                }
                add_EV("EV_check_gates", true);
                add_EV("EV_check_EPoint_targets", true);
                next_EV();
            }

            // The camera follows POS, which moves from the hero to EV.V over the first half second
            // (phase * 2).
            G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, POS, Time.deltaTime * 10f);
        }
    }

    /// <summary>
    /// Boss1 spawns one child at EV.V. The first frame plays the attack frame, sound and a
    /// boss1_add_child effect. After 0.1 s a sucker, mops or spider, with equal odds from
    /// Random.Range(0,3), is created hidden on EV.V. The stay frame is queued at the end, and
    /// EV_check_hiden_ene at index 1 reveals the child next, because the child lists itself in
    /// show_after.
    /// </summary>
    void EV_boss1_add_child()
    {
        float ph = EV.phase;

        if (ph == 0f)
        {
            G.GAME.add_effect("boss1_add_child", EV.E.transform.position + new Vector3(0.5f, 1f, 1.75f), 10);
            if (EV.E.OBJ.AUV)
            {

                EV.E.OBJ.AUV.setframe(EV.E.anim.attack);
                G.GAME.play_sound(EV.E.isboss.sounds.attack, true, false);
            }
        }

        EV.phase += Time.deltaTime;

        if (EV.phase > 0.1f)
        {
            string enetype = "sucker";
            int chance = UnityEngine.Random.Range(0, 3);
            if (chance == 1)
            {
                enetype = "mops";
            }
            if (chance == 2)
            {
                enetype = "spider";
            }
            ene e = G.GAME.add_obj(enetype, EV.V).GetComponent<ene>();
            e.show_after.Add(e.gameObject);

            G.GAME.level.ENES.Add(e);
            e.OBJ = e.GetComponent<obj>();
            e.OBJ.pos2(EV.V);
            e.OBJ.enable_meshrender(false);


            add_EV_boss_stay_frame(EV.E);
            add_EV("EV_check_hiden_ene", true);
            EV.E.isboss.childs.Add(e.gameObject);
            next_EV();
            EV.E.OBJ.switch_stretch = 1f;
        }
    }

    /// <summary>
    /// Puts EV.E back on its stay frame if it has an AUV. EV_boss1_add_child queues this behind
    /// everything already waiting.
    /// </summary>
    void EV_boss_stay_frame()
    {
        if (EV.E.OBJ.AUV)
        {

            EV.E.OBJ.AUV.setframe(EV.E.anim.stay);
        }
        next_EV();
    }

    /// <summary>
    /// Fires every level trigger that something stands on, testing the trigger's own cell and then
    /// each cell in T.childs. With only_by_hero the occupant must be the hero, or the controllable
    /// enemy when one is set; otherwise any object fires it. A trigger fires at most once per pass,
    /// even when several of its cells are occupied.
    /// </summary>
    void EV_check_triggers()
    {
        int count = G.GAME.level.TRIGGERS.Count;
        for (int i = 0; i < count; i++)
        {
            // trigger_event may remove triggers from the list. When the list has shrunk, i steps
            // back by the amount it shrank and count is updated. Example: with 5 triggers, the one
            // at i = 2 removes itself; on the next pass i = 3 and count 5 > 4, so i becomes 2 and
            // count 4, and the trigger that moved into slot 2 is tested.
            if (count > G.GAME.level.TRIGGERS.Count)
            {
                i -= count - G.GAME.level.TRIGGERS.Count;
                count = G.GAME.level.TRIGGERS.Count;
            }

            trigger T = G.GAME.level.TRIGGERS[i];
            bool fired = false;
            obj o = G.GAME.get_obj(T.transform.position, null);
            obj heroO = G.GAME.level.heroO;
            if (G.GAME.level.lvl.controlable_ene)
            {
                heroO = G.GAME.level.lvl.controlable_ene;
            }
            if (o && o == heroO && T.only_by_hero || o && !T.only_by_hero)
            {
                fired = true;
            }
            if (!fired)
            {
                foreach (Transform c in T.childs)
                {
                    o = G.GAME.get_obj(c.position, null);
                    if (o && o == heroO && T.only_by_hero || o && !T.only_by_hero)
                    {
                        fired = true;
                    }
                }
            }

            if (fired)
            {
                T.trigger_event.Invoke();
            }
        }

        next_EV();


    }

    /// <summary>
    /// Waits 0.5 s, then finishes and opens the continue_daily group.
    /// </summary>
    void EV_show_continue_daily()
    {
        EV.phase += Time.deltaTime;

        if (EV.phase > 0.5f)
        {
            next_EV();
            G.NUI.show_group("continue_daily");
        }
    }

    /// <summary>
    /// After 0.5 s it calls G.ANAL.dead_on_level with the level name and the saved last_pos,
    /// skipping the daily level and an unnamed one. It then opens the dead_screen group with a
    /// click sound.
    /// </summary>
    void EV_show_dead_screen()
    {
        EV.phase += Time.deltaTime;

        if (EV.phase > 0.5f)
        {
            if (G.GAME.level.name != "daily" && G.GAME.level.name != "")
            {
                G.ANAL.dead_on_level(G.GAME.level.name, G.PL.last_pos);
            }
            next_EV();
            G.NUI.show_group("dead_screen");
            G.GAME.play_sound("click", false, true);
        }
    }

    /// <summary>
    /// Waits 0.5 s, then calls show_ad with the tag dead_screen and finishes.
    /// </summary>
    void EV_show_dead_ad()
    {
        EV.phase += Time.deltaTime;

        if (EV.phase > 0.5f)
        {

            G.AdMob.show_ad("dead_screen");


            next_EV();
        }
    }

    /// <summary>
    /// Rebuilds every wall and hole in the scene. FindObjectsOfType returns every active obj
    /// component, not only those in the level lists. An object with both a wall and a hole
    /// component gets both rebuilt.
    /// </summary>
    void EV_rebuild_walls_and_holes()
    {
        obj[] ooo = FindObjectsOfType(typeof(obj)) as obj[];
        foreach (obj o in ooo)
        {
            wall w = o.GetComponent<wall>();
            if (w)
            {
                w.rebuild_wall();
            }
            hole h = o.GetComponent<hole>();
            if (h)
            {
                h.rebuild_hole();
            }
        }
        next_EV();
    }

    /// <summary>
    /// Calls shuffle_content on every OBJS entry that has a box component, then finishes.
    /// </summary>
    void EV_box_shuffle_content()
    {
        foreach (obj o in G.GAME.level.OBJS)
        {
            box b = o.GetComponent<box>();
            if (b)
            {
                b.shuffle_content();
            }
        }
        next_EV();
    }

    /// <summary>
    /// EV.B latches true the first time the hero stands on a checkpoint tile; without that, or
    /// without a hero, the event finishes at once. Once latched the phase runs at 1.5x. At 0.1 an
    /// opened checkpoint is saved and the game UI kept, while a closed one opens checkpoint_screen.
    /// From 0.3 the phase is pinned at 0.3 and the event waits until the current group is no longer
    /// checkpoint_screen.
    /// </summary>
    void EV_checkpoints()
    {
        if (G.GAME.level.heroT)
        {
            Fobj Fpos = G.GAME.get_Fobj(G.GAME.level.heroT.position, null);

            if (Fpos && Fpos.is_checkpoint)
            {
                EV.B = true;
            }

            // Fpos is re-read each frame from the hero's current tile. The test at 0.1, about 67
            // ms after the latch, reads is_checkpoint.opened from it.
            if (EV.B)
            {
                float ph = EV.phase;
                EV.phase += Time.deltaTime * 1.5f;
                if (ph <= 0.1f & EV.phase >= 0.1f)
                {
                    if (Fpos.is_checkpoint.opened)
                    {
                        G.PL.set_checkpoint();
                        G.NUI.show_group("game_level");
                    }
                    else
                    {
                        G.NUI.show_group("checkpoint_screen");
                    }
                }
                if (EV.phase > 0.3f)
                {
                    if (G.NUI.cur_group != "checkpoint_screen") { next_EV(); }
                    EV.phase = 0.3f;
                }
            }
            else
            {
                next_EV();
            }
        }
        else
        {
            next_EV();
        }
    }


    /// <summary>
    /// Turns flagged broken places into holes. A BROKEN_PLACE tile whose check flag was set by a
    /// move, push or blast over it, and which has nothing on it now, gets a hole object registered
    /// with add_this_hole, plus dust and sound, and the tile is destroyed. A flagged tile with
    /// something still on it stays flagged for a later pass.
    /// </summary>
    void EV_check_broken_places()
    {
        foreach (Fobj F in G.GAME.level.BROKEN_PLACE)
        {
            if (F.check)
            {
                if (!G.GAME.get_obj(F.transform.position, null))
                {
                    G.GAME.play_sound("ground_break", false, true);
                    G.GAME.add_obj("hole", F.transform.position).GetComponent<hole>().add_this_hole();
                    G.GAME.add_effect("dust_floor", F.transform.position + new Vector3(0, 1.5f, 0), 5);
                    Destroy(F.gameObject);
                }
            }
        }
        next_EV();
    }

    /// <summary>
    /// Reveals enemies whose show_after conditions are all met. The scan runs only on the first
    /// frame, recognised by the -0.5 start phase that add_EV sets for this name. It drops null
    /// entries, the enemy itself, opened gates and victims that found the hero. An enemy with an
    /// empty list is placed on a free cell in its 3x3 and added to E_list, or destroyed if none is
    /// free. Revealed enemies fall in together over about 1 s.
    /// </summary>
    void EV_check_hiden_ene()
    {
        if (EV.phase == -0.5f)
        {
            foreach (ene e in G.GAME.level.ENES)
            {
                if (e.show_after.Count > 0)
                {
                    e.show_after.RemoveAll(GO => GO == null);
                    List<GameObject> DD = new List<GameObject>();
                    foreach (GameObject go in e.show_after)
                    {
                        if (go == e.gameObject)
                        {
                            DD.Add(go);
                        }

                        gate Gt = go.GetComponent<gate>();
                        if (Gt)
                        {
                            if (Gt.opened)
                            {

                                DD.Add(go);
                            }
                        }

                        victim vvt = go.GetComponent<victim>();
                        if (vvt)
                        {
                            if (vvt.find_hero)
                            {
                                DD.Add(go);
                            }
                        }



                    }
                    foreach (GameObject go in DD)
                    {
                        e.show_after.Remove(go);
                    }


                    // The enemy is taken off the grid at Vto before a cell is chosen. Neighbour
                    // cells are shuffled, and unless fall_rnd_place is set the enemy's own
                    // position is tried first. Example: with its own cell free and fall_rnd_place
                    // false, it stays where it is.
                    if (e.show_after.Count == 0)
                    {
                        bool isenter = false;
                        G.GAME.grid_remove_obj(e.OBJ.Vto, e.OBJ);
                        List<Vector3> POSs = new List<Vector3>();
                        for (int z = -1; z < 2; z++)
                        {
                            for (int x = -1; x < 2; x++)
                            {
                                POSs.Add(e.transform.position + new Vector3(x, 0, z));
                            }
                        }

                        POSs = ShuffleV3List(POSs);

                        if (!e.fall_rnd_place)
                        {
                            POSs.Insert(0, e.transform.position);
                        }

                        foreach (Vector3 pos in POSs)
                        {
                            if (!G.GAME.out_of_world(pos) && !G.GAME.get_obj(pos, e.OBJ))
                            {
                                e.OBJ.pos2(pos);
                                isenter = true;
                                e.OBJ.hide_from_get_obj = false;
                                break;
                            }
                        }


                        if (isenter)
                        {
                            EV.E_list.Add(e);
                        }
                        else
                        {
                            Destroy(e.gameObject);
                        }

                    }

                }


            }
        }

        // The phase counts up from -0.5 at 1.5x. At 0, about 0.33 s in, each enemy is shown with
        // its fall frame. At 0.4 the fall sound plays once per listed enemy on the same frame, and
        // at 0.5 each lands with its stay frame. After 1, end_phase runs on each enemy still
        // alive.
        if (EV.E_list.Count > 0)
        {
            float ph = EV.phase;

            EV.phase += Time.deltaTime * 1.5f;

            foreach (ene e in EV.E_list)
            {
                if (ph <= 0f & EV.phase >= 0f)
                {
                    e.OBJ.hide_from_get_obj = false;
                    e.OBJ.enable_meshrender(true);
                    // A cinematic enemy switches on cinematic mode and queues three EV_pause at
                    // the end, 0.6 s of waiting after whatever is already queued.
                    if (e.cinematic)
                    {
                        G.GAME.level.cinematic_mod = true;
                        G.NUI.show_group("cinematic");
                        add_EV("EV_pause", false);
                        add_EV("EV_pause", false);
                        add_EV("EV_pause", false);
                    }


                    if (e.OBJ.AUV)
                    {
                        e.OBJ.AUV.setframe(e.anim.fall);
                    }

                }
                if (ph <= 0.4f & EV.phase >= 0.4f)
                {
                    G.GAME.play_sound("bloob_fall", false, true);
                }

                if (ph <= 0.5f & EV.phase >= 0.5f)
                {
                    e.OBJ.switch_stretch = 1f;
                    if (e.OBJ.AUV)
                    {
                        e.OBJ.AUV.setframe(e.anim.stay);
                    }
                }
                if (e && e.OBJ)
                {
                    e.transform.position = e.OBJ.Vto + new Vector3(0f, 1f, 1f) * G.GAME.curves.show_ene.Evaluate(EV.phase);
                }
            }


            if (EV.phase > 1f)
            {
                foreach (ene e in EV.E_list)
                {
                    if (e)
                    {
                        e.end_phase();
                    }
                }
                next_EV();
            }
        }
        else
        {
            next_EV();
        }
    }

    /// <summary>
    /// A sucker leaps onto its target. The phase runs at 3x up to 1.2 and at 4x after, so the leap
    /// lands after 0.4 s and the event ends 0.2 s later. On landing the sucker leaves the grid at
    /// Vfrom and is destroyed. A target without eye_poison loses its life, is destroyed and is
    /// replaced by a kraken; an eye_poison target survives and only flashes. If the target is
    /// already gone, Vto resets to Vfrom and the event finishes.
    /// </summary>
    void EV_sucker_morphing()
    {

        if (EV.E.target)
        {
            float ph = EV.phase;
            if (EV.phase == 0f)
            {
                EV.E.OBJ.Vto = EV.E.target.GetComponent<obj>().Vto;
                EV.E.OBJ.AUV.setframe(EV.E.anim.attack);
                G.GAME.play_sound(EV.E.anim.attack_sound);
            }
            if (EV.phase >= 1.2f)
            {
                EV.phase += Time.deltaTime * 4f;
            }
            else
            {
                EV.phase += Time.deltaTime * 3f;

            }
            if (EV.E)
            {
                // Position is the lerp from Vfrom to Vto by the clamped phase, plus a (0,1,1)
                // offset from the sucker_jump curve, which keeps running until the event ends.
                EV.E.OBJ.transform.position = Vector3.Lerp(EV.E.OBJ.Vfrom, EV.E.OBJ.Vto, Mathf.Clamp01(EV.phase)) + new Vector3(0f, 1f, 1f) * G.GAME.curves.sucker_jump.Evaluate(EV.phase);
            }

            if (EV.E && EV.E.OBJ.turnable && EV.phase < 1f)
            {
                if (EV.E.OBJ.Vto.x < EV.E.OBJ.Vfrom.x)
                {
                    EV.E.OBJ.transform.localScale = EV.E.OBJ.start_scale;
                }
                if (EV.E.OBJ.Vto.x > EV.E.OBJ.Vfrom.x)
                {
                    EV.E.OBJ.transform.localScale = new Vector3(-EV.E.OBJ.start_scale.x, EV.E.OBJ.start_scale.y, EV.E.OBJ.start_scale.z);
                }
            }

            if (ph <= 1.2f & EV.phase >= 1.2f)
            {
                G.GAME.grid_remove_obj(EV.E.OBJ.Vfrom, EV.E.OBJ);
                Vector3 pos = EV.E.OBJ.Vto;
                obj o = EV.E.target.gameObject.GetComponent<obj>();

                if (!o.eye_poison)
                {

                    if (o && o.life_enable)
                    {
                        o.life = 0;
                        if (o.AUV)
                        {
                            o.AUV.gameObject.active = false;
                        }
                    }
                }
                else
                {
                    o.switch_stretch = 1f;
                    G.GAME.add_effect("bang_eye_small", o.Vto + new Vector3(0, 2.5f, 0), 4);
                    G.GAME.add_effect("bang_eye", o.Vto + new Vector3(0, 2.5f, 0), 6);
                }


                Destroy(EV.E.gameObject);
                if (!o.eye_poison)
                {
                    Destroy(EV.E.target.gameObject);

                    GameObject k = G.GAME.add_obj("kraken", pos);
                    k.GetComponent<obj>().switch_stretch = 1f;
                    G.GAME.add_effect("kill_blob", pos + new Vector3(0, 1f, 0), 10);



                }


            }
            if (EV.phase > 2f)
            {

                if (EV.E.cinematic)
                {
                    add_EV_end_cinematic(EV.E);
                }

                next_EV();
            }
        }
        else
        {
            EV.E.OBJ.Vto = EV.E.OBJ.Vfrom;
            if (EV.E.cinematic)
            {
                add_EV_end_cinematic(EV.E);
            }
            next_EV();
        }
    }

    /// <summary>
    /// Re-evaluates every hider. If any hider's hide flag changed, the phase jumps to 0.01 and the
    /// event waits 0.25 s before calling after_hider on every enemy; check_targets keeps running
    /// each frame while it waits. If nothing changed, it finishes at once.
    /// </summary>
    void EV_check_hiders()
    {
        foreach (hider H in G.GAME.level.HIDERS)
        {
            bool was_hidden = H.hide;
            H.check_targets();
            if (was_hidden != H.hide)
            {
                EV.phase = 0.01f;
            }


        }

        if (EV.phase > 0f)
        {
            EV.phase += Time.deltaTime;
            if (EV.phase > 0.25f)
            {
                foreach (ene e in G.GAME.level.ENES)
                {
                    e.after_hider();
                }
                next_EV();
            }
        }
        else
        {
            next_EV();
        }
    }

    /// <summary>
    /// Helicopter evacuation, which runs only while the hero lives. Up to phase 2 (1.2x speed,
    /// about 1.67 s) the copter arrives and the hero and each victim that found the hero climb to a
    /// rope slot. At 2 the victims are recorded and the confirm_evacuation dialog opens. The phase
    /// stays at 2 until G.NUI.confirm is non-zero: a negative answer drops the hero back to the
    /// ground, and a positive one flies everyone away.
    /// </summary>
    void EV_start_evacuation()
    {
        if (G.GAME.level.heroO && G.GAME.level.heroO.life > 0)
        {
            copter_big CB = G.GAME.share_objs.copter_big.GetComponent<copter_big>();

            float ph = EV.phase;

            if (ph == 0f)
            {
                G.NUI.show_group("");
                EV.hold_cam = true;
            }
            // While the phase is at most 2 it is advanced and clamped to 2. The first frame that
            // reaches 2 (with ph below 2) records every victim that found the hero and opens the
            // dialog, exactly once.
            if (EV.phase <= 2f)
            {
                EV.phase += Time.deltaTime * 1.2f;
                if (EV.phase > 2f)
                {
                    EV.phase = 2f;
                    if (ph < 2f)
                    {
                        foreach (victim v in G.GAME.level.VICTIMS)
                        {
                            if (v.find_hero)
                            {
                                G.PL.evaq_victims.Add(v.OBJ.Vstart);
                                G.PL.saved_lvl_victims += 1;
                            }
                        }
                        G.NUI.show_group("confirm_evacuation");
                    }
                }

                List<obj> OBJS = new List<obj>();
                OBJS.Add(G.GAME.level.heroO);
                foreach (victim v in G.GAME.level.VICTIMS)
                {
                    if (v.find_hero)
                    {
                        OBJS.Add(v.OBJ);
                    }
                }
                // Rope slots come in pairs: side alternates -1 and +1, and id drops by one after
                // each pair, so i = 0 and 1 use rope 6, i = 2 and 3 rope 5, and so on. Object i
                // starts climbing at 1.2 - 0.025*i, switches to its hang frame at 1.6 - 0.025*i
                // and is attached at 1.9 - 0.025*i. Its height Y is 2.25 + (12 - i)*0.1, which is
                // 3.45 for the hero.
                int side = -1;
                int id = 6;
                for (int i = 0; i < OBJS.Count; i++)
                {
                    float SDVIG = 0.3f - i * 0.025f;
                    if (EV.phase >= 0.9f + SDVIG & ph <= 0.9f + SDVIG)
                    {
                        OBJS[i].rope_node_offset = new Vector3(UnityEngine.Random.Range(-0.075f, 0.075f), 0f, UnityEngine.Random.Range(-0.2f, 0.2f));
                        G.GAME.play_sound("throwing", false, true);
                    }
                    if (EV.phase > 0.9f + SDVIG & EV.phase < 1.6f + SDVIG)
                    {
                        OBJS[i].transform.localScale = new Vector3(side, 1f, 1f);

                        float X = Mathf.Lerp(OBJS[i].Vto.x, CB.rope[id].pos2.x + side * 0.3f + OBJS[i].rope_node_offset.x, Mathf.Clamp01((EV.phase - (0.9f + SDVIG)) * 1.75f));
                        float Y = 2.25f + (12 - i) * 0.1f;
                        // Z1 approaches the rope node at 2.6 per unit of phase. Z2 adds a
                        // copter_rope curve sway scaled by id*0.5, so slots with a larger id swing
                        // further.
                        float Z1 = Mathf.Lerp(OBJS[i].Vto.z, CB.rope[id].pos2.y + OBJS[i].rope_node_offset.z, Mathf.Clamp01((EV.phase - (0.9f + SDVIG)) * 2.6f));
                        float Z2 = Mathf.Lerp(Z1, CB.rope[id].pos2.y + OBJS[i].rope_node_offset.z + G.GAME.curves.copter_rope.Evaluate((EV.phase - (0.9f + SDVIG)) * 1.45f) * id * 0.5f, (EV.phase - (0.9f + SDVIG)) * 1.45f);


                        OBJS[i].transform.position = new Vector3(X, Y, Z2);

                        if (EV.phase > 1.3f + SDVIG)
                        {
                            if (OBJS[i].AUV.frame != 9f)
                            {
                                OBJS[i].switch_stretch = 1f;
                            }
                            OBJS[i].AUV.setframe(9f);
                            OBJS[i].transform.eulerAngles = new Vector3(0f, CB.rope[id].node.eulerAngles.y - 180f, 0f);
                        }
                        else
                        {
                            OBJS[i].AUV.setframe(8f);
                        }
                    }

                    if (EV.phase >= 1.6f + SDVIG & ph <= 1.6f + SDVIG)
                    {
                        OBJS[i].rope_node = CB.rope[id].node;
                    }

                    side += 2;
                    if (side > 1)
                    {
                        side = -1;
                        id -= 1;
                    }
                }

                // ph and phase both equal 2 only while the event is parked on the dialog. A
                // negative answer sets EV.B false and saves the hero's current position for the
                // drop back; a positive one sets EV.B true. Either way the dialog closes and the
                // phase moves to 2.01.
                if (EV.phase == 2f & ph == 2f)
                {
                    if (G.NUI.confirm != 0)
                    {

                        if (G.NUI.confirm < 0)
                        {
                            EV.B = false;
                            EV.V = G.GAME.level.heroT.position;
                        }
                        else
                        {
                            EV.B = true;
                        }
                        G.NUI.show_group("");
                        EV.phase = 2.01f;
                    }

                }
            }
            else
            {

                EV.phase += Time.deltaTime * 1.2f;
            }
            // The rope is hidden for the first 0.5 of phase, and CB.reset() runs on the frame it
            // first becomes visible.
            if (EV.phase <= 0.5f)
            {
                CB.rope_root.gameObject.active = false;
            }
            else
            {
                if (!CB.rope_root.gameObject.active)
                {
                    CB.reset();
                }
                CB.rope_root.gameObject.active = true;
            }

            float eph = EV.phase;
            // deviation is a sway of up to 0.3 cells driven by Time.time, independent of the
            // phase. The copter follows the copter_evacuation_x and _z curves relative to the
            // hero's Vto.
            Vector3 deviation = new Vector3(Mathf.Sin(Time.time * 1.7371f), 0f, Mathf.Sin(Time.time)) * 0.3f;

            G.GAME.share_objs.copter_big.gameObject.active = true;
            G.GAME.share_objs.copter_big.position = G.GAME.level.heroO.Vto + new Vector3(G.GAME.curves.copter_evacuation_x.Evaluate(eph), 0f, G.GAME.curves.copter_evacuation_z.Evaluate(eph)) + deviation;

            // The copter tilts from the x curve evaluated half a unit ahead: by a factor of -20
            // while eph + 0.5 < 2 and 1.5 after that, minus five times the sway.
            if (eph + 0.5f < 2f)
            {
                G.GAME.share_objs.copter_big.GetChild(0).transform.localEulerAngles = new Vector3(90f, G.GAME.curves.copter_evacuation_x.Evaluate(eph + 0.5f) * -20f - deviation.x * 5f, 0f);
            }
            else
            {
                G.GAME.share_objs.copter_big.GetChild(0).transform.localEulerAngles = new Vector3(90f, G.GAME.curves.copter_evacuation_x.Evaluate(eph + 0.5f) * 1.5f - deviation.x * 5f, 0f);
            }

            Vector3 cam_pos = G.GAME.level.heroO.Vto + new Vector3(0, 0, Mathf.Clamp(EV.phase * 3f, 0f, 2f));

            // After the answer, staying with the copter centres the camera between hero and
            // copter. Cancelling detaches the hero and lerps it from the saved spot, shifted along
            // z by up to 3 cells, back to its cell over 0.625 of phase, held at height 6 until cc
            // reaches 0.9. It then lands with the stay animation.
            if (EV.phase > 2f)
            {
                if (EV.B)
                {
                    cam_pos = (G.GAME.level.heroO.Vto + G.GAME.share_objs.copter_big.position) * 0.5f + new Vector3(0, 0, 2f);
                }
                else
                {

                    G.GAME.level.heroO.rope_node = null;
                    G.GAME.level.heroT.eulerAngles = new Vector3();
                    float cc = Mathf.Clamp01((EV.phase - 2f) * 1.6f);
                    G.GAME.level.heroT.position = Vector3.Lerp(EV.V + new Vector3(0f, 0f, cc * 3f), G.GAME.level.heroO.Vto, cc);

                    if (cc < 0.9f)
                    {
                        G.GAME.level.heroT.position = new Vector3(G.GAME.level.heroT.position.x, 6, G.GAME.level.heroT.position.z);
                        G.GAME.level.heroO.AUV.setframe(8);
                    }
                    else
                    {
                        if (G.GAME.level.heroO.AUV.frame == 8f)
                        {
                            G.GAME.level.heroO.switch_stretch = 1f;
                        }
                        G.GAME.level.heroS.stay_anim();
                    }
                    cam_pos = G.GAME.level.heroO.Vto + new Vector3(0, 0, Mathf.Clamp(6f - (EV.phase - 1f) * 4f, 0f, 2f));


                }
            }


            // The camera's follow speed is scaled by 1 - clamp01(phase - 2), so after the answer
            // it slows and stops following at phase 3.
            G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, cam_pos, Time.deltaTime * 5f * (1f - Mathf.Clamp01(EV.phase - 2f)));
            // The copter loop volume rises as phase*0.5 to 1 at phase 2, then fades as 3.2 - phase
            // to 0 at 3.2. It stays 0 when sound is disabled.
            if (EV.phase <= 2f)
            {
                if (G.PL.enable_sound)
                {
                    G.GAME.share_objs.copter_loop.volume = EV.phase * 0.5f;
                }
                else
                {
                    G.GAME.share_objs.copter_loop.volume = 0f;
                }
                if (!G.GAME.share_objs.copter_loop.isPlaying)
                {
                    G.GAME.share_objs.copter_loop.Play();
                }
            }
            else
            {
                if (G.PL.enable_sound)
                {
                    G.GAME.share_objs.copter_loop.volume = Mathf.Clamp01(3.2f - EV.phase);
                }
                else
                {
                    G.GAME.share_objs.copter_loop.volume = 0f;
                }
            }

            // After 3.2 the rescued victims are destroyed. When flying away, the rating check runs
            // only while the hero still has a rope node, which is cleared right after, so the
            // check runs once; the hero and copter are hidden, and this branch does not call
            // next_EV. When cancelling, the game UI returns, the event finishes and the three
            // particle systems of the evacuation point under the hero turn back on.
            if (EV.phase > 3.2f)
            {
                G.GAME.share_objs.copter_loop.Stop();

                foreach (victim v in G.GAME.level.VICTIMS)
                {
                    if (v.find_hero)
                    {
                        v.OBJ.rope_node = null;
                        v.transform.eulerAngles = new Vector3();
                        v.transform.position = v.OBJ.Vto;
                        Destroy(v.gameObject);
                    }
                }

                if (EV.B)
                {

                    if (G.GAME.level.heroO.rope_node)
                    {
                        G.PL.check_rate_before_fin_screen();
                    }
                    G.GAME.level.heroO.rope_node = null;
                    G.GAME.level.heroT.eulerAngles = new Vector3();
                    G.GAME.level.heroT.position = G.GAME.level.heroO.Vto;
                    G.GAME.level.heroT.gameObject.active = false;
                    G.GAME.share_objs.copter_big.gameObject.active = false;
                }
                else
                {
                    G.NUI.show_group("game_level");
                    G.GAME.share_objs.copter_big.gameObject.active = false;
                    next_EV();

                    Fobj EPoint = G.GAME.get_Fobj(G.GAME.level.heroT.position, null);

                    EPoint.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;
                    EPoint.transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().enableEmission = true;
                    EPoint.transform.GetChild(0).GetChild(2).GetComponent<ParticleSystem>().enableEmission = true;
                }

            }

        }
        else
        {
            next_EV();
        }
    }

    /// <summary>
    /// Camera tour to a newly unlocked evacuation point, about 3.3 s. The -0.5 start phase marks
    /// the first frame, which saves the camera position. The camera holds until phase 0, reaches
    /// the point by 0.5, stays there, and returns to the hero between 2.5 and 3. The point
    /// activates with a smoke sound at 0.7, and the event ends after 3.5. Without a hero it
    /// finishes at once.
    /// </summary>
    void EV_show_evacuation_point()
    {
        if (G.GAME.level.heroT)
        {

            float ph = EV.phase;

            if (ph == -0.5f)
            {
                EV.V = G.CamRoot.position;
            }
            EV.phase += Time.deltaTime * 1.2f;

            Vector3 POS = G.GAME.level.heroT.position;
            if (EV.phase < 1f)
            {

                POS = Vector3.Lerp(EV.V, EV.T1.position, Mathf.Clamp01(EV.phase * 2f));
            }
            else
            {
                POS = Vector3.Lerp(POS, EV.T1.position, Mathf.Clamp01(2f - (EV.phase - 2f) * 2f));
            }
            G.CamRoot.position = Vector3.Lerp(G.CamRoot.position, POS, Time.deltaTime * 10f);

            if (ph <= 0.7f & EV.phase >= 0.7f)
            {
                EV.T1.gameObject.active = true;
                G.GAME.play_sound("smoke_bomb_start", false, true);
            }

            if (EV.phase > 3.5f)
            {
                next_EV();
            }
        }
        else
        {
            next_EV();
        }
    }

    /// <summary>
    /// For every FOBJS tile named evacuation_point, null targets are dropped, and while the point
    /// is inactive, opened gates and victims that found the hero are removed. With no targets left,
    /// an inactive point is announced with EV_show_evacuation_point. If the hero stands within 0.1
    /// of the point, EV_start_evacuation is queued at the end and the point's three particle
    /// systems stop emitting.
    /// </summary>
    void EV_check_EPoint_targets()
    {
        foreach (Fobj F in G.GAME.level.FOBJS)
        {
            if (F.name == "evacuation_point")
            {
                F.Targets.RemoveAll(GO => GO == null);


                if (!F.gameObject.active && F.Targets.Count > 0)
                {

                    List<GameObject> DD = new List<GameObject>();

                    foreach (GameObject go in F.Targets)
                    {
                        obj O = go.GetComponent<obj>();
                        if (O)
                        {
                            gate Gt = go.GetComponent<gate>();
                            if (Gt)
                            {
                                if (Gt.opened)
                                {
                                    DD.Add(go);
                                }
                            }

                            if (O.name == "victim")
                            {
                                if (O.GetComponent<victim>().find_hero)
                                {
                                    DD.Add(go);
                                }
                            }
                        }
                    }

                    foreach (GameObject go in DD)
                    {
                        F.Targets.Remove(go);
                    }




                }


                if (F.Targets.Count == 0)
                {
                    if (!F.gameObject.active)
                    {
                        add_EV_show_evacuation_point(F.transform);
                    }
                    if (G.GAME.level.heroT)
                    {
                        if ((G.GAME.level.heroT.position - F.transform.position).magnitude < 0.1f)
                        {
                            add_EV("EV_start_evacuation", false);
                            F.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;
                            F.transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().enableEmission = false;
                            F.transform.GetChild(0).GetChild(2).GetComponent<ParticleSystem>().enableEmission = false;
                        }
                    }

                }
            }
        }


        next_EV();
    }

    /// <summary>
    /// Advances burning places. A place with targets burns (frame 2) only while every battery_place
    /// among them holds an object named battery; otherwise it shows frame 0. A place without
    /// targets steps through frames 0, 1, 2 and back to 0, one step per call. The start sound plays
    /// once per pass, for the closest place that just began burning, at volume 0.5 times its
    /// closeness.
    /// </summary>
    void EV_start_burning_place()
    {
        bool phase_check = false;
        float max_closeness = 0f;
        foreach (Fobj F in G.GAME.level.BURNING_PLACE)
        {
            if (F.Targets.Count > 0)
            {
                bool check = true;
                foreach (GameObject GO in F.Targets)
                {
                    Fobj ft = GO.GetComponent<Fobj>();
                    if (ft)
                    {
                        if (ft.name == "battery_place")
                        {
                            obj ot = G.GAME.get_obj(GO.transform.position, null);
                            // A battery_place is unmet when empty or when it holds anything not
                            // named battery. One unmet target stops the scan.
                            if (!ot || ot && ot.name != "battery")
                            {
                                check = false;
                                break;

                            }
                        }
                    }

                }

                if (check)
                {

                    if (G.GAME.level.heroT && F.AUV.frame != 2)
                    {
                        // closeness = clamp01(1 - distance/8) and counts only above 0.1, so places
                        // further than 7.2 cells away are silent. Example: 4 cells away gives 0.5,
                        // which plays at volume 0.25.
                        float closeness = Mathf.Clamp01(1f - (F.transform.position - G.GAME.level.heroT.position).magnitude * 0.125f);

                        if (closeness > max_closeness && closeness > 0.1f)
                        {
                            max_closeness = closeness;
                        }

                    }

                    F.AUV.setframe(2);
                }
                else
                {
                    F.AUV.setframe(0);
                }


            }
            else
            {
                F.AUV.frame += 1;
                if (F.AUV.frame > 2f)
                {
                    F.AUV.frame = 0;
                }
                F.AUV.setframe();

                if (F.AUV.frame == 2 && G.GAME.level.heroT)
                {
                    float closeness = Mathf.Clamp01(1f - (F.transform.position - G.GAME.level.heroT.position).magnitude * 0.125f);

                    if (closeness > max_closeness && closeness > 0.1f)
                    {
                        max_closeness = closeness;
                    }


                }

            }


        }


        if (max_closeness > 0)
        {
            G.GAME.play_sound_volume("burning_place_start", max_closeness * 0.5f);
        }


        next_EV();

    }

    /// <summary>
    /// Damages whatever stands on a burning tile (frame 2), at most once per turn through skip_dmg.
    /// An object with npc 0 loses 1 life; any other object with life loses all of it. Burnable
    /// objects start burning and skip burn damage this turn. Any hit queues EV_check_npc_lifes. A
    /// dead bang_on_death object also queues EV_bangs_on_death, inserted after it so it runs first.
    /// </summary>
    void EV_check_burning_place()
    {
        bool NewBang = false;
        bool CBDeath = false;
        foreach (Fobj F in G.GAME.level.BURNING_PLACE)
        {
            if (F.AUV.frame == 2f)
            {
                obj O = G.GAME.get_obj(F.transform.position, null);

                if (O && !O.skip_dmg)
                {
                    O.skip_dmg = true;
                    if (O.life_enable)
                    {
                        if (O.npc == 0)
                        {
                            O.substract_life(1);
                        }
                        else
                        {
                            O.substract_life(O.life);
                        }
                        CBDeath = true;
                        if (O.bang_on_death && O.life < 1)
                        {
                            NewBang = true;
                        }


                    }
                    if (O.burnable)
                    {
                        O.skip_burning_dmg = true;
                        O.burning = true;
                    }

                }
            }


        }

        if (CBDeath)
        {
            add_EV_check_npc_lifes(true);
        }

        if (NewBang)
        {
            add_EV("EV_bangs_on_death", true);

        }
        next_EV();
    }

    /// <summary>
    /// Holds the queue until EV.O.phase_obj_from_box reads exactly 0; nothing in this handler
    /// changes that value.
    /// </summary>
    void EV_phase_obj_from_box()
    {
        if (EV.O.phase_obj_from_box == 0f)
        {
            next_EV();
        }

    }

    /// <summary>
    /// Shows the current item's aim when there is a hero, the item has an AIM and it is enabled. It
    /// finishes either way.
    /// </summary>
    void EV_show_aims()
    {
        if (G.GAME.level.heroS && G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].AIM && G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].enable)
        {
            G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].AIM.show_aim();
        }
        next_EV();
    }

    /// <summary>
    /// Re-evaluates level machinery after movement. Batteries check their places and gates
    /// re-check; a gate that just opened queues EV_check_hiders at the end when hiders are in use.
    /// A burning place under a closed gate is reset to frame 0. A charging point lights (frame 1)
    /// while a battery stands beside it, and refills the hero's enabled jetpack to max when the
    /// hero stands on the point.
    /// </summary>
    void EV_check_gates()
    {

        foreach (battery B in G.GAME.level.BATTERYS)
        {
            B.check_in_place(false);
        }

        foreach (gate Gt in G.GAME.level.GATES)
        {
            bool was_opened = Gt.opened;
            Gt.check_gate(false);
            if (!was_opened & Gt.opened)
            {
                if (G.GAME.level.XEV_HIDERS)
                {
                    add_EV("EV_check_hiders", false);
                }
            }


        }

        foreach (Fobj F in G.GAME.level.FOBJS)
        {
            if (F.name == "burning_place")
            {
                obj O = G.GAME.get_obj(F.transform.position, null);
                if (O)
                {
                    gate g = O.GetComponent<gate>();
                    if (g)
                    {
                        if (!g.opened)
                        {
                            F.AUV.setframe(0);
                        }
                    }
                }
            }
        }

        foreach (Fobj F in G.GAME.level.CHARGINGPS)
        {
            // The battery is looked for one cell to -x of the charging point.
            obj O = G.GAME.get_obj(F.transform.position - new Vector3(1f, 0, 0), null);
            if (O && O.name == "battery")
            {
                F.AUV.setframe(1);
                O = G.GAME.get_obj(F.transform.position, null);
                if (O && O == G.GAME.level.heroO)
                {
                    hero h = G.GAME.level.heroS;
                    int J1 = h.item_I("jetpack");
                    if (h.items[J1].count < h.items[J1].maxcount & h.items[J1].enable)
                    {
                        h.items[J1].count = h.items[J1].maxcount;
                        G.GAME.add_effect("energy", F.transform.position + new Vector3(0, 1f, 0), 10);

                        G.GAME.add_effect("add_jetpack", F.transform.position + new Vector3(0, 2f, 0.5f), 1);
                        G.GAME.add_effect("add_plus", F.transform.position + new Vector3(-0.45f, 2.1f, 0.5f), 1);
                        G.GAME.play_sound("jetpack_charging", false, true);
                        h.items[J1].enable = true;
                        h.update_indicators();
                    }
                }
            }
            else
            {
                F.AUV.setframe(0);
            }
        }

        next_EV();
    }

    /// <summary>
    /// Applies burn damage once per call to burning objects in ALL_BNG_ON_DEATH. skip_burning_dmg
    /// spares exactly one tick and is then cleared, so an object ignited this turn is hurt from the
    /// next call. If any listed object has life below 1, burning or not, EV_check_npc_lifes and
    /// EV_bangs_on_death are queued, and the latter runs first.
    /// </summary>
    void EV_check_burning()
    {
        bool check = false;
        foreach (obj o in G.GAME.level.ALL_BNG_ON_DEATH)
        {
            if (o.burning)
            {
                if (!o.skip_burning_dmg)
                {
                    o.substract_life(1);
                }
                else
                {
                    o.skip_burning_dmg = false;
                }
            }
            if (o.life < 1)
            {
                check = true;
            }
        }
        if (check)
        {
            add_EV_check_npc_lifes(true);
            add_EV("EV_bangs_on_death", true);
        }

        next_EV();
    }

    /// <summary>
    /// Explodes every dead bang_on_death object after a 0.2 s delay. For each one it plays the
    /// effects, tells BOSS2 the position and processes the 3x3 around it: it flags broken places,
    /// chains unflagged mines, deals 2 damage once per turn through skip_dmg, ignites burnables and
    /// pushes the four orthogonal neighbours. Eye-poison objects are skipped here;
    /// EV_check_npc_lifes handles them.
    /// </summary>
    void EV_bangs_on_death()
    {
        // Clamp01 caps the phase at 1; the delay only needs the phase to pass 0.2.
        EV.phase = Mathf.Clamp01(EV.phase + Time.deltaTime);
        if (EV.phase > 0.2f)
        {

            bool VELOC = false;
            bool NewBang = false;

            List<obj> BANGS = new List<obj>();
            // The dead objects are collected before any is destroyed. Destroy takes effect only at
            // the end of the frame, so their transforms stay readable in the loop below.
            foreach (obj o in G.GAME.level.OBJS)
            {
                if (o.life_enable && o.life < 1 && o.bang_on_death && !o.eye_poison)
                {
                    BANGS.Add(o);
                }
            }
            if (BANGS.Count > 0)
            {
                G.GAME.play_sound("bang", false, true);
            }

            foreach (obj O in BANGS)
            {
                if (G.GAME.level.lvl.BOSS2)
                {
                    G.GAME.level.lvl.BOSS2.check_boss2_falling(O.transform.position);
                }

                bang_effect(O.transform.position);
                Destroy(O.gameObject);
                for (int x = -1; x < 2; x++)
                {
                    for (int z = -1; z < 2; z++)
                    {
                        if (!G.GAME.out_of_world(O.transform.position + new Vector3(x, 0, z)))
                        {
                            Fobj F = G.GAME.get_Fobj(O.transform.position + new Vector3(x, 0f, z), null);

                            if (F)
                            {
                                if (F.name == "broken_place")
                                {
                                    F.check = true;
                                }
                                if (F.name == "mine" && !F.check)
                                {
                                    // Mines go to the end of the queue as EV_mine_bang. Setting
                                    // check keeps the same mine from being queued twice.
                                    add_EV_mine_bang(F.gameObject);
                                    F.check = true;
                                }
                            }
                        }
                        obj o = G.GAME.get_obj(O.transform.position + new Vector3(x, 0f, z), null);
                        if (o)
                        {
                            if (!o.skip_dmg)
                            {
                                o.skip_dmg = true;
                                if (o.life_enable)
                                {
                                    o.substract_life(2);
                                    if (o.bang_on_death && o.life < 1)
                                    {
                                        NewBang = true;
                                    }
                                }
                                if (o.burnable)
                                {
                                    o.burning = true;
                                }
                            }

                            {
                                // Only the four orthogonal neighbours are pushed, and only if they
                                // are velocable and not already moving. The push follows
                                // G.get_arrow of (x,0,z), the offset away from the exploding cell.
                                // A ground_block may move into a hole cell; it is then flagged, so
                                // EV_velocity queues EV_ground_block_activate when it lands.
                                if (x == -1 & z == 0 || x == 1 & z == 0 || x == 0 & z == -1 || x == 0 & z == 1)
                                {
                                    if (!o.veloced && o.velocable)
                                    {
                                        Vector3 V1 = new Vector3(x, 0, z);
                                        Vector3 V2 = G.get_arrow(V1);
                                        obj dest_obj = G.GAME.get_obj(o.Vto + V2, null);
                                        bool outofworld = G.GAME.out_of_world(o.Vto + V2);
                                        bool isholeblock = false;
                                        if (!outofworld && o.name == "ground_block" && dest_obj && dest_obj.name == "hole")
                                        {
                                            isholeblock = true;
                                        }

                                        if (!dest_obj && !outofworld || isholeblock)
                                        {
                                            o.Vfrom = o.Vto;
                                            o.Vto = o.Vto + V2;
                                            o.veloced = true;
                                            VELOC = true;
                                            G.GAME.grid_move_obj(o.Vfrom, o.Vto, o);
                                            if (isholeblock)
                                            {
                                                o.ground_block_activate = true;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // New deaths from this round queue another round at index 1. EV_velocity is inserted
            // after it and so runs first: pushed objects finish sliding before the next blasts.
            if (NewBang)
            {
                add_EV("EV_bangs_on_death", true);
            }


            if (VELOC)
            {


                add_EV("EV_velocity", true);
            }

            next_EV();
        }


    }

    /// <summary>
    /// Slides every pushed object (veloced and Vto != Vfrom) over 1/6 s, with the phase at 6x and
    /// clamped to 1. The first frame flags broken places under the start and end cells. Positions
    /// lerp between Vto and Vfrom by phase_veloc evaluated at 1 - phase. At the end veloced is
    /// cleared, Vfrom catches up, pushed ground blocks queue their activation, and after_velocity
    /// queues the follow-up checks.
    /// </summary>
    void EV_velocity()
    {
        float ph = EV.phase;

        EV.phase = Mathf.Clamp01(EV.phase + Time.deltaTime * 6f);



        foreach (obj o in G.GAME.level.OBJS)
        {
            if (o.Vto != o.Vfrom && o.veloced)
            {

                if (o.AUV)
                {
                    o.veloc_anim.Invoke();
                }

                if (ph == 0f)
                {
                    Fobj Fgo = G.GAME.get_Fobj(o.Vfrom, null);
                    if (Fgo && Fgo.name == "broken_place")
                    {
                        Fgo.check = true;
                    }

                    Fgo = G.GAME.get_Fobj(o.Vto, null);
                    if (Fgo && Fgo.name == "broken_place")
                    {
                        Fgo.check = true;
                    }

                }

                o.transform.position = Vector3.Lerp(o.Vto, o.Vfrom, G.GAME.curves.phase_veloc.Evaluate(1f - EV.phase));

                if (EV.phase == 1f)
                {
                    o.Vfrom = o.Vto;
                    o.veloced = false;
                    if (o.ground_block_activate)
                    {
                        add_EV_ground_block_activate(o);
                    }
                }
            }

        }

        if (EV.phase == 1f)
        {
            after_velocity();
            next_EV();
        }
    }

    /// <summary>
    /// Spawns five explosion effects at pos and adds 0.5 to cam_shake. Blasts on the same frame
    /// stack their shake: three of them add 1.5.
    /// </summary>
    void bang_effect(Vector3 pos)
    {
        G.GAME.add_effect("bang", pos + new Vector3(0, 2.5f, 0), 6);
        G.GAME.add_effect("bang_small", pos + new Vector3(0, 2.5f, 0), 4);
        G.GAME.add_effect("bang_trail", pos - new Vector3(0, 1f, 0), 1);
        G.GAME.add_effect("bang_glow", pos + new Vector3(0, 1.25f, 0), 5);
        G.GAME.add_effect("bang_wave", pos + new Vector3(0, 1f, 0), 1);
        G.GAME.cam_shake += 0.5f;
    }

    /// <summary>
    /// One explosion at EV.V, finished in a single call. BOSS2 is told first. The 3x3 around V is
    /// then handled as in EV_bangs_on_death: broken places flagged, mines chained, 2 damage once
    /// per turn, burnables ignited. Orthogonal neighbours are pushed along G.get_arrow of their
    /// direction from V.
    /// </summary>
    void EV_bang()
    {
        if (G.GAME.level.lvl.BOSS2)
        {
            G.GAME.level.lvl.BOSS2.check_boss2_falling(EV.V);
        }

        G.GAME.play_sound("bang", false, true);

        bang_effect(EV.V);

        bool VELOC = false;
        bool NewBang = false;

        for (int x = -1; x < 2; x++)
        {
            for (int z = -1; z < 2; z++)
            {
                // Tiles are looked up only inside the world, but objects are looked up on all nine
                // cells.
                if (!G.GAME.out_of_world(EV.V + new Vector3(x, 0, z)))
                {

                    Fobj F = G.GAME.get_Fobj(EV.V + new Vector3(x, 0f, z), null);

                    if (F)
                    {
                        if (F.name == "broken_place")
                        {
                            F.check = true;
                        }

                        if (F.name == "mine" && !F.check)
                        {
                            add_EV_mine_bang(F.gameObject);
                            F.check = true;
                        }

                    }
                }
                obj o = G.GAME.get_obj(EV.V + new Vector3(x, 0f, z), null);
                if (o)
                {
                    if (!o.skip_dmg)
                    {
                        o.skip_dmg = true;
                        if (o.life_enable)
                        {
                            o.substract_life(2);
                            if (o.bang_on_death && o.life < 1)
                            {
                                NewBang = true;
                            }
                        }
                        if (o.burnable)
                        {
                            o.burning = true;
                        }
                    }

                    {
                        if (x == -1 & z == 0 || x == 1 & z == 0 || x == 0 & z == -1 || x == 0 & z == 1)
                        {
                            if (!o.veloced && o.velocable && Mathf.Abs(x) + Mathf.Abs(z) < 1.5f)
                            {
                                Vector3 V1 = (o.Vto - EV.V).normalized;
                                Vector3 V2 = G.get_arrow(V1);
                                obj dest_obj = G.GAME.get_obj(o.Vto + V2, null);
                                bool outofworld = G.GAME.out_of_world(o.Vto + V2);
                                bool isholeblock = false;
                                if (!outofworld && o.name == "ground_block" && dest_obj && dest_obj.name == "hole")
                                {
                                    isholeblock = true;
                                }

                                if (!dest_obj && !outofworld || isholeblock)
                                {
                                    o.Vfrom = o.Vto;
                                    o.Vto = o.Vto + V2;
                                    o.veloced = true;
                                    VELOC = true;
                                    G.GAME.grid_move_obj(o.Vfrom, o.Vto, o);
                                    if (isholeblock)
                                    {
                                        o.ground_block_activate = true;
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        // Every insert goes to index 1, so the last one runs first. After this call the queue
        // continues with EV_velocity if anything moved, then EV_bangs_on_death if a bang_on_death
        // object died, then EV_check_npc_lifes.
        add_EV_check_npc_lifes(true);

        if (NewBang)
        {
            add_EV("EV_bangs_on_death", true);
        }

        if (VELOC)
        {
            add_EV("EV_velocity", true);
        }

        next_EV();
    }

    /// <summary>
    /// Removes dead objects in two waves. If nothing in OBJS is dead on the first frame, it
    /// finishes at once. Otherwise, dead objects that do not explode are removed when the phase
    /// crosses 0.05. Dead bang_on_death objects are removed after 0.4, each queuing an EV_bang, or
    /// an EV_eye_poison for eye-poison objects, at index 1. The event ends on the first frame past
    /// 0.4.
    /// </summary>
    void EV_check_npc_lifes()
    {
        bool testlifes = false;
        if (EV.phase == 0f)
        {
            testlifes = true;
            foreach (obj o in G.GAME.level.OBJS)
            {
                if (o.life_enable && o.life < 1)
                {
                    testlifes = false;
                    break;
                }
            }
        }

        if (!testlifes)
        {
            float ph = EV.phase;
            EV.phase += Time.deltaTime;
            if (ph <= 0.05f & EV.phase >= 0.05f || EV.phase > 0.4f)
            {
                bool wallbreak = false;
                foreach (obj o in G.GAME.level.OBJS)
                {
                    if (o.life_enable && o.life < 1)
                    {
                        if (EV.phase < 0.4f && !o.bang_on_death || EV.phase > 0.4f && o.bang_on_death)
                        {
                            if (o.bang_on_death)
                            {
                                if (o.eye_poison)
                                {
                                    add_EV_eye_poison(o.transform.position, true);
                                    if (!G.GAME.level.heroO)
                                    {
                                        G.EV.add_EV("EV_check_ENES_EYE", false);
                                    }
                                }
                                else
                                {
                                    add_EV_bang(o.transform.position, true);
                                }
                            }


                            // The object is taken off the grid at both Vto and Vfrom, and its Vto
                            // is moved to (10000, 0, 10000) before Destroy, which takes effect
                            // only at the end of the frame.
                            G.GAME.grid_remove_obj(o.Vto, o);
                            G.GAME.grid_remove_obj(o.Vfrom, o);
                            o.Vto = new Vector3(10000f, 0, 10000f);
                            Destroy(o.gameObject);
                            if (o.name == "wall")
                            {
                                wallbreak = true;
                            }

                        }
                    }
                }
                // When a wall breaks, its sound plays. If a mine started the chain and hiders are
                // in use, one EV_check_hiders is inserted at index 1 unless one is already queued,
                // and the flag is cleared so later waves do not repeat it.
                if (wallbreak)
                {
                    G.GAME.play_sound("wall_break", true, true);
                    if (after_mines_check_hiders && G.GAME.level.XEV_HIDERS && !EV_exist("EV_check_hiders"))
                    {
                        add_EV("EV_check_hiders", true);
                        after_mines_check_hiders = false;
                    }
                }
            }
        }

        if (EV.phase > 0.4f || testlifes)
        {
            next_EV();
        }


    }

    /// <summary>
    /// Enemy attack on EV.O, timed by the enemy's attack_speed. Boss1 uses its own branch: a
    /// spinning help mesh between 0.15 and 0.4, and at 0.35 damage, ignition and pushes on every
    /// aim-chain cell, as in EV_boss2_attak. Other enemies attack only while
    /// AIM.check_aimed(EV.E.target) holds.
    /// </summary>
    void EV_ene_attak()
    {
        float ph = EV.phase;
        if (EV.E)
        {
            EV.phase += Time.deltaTime * EV.E.anim.attack_speed;
        }
        else
        {
            EV.phase += Time.deltaTime;
        }
        if (EV.E && EV.E.isboss)
        {
            if (EV.E.isboss.name == "boss1")
            {
                if (ph == 0f)
                {
                    G.GAME.play_sound(EV.E.isboss.sounds.attack2, true, false);
                }
                // help_mesh spins at 3000 degrees per unit of phase while ph is between 0.15 and
                // 0.4.
                if (ph > 0.15f & ph < 0.4f)
                {
                    EV.E.isboss.help_mesh.active = true;
                    EV.E.isboss.help_mesh.transform.localEulerAngles = new Vector3(90, EV.phase * 3000f, 0f);
                }
                if (ph <= 0.35f & EV.phase >= 0.35f)
                {
                    Vector3 P1 = EV.E.transform.position + new Vector3(0.5f, 0.5f, 0.5f);
                    Vector3 V1 = new Vector3();
                    bool VELOC = false;
                    foreach (aim._chain ch in EV.E.AIM.chain)
                    {
                        foreach (aim._chain_part p in ch.GO)
                        {
                            obj G_obj = G.GAME.get_obj(p.T.position, null);

                            if (G_obj)
                            {

                                if (G_obj.life_enable & G_obj.npc > -1)
                                {
                                    G.GAME.add_effect("dead_effect", p.T.position + new Vector3(0, 1, 0), 1);
                                    G.GAME.play_sound("hit_body", false, true);
                                    G_obj.substract_life(EV.E.damage);
                                    G.GAME.add_effect(EV.E.OBJ.dead_effect, EV.E.transform.position + new Vector3(0f, 1f, 0f), 1);

                                }



                                if (G_obj.burnable)
                                {
                                    G_obj.burning = true;
                                    G_obj.skip_burning_dmg = true;
                                }

                                // The push direction follows the same rules as in EV_boss2_attak:
                                // z tests override x, and a cell that passes none keeps the
                                // previous direction.
                                if (p.T.position.x + 1 < P1.x) { V1 = new Vector3(-1, 0, 0); }
                                if (p.T.position.x - 1 > P1.x) { V1 = new Vector3(1, 0, 0); }
                                if (p.T.position.z + 1 < P1.z) { V1 = new Vector3(0, 0, -1); }
                                if (p.T.position.z - 1 > P1.z) { V1 = new Vector3(0, 0, 1); }


                                if (G_obj.velocable || G_obj.moveable)
                                {
                                    if (!G.GAME.out_of_world(G_obj.Vto + V1))
                                    {
                                        if (!G.GAME.get_obj(G_obj.Vto + V1, null))
                                        {
                                            G_obj.Vfrom = G_obj.Vto;
                                            G_obj.Vto = G_obj.Vto + V1;
                                            G_obj.veloced = true;
                                            G.GAME.grid_move_obj(G_obj.Vfrom, G_obj.Vto, G_obj);
                                            VELOC = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    add_EV_check_npc_lifes(true);
                    if (VELOC)
                    {
                        add_EV("EV_velocity", true);
                    }


                }
                if (EV.phase > 0.4f)
                {
                    EV.E.isboss.help_mesh.active = false;
                    next_EV();
                }
            }
        }
        else if (EV.O && EV.E && EV.E.AIM.check_aimed(EV.E.target))
        {
            if (ph == 0f)
            {
                // First frame: EV.V stores the offset from attacker to target, and the lunge
                // scales it by attack_curve. The attacker faces the target by flipping its x
                // scale.
                EV.V = EV.O.Vto - EV.E.OBJ.Vto;
                G.GAME.play_sound(EV.E.anim.attack_sound);
                if (EV.E.transform.position.x > EV.O.transform.position.x)
                {
                    EV.E.OBJ.transform.localScale = EV.E.OBJ.start_scale;
                }
                if (EV.E.transform.position.x < EV.O.transform.position.x)
                {
                    EV.E.OBJ.transform.localScale = new Vector3(-EV.E.OBJ.start_scale.x, EV.E.OBJ.start_scale.y, EV.E.OBJ.start_scale.z);
                }
            }
            if (ph <= EV.E.anim.start_attack_time & EV.phase >= EV.E.anim.start_attack_time)
            {
                EV.E.OBJ.AUV.setframe(EV.E.anim.attack);
                EV.E.OBJ.switch_stretch = 1f;

                if (EV.E.anim.attak_effect != "")
                {

                    G.GAME.add_effect(EV.E.anim.attak_effect, EV.E.transform.position + new Vector3(EV.E.transform.localScale.x * -0.5f, 1f, -0.2f), 10);
                }
            }
            EV.E.transform.position = EV.E.OBJ.Vto + EV.V * EV.E.anim.attack_curve.Evaluate(EV.phase) + new Vector3(0f, 0.1f, 0);
            if (ph <= 0.3f & EV.phase >= 0.3f)
            {

                // The hit lands at 0.3. A bang_attak enemy explodes on its own cell (EV_bang at
                // index 1) and is destroyed when the event ends. Other enemies deal their damage
                // to the target, and with damage 2, or as a boss, push it one cell if the
                // destination is free. A boss adds (0.5, 0, 0.5) to the direction before
                // G.get_arrow.
                if (EV.E.bang_attak)
                {
                    add_EV_bang(EV.E.OBJ.Vto, true);
                    if (G.GAME.level.XEV_HIDERS)
                    {
                        add_EV("EV_check_hiders", false);
                    }
                }
                else
                {
                    EV.E.OBJ.AUV.setframe(EV.E.anim.stay);
                    if (EV.O.life_enable)
                    {
                        EV.O.substract_life(EV.E.damage);
                        G.GAME.add_effect(EV.O.dead_effect, EV.O.transform.position + new Vector3(0f, 1f, 0f), 1);
                        bool VELOC = false;
                        if (EV.E.damage == 2 || EV.E.isboss)
                        {
                            Vector3 V1 = (EV.O.Vto - EV.E.OBJ.Vto).normalized;
                            if (EV.E.isboss)
                            {
                                V1 += new Vector3(0.5f, 0, 0.5f);
                            }
                            Vector3 V2 = G.get_arrow(V1);
                            if (!G.GAME.out_of_world(EV.O.Vto + V2) && !G.GAME.get_obj(EV.O.Vto + V2, null))
                            {
                                EV.O.Vfrom = EV.O.Vto;
                                EV.O.Vto = EV.O.Vto + V2;
                                EV.O.veloced = true;
                                G.GAME.grid_move_obj(EV.O.Vfrom, EV.O.Vto, EV.O);
                                VELOC = true;
                            }
                        }
                        // EV_check_npc_lifes is inserted before EV_velocity, so the push slides
                        // first and the death check follows.
                        add_EV_check_npc_lifes(true);
                        if (VELOC)
                        {
                            add_EV("EV_velocity", true);
                        }
                    }
                }
            }
            if (EV.phase > 0.4f)
            {
                EV.E.transform.position = EV.E.OBJ.Vto;
                if (EV.E.cinematic)
                {
                    add_EV_end_cinematic(EV.E);
                }

                if (EV.E.bang_attak)
                {
                    Destroy(EV.E.gameObject);
                }
                next_EV();
            }
        }
        else if (EV.phase <= 0.3f)
        {
            // Aim was lost before the hit: the attacker snaps back to its cell and the attack ends
            // with no damage.
            if (EV.E)
            {
                EV.E.transform.position = EV.E.OBJ.Vto;
            }
            next_EV();
        }
        else
        {
            // Aim was lost after the hit: the lunge keeps following attack_curve until 0.4, then
            // snaps back. If the attacker has been destroyed, the event simply ends.
            if (EV.E)
            {
                EV.E.transform.position = EV.E.OBJ.Vto + EV.V * EV.E.anim.attack_curve.Evaluate(EV.phase) + new Vector3(0f, 0.1f, 0);
                if (EV.phase > 0.4f)
                {
                    EV.E.transform.position = EV.E.OBJ.Vto;
                    next_EV();
                }
            }
            else
            {
                next_EV();
            }
        }
    }

    /// <summary>
    /// The hero uses the current item toward EV.V, and the hero frame comes from the item's use
    /// curve at the phase. The hero faces EV.V by flipping its x scale each frame. The jetpack
    /// flies the hero there over one second; every other item resolves at 0.3 s.
    /// </summary>
    void EV_hero_attak()
    {

        float ph = EV.phase;
        EV.phase += Time.deltaTime;
        if (EV.V.x < G.GAME.level.heroT.position.x)
        {
            G.GAME.level.heroT.localScale = G.GAME.level.heroO.start_scale;
        }
        if (EV.V.x > G.GAME.level.heroT.position.x)
        {
            G.GAME.level.heroT.localScale = new Vector3(-G.GAME.level.heroO.start_scale.x, G.GAME.level.heroO.start_scale.y, G.GAME.level.heroO.start_scale.z);
        }
        G.GAME.level.heroO.AUV.setframe(G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].use.Evaluate(EV.phase));


        if (G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].name == "jetpack")
        {
            // Jetpack start: the hero leaves the grid at both cells and Vto becomes the landing
            // cell. It is re-added only on landing, so no grid cell holds the hero during the
            // flight.
            if (ph == 0f)
            {

                G.GAME.play_sound("jetpack", true);
                G.GAME.grid_remove_obj(G.GAME.level.heroO.Vfrom, G.GAME.level.heroO);
                G.GAME.grid_remove_obj(G.GAME.level.heroO.Vto, G.GAME.level.heroO);
                G.GAME.level.heroO.Vto = EV.V;
            }

            // Flight path: a lerp from Vfrom to Vto along phase_go, plus a (0,1,1) hop from the
            // jetpack curve. The jet sprite animates from Time.time * 20 until 0.9.
            G.GAME.level.heroT.position = Vector3.Lerp(G.GAME.level.heroO.Vfrom, G.GAME.level.heroO.Vto, G.GAME.curves.phase_go.Evaluate(EV.phase)) + new Vector3(0f, 1f, 1f) * G.GAME.curves.jetpack.Evaluate(EV.phase);
            if (EV.phase < 0.9f)
            {
                G.GAME.level.heroS.AUV_jet.gameObject.active = true;
                G.GAME.level.heroS.AUV_jet.setframe(Time.time * 20f);
            }
            else
            {
                G.GAME.level.heroS.AUV_jet.gameObject.active = false;
            }

            // Landing after 1 s: the hero is placed and re-added to the grid, one jetpack charge
            // is used, and item 0 is selected once the charges run out.
            if (EV.phase > 1f)
            {
                G.GAME.level.heroO.pos2(EV.V);
                G.GAME.grid_add_obj(G.GAME.level.heroO.Vto, G.GAME.level.heroO);
                G.GAME.level.heroS.add_item_count("jetpack", -1);
                if (G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].count < 1)
                {
                    G.GAME.set_hero_item(0);
                }
                G.GAME.level.heroO.switch_stretch = 1f;
                next_EV();
            }
        }
        else
        {
            bool VELOC = false;
            // Item sounds play at 0.1, muzzle effects at 0.2 (placed half a cell ahead using the
            // facing scale), and the hit lands at 0.3.
            if (ph <= 0.1f & EV.phase >= 0.1f)
            {
                hero._item it = G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item];
                if (it.name == "shotgun")
                {
                    if (it.modifer == "shotgun_powerUP" & it.modifer_count > 0)
                    {
                        G.GAME.play_sound("shotgun_fire_pup", true);
                    }
                    else
                    {
                        G.GAME.play_sound("shotgun_fire", true);
                    }
                }
                if (it.name == "grenade")
                {
                    G.GAME.play_sound("throwing", true);
                }
            }
            if (ph <= 0.2f & EV.phase >= 0.2f)
            {
                G.GAME.add_effect("hero_shoot", G.GAME.level.heroT.position + new Vector3(G.GAME.level.heroT.localScale.x * -0.45f, 1f, 0), 10);
                G.GAME.add_effect("hero_shoot2", G.GAME.level.heroT.position + new Vector3(G.GAME.level.heroT.localScale.x * -0.45f, 1f, 0), 3);
                G.GAME.add_effect("glow", G.GAME.level.heroT.position + new Vector3(G.GAME.level.heroT.localScale.x * -0.45f, 2f, 0f), 3);
            }
            if (ph <= 0.3f & EV.phase >= 0.3f)
            {
                G.GAME.add_effect("dead_effect", EV.V + new Vector3(0f, 1f, 0f), 1);
                hero._item it = G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item];
                // Shotgun: items[0].skip_reload is set on every shot. A target with life takes 2
                // damage with an active shotgun_powerUP modifier, and is pushed one cell if
                // velocable and the cell is free; otherwise it takes 1. A burnable target not yet
                // burning is ignited without burn damage this turn, with extra flames if the shot
                // killed it. One shell is used even on a miss.
                if (it.name == "shotgun")
                {

                    G.GAME.add_effect("gilz", G.GAME.level.heroT.position + new Vector3(0, 1, 0), 1);

                    G.GAME.level.heroS.items[0].skip_reload = true;
                    obj o = G.GAME.get_obj(EV.V, null);
                    if (o && o.life_enable)
                    {
                        if (it.modifer == "shotgun_powerUP" & it.modifer_count > 0)
                        {
                            o.substract_life(2);

                            if (o.velocable)
                            {
                                Vector3 V1 = (o.Vto - G.GAME.level.heroO.Vto).normalized;
                                Vector3 V2 = G.get_arrow(V1);
                                if (!G.GAME.out_of_world(o.Vto + V2) && !G.GAME.get_obj(o.Vto + V2, null))
                                {
                                    G.GAME.grid_remove_obj(o.Vfrom, o);
                                    G.GAME.grid_remove_obj(o.Vto, o);
                                    o.Vfrom = o.Vto;
                                    o.Vto = o.Vto + V2;
                                    o.veloced = true;
                                    G.GAME.grid_add_obj(o.Vto, o);
                                    VELOC = true;
                                }
                            }


                        }
                        else
                        {
                            o.substract_life(1);
                        }

                        add_EV_check_npc_lifes(true);
                        if (VELOC)
                        {
                            add_EV("EV_velocity", true);
                        }
                        if (o.burnable && !o.burning)
                        {

                            if (!o.burning && o.life < 1)
                            {
                                for (int z = 0; z < 5; z++)
                                {
                                    G.GAME.add_effect("burning_glow", EV.V + new Vector3(0.05f, 1.75f, 0.3f), 1);
                                    G.GAME.add_effect("burning", EV.V + new Vector3(0.05f, 1f, 0.3f), 1);
                                }
                            }
                            G.GAME.play_sound("burning_start", true, true);
                            o.burning = true;
                            o.skip_burning_dmg = true;
                        }
                    }

                    G.GAME.level.heroS.add_item_count("shotgun", -1);
                }

                // Grenade: an active grenade_powerUP modifier makes an EV_eye_poison instead of an
                // EV_bang, both inserted at index 1. Item 0 is selected when grenades run out.
                if (G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].name == "grenade")
                {

                    if (it.modifer == "grenade_powerUP" & it.modifer_count > 0)
                    {

                        add_EV_eye_poison(EV.V, true);
                    }
                    else
                    {
                        add_EV_bang(EV.V, true);
                    }
                    G.GAME.level.heroS.add_item_count("grenade", -1);
                    if (G.GAME.level.heroS.items[G.GAME.level.heroS.cur_item].count < 1)
                    {
                        G.GAME.set_hero_item(0);
                    }


                }
            }

            if (EV.phase > 0.3f)
            {
                next_EV();
            }
        }

    }

    /// <summary>
    /// Ends the turn: end_phase runs on the hero, every OBJS entry, every victim, and every enemy
    /// except the one being controlled.
    /// </summary>
    void EV_AI_end()
    {
        if (G.GAME.level.heroS)
        {
            G.GAME.level.heroS.end_phase();
        }
        foreach (obj o in G.GAME.level.OBJS)
        {
            o.end_phase();
        }
        foreach (victim v in G.GAME.level.VICTIMS)
        {
            v.end_phase();
        }
        foreach (ene e in G.GAME.level.ENES)
        {
            if (G.GAME.level.lvl.controlable_ene != e.OBJ)
            {
                e.end_phase();
            }
        }
        next_EV();
    }

    /// <summary>
    /// Starts a turn. Clearing skip_dmg on every object lets each object be damaged once per turn
    /// by blasts and burning tiles; this class clears it nowhere else. The hero then starts, its
    /// victim list is pruned of destroyed entries and each follower starts, and every enemy except
    /// the controlled one starts. skip_AI_start is reset.
    /// </summary>
    void EV_AI_start()
    {


        foreach (obj o in G.GAME.level.OBJS)
        {
            o.skip_dmg = false;
        }
        if (G.GAME.level.heroS)
        {
            G.GAME.level.heroS.start_phase();
            G.GAME.level.heroS.victims.RemoveAll(v => v == null);
            foreach (obj o in G.GAME.level.heroS.victims)
            {


                o.GetComponent<victim>().start_phase();


            }

        }
        foreach (ene e in G.GAME.level.ENES)
        {
            if (G.GAME.level.lvl.controlable_ene != e.OBJ)
            {
                e.start_phase();
            }
        }

        G.GAME.skip_AI_start = false;
        next_EV();
    }

    /// <summary>
    /// Animates every object whose Vto differs from Vfrom over 1/6 s, with the phase at 6x and
    /// clamped. On the first frame broken places under the start and end cells are flagged and step
    /// sounds chosen: a moving hero or victim plays step_1 to step_6, and an object named ene
    /// within 5 units of the camera plays the blob step. Objects with npc &gt; -1 use phase_go;
    /// others use phase_go_ene. At the end Vfrom catches up.
    /// </summary>
    void EV_move()
    {
        float ph = EV.phase;
        EV.phase = Mathf.Clamp01(EV.phase + Time.deltaTime * 6f);

        bool herostep = false;
        bool enestep = false;
        foreach (obj o in G.GAME.level.OBJS)
        {
            if (o.Vto != o.Vfrom)
            {
                if (ph == 0)
                {
                    Fobj Fgo = G.GAME.get_Fobj(o.Vfrom, null);
                    if (Fgo && Fgo.name == "broken_place")
                    {
                        Fgo.check = true;
                    }

                    Fgo = G.GAME.get_Fobj(o.Vto, null);
                    if (Fgo && Fgo.name == "broken_place")
                    {
                        Fgo.check = true;
                    }



                    if (!herostep && o.name == "hero")
                    {
                        herostep = true;
                    }

                    if (!herostep && o.name == "victim")
                    {
                        herostep = true;
                    }

                    if (!enestep && o.name == "ene")
                    {
                        if ((new Vector2(o.Vto.x - G.CamRoot.position.x, o.Vto.z - G.CamRoot.position.z)).magnitude < 5f)
                        {
                            enestep = true;
                        }

                    }
                }

                if (o.AUV)
                {
                    o.walk_anim.Invoke();
                }

                if (o.npc > -1)
                {
                    o.transform.position = Vector3.Lerp(o.Vto, o.Vfrom, G.GAME.curves.phase_go.Evaluate(1f - EV.phase));
                }
                else
                {
                    o.transform.position = Vector3.Lerp(o.Vto, o.Vfrom, G.GAME.curves.phase_go_ene.Evaluate(1f - EV.phase));
                }

                // Turnable objects face their movement on x: moving toward -x keeps start_scale
                // and moving toward +x mirrors it. A move only along z keeps the current facing.
                if (o.turnable && EV.phase < 1f)
                {
                    if (o.Vto.x < o.Vfrom.x)
                    {
                        o.transform.localScale = o.start_scale;
                    }
                    if (o.Vto.x > o.Vfrom.x)
                    {
                        o.transform.localScale = new Vector3(-o.start_scale.x, o.start_scale.y, o.start_scale.z);
                    }
                }



                if (EV.phase == 1f)
                {
                    o.Vfrom = o.Vto;
                    if (o.ground_block_activate)
                    {
                        add_EV_ground_block_activate(o);
                    }
                }
            }

        }

        if (herostep)
        {
            G.GAME.play_sound("step_" + UnityEngine.Random.Range(1, 7).ToString(), true, true);
        }
        if (enestep)
        {
            G.GAME.play_sound("bloob_fotstep", true, true);
        }

        if (EV.phase == 1f)
        {


            next_EV();
        }
    }

    /// <summary>
    /// Follow-up once pushes settle. EV_check_gates goes to index 1, and EV_check_triggers to the
    /// end when mines are in use and none is queued. After a mine blast, EV_show_aims and EV_AI_end
    /// are appended as well.
    /// </summary>
    void after_velocity()
    {
        add_EV("EV_check_gates", true);
        if (G.GAME.level.XEV_MINES && !EV_exist("EV_check_triggers"))
        {
            add_EV("EV_check_triggers", false);
        }
        if (after_mines_check_aims)
        {
            add_EV("EV_show_aims", false);
            add_EV("EV_AI_end", false);
        }
    }
    
    /// <summary>
    /// Queues the finale at the end with phase -0.5, the half-second lead-in that EV_level_01_end
    /// counts from, and with hold_cam set.
    /// </summary>
    public void add_EV_level_01_end()
    {
        _events ev = new _events();
        ev.name = "EV_level_01_end";
        ev.phase = -0.5f;
        ev.hold_cam = true;
        EVS.Add(ev);
    }

    /// <summary>
    /// Queues the first level's intro at the end.
    /// </summary>
    public void add_EV_level_01_start()
    {
        _events ev = new _events();
        ev.name = "EV_level_01_start";
        EVS.Add(ev);
    }
    /// <summary>
    /// Queues a stay-frame reset for E at the end of the queue.
    /// </summary>
    public void add_EV_boss_stay_frame(ene E)
    {
        _events ev = new _events();
        ev.name = "EV_boss_stay_frame";
        ev.E = E;
        EVS.Add(ev);
    }

    /// <summary>
    /// Queues a level load by name at the end of the queue.
    /// </summary>
    public void add_EV_load_level(string lvl_name)
    {
        _events ev = new _events();
        ev.name = "EV_load_level";
        ev.ST1 = lvl_name;
        EVS.Add(ev);
    }

    /// <summary>
    /// Queues a plain event by name, at the end or, with first set, at index 1 so it runs right
    /// after the current head. Several first inserts in one handler run in reverse order of
    /// insertion. EV_check_hiden_ene gets the -0.5 start phase its first-frame scan depends on.
    /// With first set, the queue must hold at least one event, because List.Insert at index 1
    /// throws otherwise.
    /// </summary>
    public void add_EV(string EVstr, bool first = false)
    {
        _events ev = new _events();
        ev.name = EVstr;
        if (ev.name == "EV_check_hiden_ene")
        {
            ev.phase = -0.5f;
        }
        if (first)
        {
            EVS.Insert(1, ev);
        }
        else
        {
            EVS.Add(ev);
        }
    }
    /// <summary>
    /// Same as the overload above, but also stores E on the event for handlers that read EV.E.
    /// </summary>
    public void add_EV(string EVstr, bool first, ene E)
    {
        _events ev = new _events();
        ev.name = EVstr;
        ev.E = E;
        if (ev.name == "EV_check_hiden_ene")
        {
            ev.phase = -0.5f;
        }
        if (first)
        {
            EVS.Insert(1, ev);
        }
        else
        {
            EVS.Add(ev);
        }
    }

    /// <summary>
    /// Queues the hero's item use toward pos at the end of the queue.
    /// </summary>
    public void add_EV_hero_attak(Vector3 pos)
    {
        _events ev = new _events();
        ev.name = "EV_hero_attak";
        ev.V = pos;
        EVS.Add(ev);
    }
    /// <summary>
    /// Like add_EV with first set, but appends when the queue is empty, so it can also be called
    /// when no event is running.
    /// </summary>
    public void add_EV_check_npc_lifes(bool first)
    {
        _events ev = new _events();
        ev.name = "EV_check_npc_lifes";
        if (first)
        {
            if (EVS.Count > 0)
            {
                EVS.Insert(1, ev);
            }
            else
            {
                EVS.Add(ev);
            }

        }
        else
        {
            EVS.Add(ev);
        }
    }

    /// <summary>
    /// Inserts an enemy attack at index 1, carrying the attacker and its target.
    /// </summary>
    public void add_EV_ene_attak(ene ENE, obj target)
    {
        _events ev = new _events();
        ev.name = "EV_ene_attak";
        ev.E = ENE;
        ev.O = target;
        EVS.Insert(1, ev);
    }

    /// <summary>
    /// Inserts a boss1 child spawn at index 1, with the spawn position in V.
    /// </summary>
    public void add_EV_boss1_add_child(ene ENE, Vector3 pos)
    {
        _events ev = new _events();
        ev.name = "EV_boss1_add_child";
        ev.E = ENE;
        ev.V = pos;
        EVS.Insert(1, ev);
    }

    /// <summary>
    /// Renames the current EV record, stores O on it and inserts that same record at index 1. The
    /// record keeps its other fields, including phase, and sits at both index 0 and index 1 until
    /// next_EV removes index 0.
    /// </summary>
    public void add_EV_phase_obj_from_box(obj O)
    {
        EV.name = "EV_phase_obj_from_box";
        EV.O = O;
        EVS.Insert(1, EV);
    }

    /// <summary>
    /// Reuses the current EV record: it is renamed, given the point in T1, phase -0.5 and hold_cam,
    /// and inserted at index 1, so it becomes the head after next_EV. When called from
    /// EV_check_EPoint_targets, whose name test precedes this event's in control_events, the
    /// renamed record is dispatched again in that same call.
    /// </summary>
    public void add_EV_show_evacuation_point(Transform evacuation_point)
    {
        EV.name = "EV_show_evacuation_point";
        EV.T1 = evacuation_point.transform;
        EV.phase = -0.5f;
        EV.hold_cam = true;
        EVS.Insert(1, EV);
    }

    /// <summary>
    /// Reuses the current EV record for a boss death, storing E and V (the boss position plus half
    /// a cell), and zeroes the life of every non-boss enemy. The record goes to index 1, and
    /// EV_check_npc_lifes is then inserted at index 1 ahead of it, so the dead minions are cleared
    /// before the death scene starts.
    /// </summary>
    public void add_EV_boss_dead(ene E)
    {
        EV.name = "EV_boss_dead";
        EV.E = E;
        EV.V = E.transform.position + new Vector3(0.5f, 0, 0.5f);
        foreach (ene e in G.GAME.level.ENES)
        {
            if (!e.isboss)
            {
                e.OBJ.life = 0;
            }
        }
        EV.hold_cam = true;
        EVS.Insert(1, EV);
        add_EV_check_npc_lifes(true);
    }

    /// <summary>
    /// Queues an eye-poison blast at pos, at index 1 when first is set, otherwise at the end.
    /// </summary>
    public void add_EV_eye_poison(Vector3 pos, bool first)
    {
        _events ev = new _events();
        ev.name = "EV_eye_poison";
        ev.V = pos;
        if (first)
        {
            EVS.Insert(1, ev);
        }
        else
        {
            EVS.Add(ev);
        }
    }
    /// <summary>
    /// Queues an explosion at pos, at index 1 when first is set, otherwise at the end.
    /// </summary>
    public void add_EV_bang(Vector3 pos ,bool first)
    {
        _events ev = new _events();
        ev.name = "EV_bang";
        ev.V = pos;
        if (first)
        {
            EVS.Insert(1,ev);
        }
        else
        {
            EVS.Add(ev);
        }
    }

    /// <summary>
    /// Places the morph directly after the first queued EV_move, so it runs once that move
    /// finishes. If no EV_move is queued, the event is not added.
    /// </summary>
    public void add_EV_sucker_morphing(ene E)
    {
        _events ev = new _events();
        ev.name = "EV_sucker_morphing";
        ev.E = E;
        Insert_after(ev, "EV_move");
    }

    /// <summary>
    /// Queues the focus scene for E at the end of the queue with hold_cam set.
    /// </summary>
    public void add_EV_show_hiden_ene_focus(ene E)
    {
        _events ev = new _events();
        ev.name = "EV_show_hiden_ene_focus";
        ev.E = E;
        ev.hold_cam = true;
        EVS.Add(ev);
    }

    /// <summary>
    /// Queues the shake unless one is already anywhere in the queue, so repeated calls do not stack
    /// it.
    /// </summary>
    public void add_EV_shake_closed_daily()
    {
        if (!EV_exist("EV_shake_closed_dail"))
        {
            _events ev = new _events();
            ev.name = "EV_shake_closed_dail";
            EVS.Add(ev);
        }

    }

    /// <summary>
    /// Queues the cinematic end for E at the end of the queue with phase -0.1, which delays its
    /// timeline by 0.1 s.
    /// </summary>
    public void add_EV_end_cinematic(ene E)
    {
        _events ev = new _events();
        ev.name = "EV_end_cinematic";
        ev.E = E;
        ev.phase = -0.1f;
        EVS.Add(ev);
    }

    /// <summary>
    /// Queues an immediate blast of mine at the end of the queue.
    /// </summary>
    public void add_EV_mine_bang(GameObject mine)
    {
        _events ev = new _events();
        ev.name = "EV_mine_bang";
        ev.GO = mine;
        EVS.Add(ev);
    }
    /// <summary>
    /// Queues a fused blast of mine at the end of the queue.
    /// </summary>
    public void add_EV_mine_timer_bang(GameObject mine)
    {
        _events ev = new _events();
        ev.name = "EV_mine_timer_bang";
        ev.GO = mine;
        EVS.Add(ev);
    }

    /// <summary>
    /// Inserts a ground block activation for OBJ at index 1.
    /// </summary>
    public void add_EV_ground_block_activate(obj OBJ)
    {
        _events ev = new _events();
        ev.name = "EV_ground_block_activate";
        ev.O = OBJ;
        EVS.Insert(1, ev);
    }
    /// <summary>
    /// Copies the enemies into the new event's own E_list and inserts it at index 1. Later changes
    /// to ELIST do not affect the queued event.
    /// </summary>
    public void add_EV_eye_poison_morph(List<ene> ELIST)
    {
        _events ev = new _events();
        ev.name = "EV_eye_poison_morph";
        foreach (ene E in ELIST)
        {
            ev.E_list.Add(E);
        }
        EVS.Insert(1, ev);
    }
    /// <summary>
    /// Queues the end-of-level hold at the end, with the camera target in V and hold_cam set.
    /// </summary>
    public void add_EV_fin_level_after_pause(Vector3 _cam_pos)
    {
        _events ev = new _events();
        ev.name = "EV_fin_level_after_pause";
        ev.V = _cam_pos;
        ev.hold_cam = true;
        EVS.Add(ev);
    }


    /// <summary>
    /// Returns a new list and leaves source empty, since every pick is removed from it. Callers
    /// here replace their list with the result. At each pick every remaining element is equally
    /// likely.
    /// </summary>
    public List<Vector3> ShuffleV3List(List<Vector3> source)
    {
        // Make a new return list of the appropriate type
        List<Vector3> returnList = new List<Vector3>();
        // As long as the older list has positions, grab one of them at random and
        // add it to the new list, and remove it from the source list
        int cnt = source.Count;
        int index;
        for (int i = 0; i < cnt; i++)
        {
            index = UnityEngine.Random.Range(0, source.Count);
            // Add the randomly selected item to the end of the new list
            returnList.Add(source[index]);
            // Remove the item that was selected from the source list
            source.RemoveAt(index);
        }
        // Return the new shuffled list
        return returnList;
    }

    /// <summary>
    /// Linear search by name over the whole queue, including the running head at index 0.
    /// </summary>
    public bool EV_exist(string EVstr)
    {
        for (int i = 0; i < EVS.Count; i++)
        {
            if (EVS[i].name == EVstr)
            {
                return true;
            }
        }


        return false;
    }

    /// <summary>
    /// Inserts ev right after the first event named EV_move and stops. If none is queued, ev is not
    /// inserted.
    /// </summary>
    public void Insert_after(_events ev, string after)
    {
        for (int i = 0; i < EVS.Count; i++)
        {
            if (EVS[i].name == "EV_move")
            {
                EVS.Insert(i + 1, ev);
                return;
            }
        }
    }


    /// <summary>
    /// Finishes the running event: it removes index 0 and sets loop, so Update dispatches the new
    /// head in the same frame. EV still holds the removed record, so a handler may keep using it
    /// after this call. On an empty queue it clears both after_mines flags instead.
    /// </summary>
    public void next_EV()
    {
        loop = true;
        if (EVS.Count > 0)
        {
            EVS.RemoveAt(0);

        }
        else
        {

            after_mines_check_hiders = false;
            after_mines_check_aims = false;
        }


    }

    /// <summary>
    /// Per-event record. name selects the handler in control_events; the other fields are scratch
    /// state that each handler reads and writes through EV, with meanings that depend on the event.
    /// Serializable, so queued events appear in the Unity inspector through the public EVS list.
    /// </summary>
    [System.Serializable]
    public class _events
    {
        public string name = "";
        /// <summary>
        /// Main timer in seconds, often scaled by a per-handler speed. For most handlers 0 marks
        /// the first frame; negative starts such as -0.5 and -0.1 delay an event or mark its first
        /// frame.
        /// </summary>
        public float phase;
        /// <summary>
        /// Second timer, used by EV_boss_dead as the countdown between hit bursts.
        /// </summary>
        public float phase2;
        /// <summary>
        /// Evacuation point shown by EV_show_evacuation_point.
        /// </summary>
        public Transform T1;
        public Transform T2;
        public ene E;
        /// <summary>
        /// Created with each record. Filled by add_EV_eye_poison_morph, and by EV_check_hiden_ene
        /// with the enemies it reveals.
        /// </summary>
        public List<ene> E_list = new List<ene>();
        /// <summary>
        /// Object payload: the attack target, the pushed ground block, the box object or the
        /// copter, depending on the event.
        /// </summary>
        public obj O;
        /// <summary>
        /// Position payload: the attack or blast point, spawn cell, camera origin or boss centre,
        /// depending on the event.
        /// </summary>
        public Vector3 V;
        /// <summary>
        /// Flag payload: the checkpoint latch in EV_checkpoints and the stay-or-cancel answer in
        /// EV_start_evacuation.
        /// </summary>
        public bool B;
        public Fobj F;
        /// <summary>
        /// Level name passed to load_level_go by EV_load_level.
        /// </summary>
        public string ST1;
        /// <summary>
        /// Mine object for EV_mine_bang and EV_mine_timer_bang.
        /// </summary>
        public GameObject GO;
        /// <summary>
        /// Set by the camera-driven events and their add_ helpers.
        /// </summary>
        public bool hold_cam;

    }


}
