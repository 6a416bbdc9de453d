/*
 * Chooses which of sixteen child meshes a hole tile shows, based on which of its four side
 * neighbours are also holes. Awake and OnDestroy keep the level's HOLES list current.
 * add_this_hole takes the tile out of the level's OBJS and re-runs rebuild_hole on each hole found
 * in the surrounding 3x3 cells, which finds its neighbours through the game's object lookup.
 * rebuild_hole_ed makes the same choice but finds neighbours by scanning every hole in the scene.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class hole : MonoBehaviour
{
    public GameObject[] holes;


    void Awake()
    {
        G.GAME.level.HOLES.Add(this);
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void add_this_hole()
    {
        G.GAME.level.OBJS.Remove(GetComponent<obj>());

        // Offsets -1..1 on x and z visit the eight surrounding cells and the tile's own cell.
        for (int i = -1; i < 2; i++)
        {
            for (int ii = -1; ii < 2; ii++)
            {
                obj o = G.GAME.get_obj(transform.position + new Vector3(i, 0, ii),null);
                {
                    if (o && o.is_hole) o.is_hole.rebuild_hole();
                }
            }
        }
    }

    /// <summary>
    /// h1 to h4 are the -x, +x, +z and -z neighbours. The sixteen tests cover every combination
    /// exactly once, so ur always ends in 1..16 and exactly one of holes[0..15] stays active; holes
    /// needs at least 16 entries. Example: neighbours only at +x and -z give ur = 1, so holes[0] is
    /// shown.
    /// </summary>
    public void rebuild_hole()
    {
        bool h1 = get_hole(transform.position + new Vector3(-1, 0, 0));
        bool h2 = get_hole(transform.position + new Vector3(1, 0, 0));
        bool h3 = get_hole(transform.position + new Vector3(0, 0, 1));
        bool h4 = get_hole(transform.position + new Vector3(0, 0, -1));
                                         
        int ur = 0;

        if (h1 == false && h2 == true && h3 == false && h4 == true) ur = 1;
        if (h1 == true && h2 == true && h3 == false && h4 == true) ur = 2;
        if (h1 == true && h2 == false && h3 == false && h4 == true) ur = 3;
        if (h1 == false && h2 == true && h3 == true && h4 == true) ur = 4;

        if (h1 == false && h2 == false && h3 == false && h4 == false) ur = 5;

        if (h1 == true && h2 == false && h3 == true && h4 == true) ur = 6;
        if (h1 == false && h2 == true && h3 == true && h4 == false) ur = 7;
        if (h1 == true && h2 == true && h3 == true && h4 == false) ur = 8;
        if (h1 == true && h2 == false && h3 == true && h4 == false) ur = 9;

        if (h1 == false && h2 == false && h3 == false && h4 == true) ur = 10;
        if (h1 == false && h2 == false && h3 == true && h4 == true) ur = 11;
        if (h1 == false && h2 == false && h3 == true && h4 == false) ur = 12;
        if (h1 == false && h2 == true && h3 == false && h4 == false) ur = 13;

        if (h1 == true && h2 == true && h3 == false && h4 == false) ur = 14;
        if (h1 == true && h2 == false && h3 == false && h4 == false) ur = 15;

        if (h1 == true && h2 == true && h3 == true && h4 == true) ur = 16;

        for (int i = 0; i < 16; i++)
        {
            if (i == ur - 1) { holes[i].active = true; } else { holes[i].active = false; }
        }
    }

    /// <summary>
    /// Uses the same table as rebuild_hole. Only the neighbour test differs: get_hole_ed checks
    /// scene positions instead of the level lookup.
    /// </summary>
    public void rebuild_hole_ed()
    {
        bool h1 = get_hole_ed(transform.position + new Vector3(-1, 0, 0));
        bool h2 = get_hole_ed(transform.position + new Vector3(1, 0, 0));
        bool h3 = get_hole_ed(transform.position + new Vector3(0, 0, 1));
        bool h4 = get_hole_ed(transform.position + new Vector3(0, 0, -1));

        int ur = 0;

        if (h1 == false && h2 == true && h3 == false && h4 == true) ur = 1;
        if (h1 == true && h2 == true && h3 == false && h4 == true) ur = 2;
        if (h1 == true && h2 == false && h3 == false && h4 == true) ur = 3;
        if (h1 == false && h2 == true && h3 == true && h4 == true) ur = 4;

        if (h1 == false && h2 == false && h3 == false && h4 == false) ur = 5;

        if (h1 == true && h2 == false && h3 == true && h4 == true) ur = 6;
        if (h1 == false && h2 == true && h3 == true && h4 == false) ur = 7;
        if (h1 == true && h2 == true && h3 == true && h4 == false) ur = 8;
        if (h1 == true && h2 == false && h3 == true && h4 == false) ur = 9;

        if (h1 == false && h2 == false && h3 == false && h4 == true) ur = 10;
        if (h1 == false && h2 == false && h3 == true && h4 == true) ur = 11;
        if (h1 == false && h2 == false && h3 == true && h4 == false) ur = 12;
        if (h1 == false && h2 == true && h3 == false && h4 == false) ur = 13;

        if (h1 == true && h2 == true && h3 == false && h4 == false) ur = 14;
        if (h1 == true && h2 == false && h3 == false && h4 == false) ur = 15;

        if (h1 == true && h2 == true && h3 == true && h4 == true) ur = 16;

        for (int i = 0; i < 16; i++)
        {
            if (i == ur - 1) { holes[i].active = true; } else { holes[i].active = false; }
        }
    }

    /// <summary>
    /// Positions outside the world count as no hole, and no lookup is made for them.
    /// </summary>
    public bool get_hole(Vector3 pos)
    {
        if (G.GAME.out_of_world(pos) == false)
        {
            obj o = G.GAME.get_obj(pos,null);
            if (o)
            {
                if (o.is_hole) return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Scans every hole in the scene on each call and compares only x and z, so a hole within 0.2
    /// units horizontally counts whatever its height. The calling tile is a full unit from each
    /// probed cell, so it does not match itself.
    /// </summary>
    public bool get_hole_ed(Vector3 pos)
    {
        hole[] all = FindObjectsOfType(typeof(hole)) as hole[];

        foreach (hole H in all)
        {
            Vector2 vec2 = new Vector2(H.transform.position.x-pos.x, H.transform.position.z - pos.z);
            if (vec2.magnitude < 0.2f) return true;
        }

        return false;
    }

    void OnDestroy()
    {
        G.GAME.level.HOLES.Remove(this);
    }
}
