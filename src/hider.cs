/*
 * Fades out and destroys a blocker when it has no targets, or when any target is destroyed or is
 * an opened gate. check_targets makes that decision and calls hide_true. Update then fades the
 * tint and destroys the object. OnDestroy unregisters it from the level's HIDERS list and asks the
 * game to recheck the hiders.
 */
using UnityEngine;
using System.Collections.Generic;

public class hider : MonoBehaviour
{
    public List<GameObject> targets = new List<GameObject>();
    public List<hider> attached = new List<hider>();

    public GameObject root;
    public GameObject MESHS;

    public bool ignore_attach = false;

    /// <summary>
    /// While fading, the tint alpha is hide_phase * 2, so it starts at 1. Dropping by 5 per second,
    /// it passes zero and destroys the object after about 0.1 s.
    /// </summary>
    private float hide_phase = 0.5f; 
    private int set_alpha = 2;
    public bool hide = false;

    private void Start()
    {
        targets.RemoveAll(GO =>
        {
            if (GO == null) return true;
            else return false;
        });

        root.active = false;
        if (targets.Count > 0)
        {
            if (!G.GAME.level.HIDERS.Contains(this)) G.GAME.level.HIDERS.Add(this);
        }
    }

    public void hide_true()
    {
        hide = true;
        // Skipping hiders that are already hidden stops endless recursion when hiders are attached
        // to each other in a loop.
        if (!ignore_attach) foreach (hider h in attached) if (!h.hide) h.hide_true();
    }

    public void check_targets()
    {
        if (!hide)
        {
            if (targets.Count == 0) { hide_true(); return; }

            foreach(GameObject gm in targets)
            {
                // Unity's bool test on an object is false once the object has been destroyed, so a
                // destroyed target counts as cleared.
                if (gm == false) { hide_true(); return; }

                gate g = gm.GetComponent<gate>();
                if (g == true)
                {
                    if (g.opened) { hide_true(); return; }
                }
            }
        }
    }

    void Update()
    {
        if (hide)
        {
            Color c = MESHS.GetComponent<MeshRenderer>().material.GetColor("_TintColor");
            MESHS.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(c.r, c.g, c.b, hide_phase * 2));
            hide_phase -= Time.deltaTime * 5;
            if (hide_phase < 0) Destroy(gameObject);
        }
        else
        {
            if (set_alpha > 0)
            {
                set_alpha -= 1;
                if (set_alpha == 0)
                {
                    Color c = MESHS.GetComponent<MeshRenderer>().material.GetColor("_TintColor");
                    MESHS.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(c.r, c.g, c.b,1));
                }
            }
        }
    }

    void OnDestroy()
    {
        G.GAME.level.HIDERS.Remove(this);
        G.GAME.check_XEV_HIDERS();
    }
}
