/*
 * Help point registered in the level's HELPPOINTS. open_helppoint queues a request only if a
 * sprite is set. Update waits until no events are queued, then shows the sprite in "helppoint" if
 * oppened is active, otherwise "helppoint_shop". The hero or the controllable enemy must be alive,
 * or the request is dropped.
 */
using UnityEngine;

public class helppoint : MonoBehaviour
   {
   public Sprite HELP_IMG;
   bool need_open_helppoint;
 public GameObject oppened;


   public void open_helppoint()
        {
        if(HELP_IMG != null)
           {
        need_open_helppoint = true;
        }
        }


    void Start()
    {
       G.GAME.level.HELPPOINTS.Add(this);
    }

    void Update()
    {
    if (need_open_helppoint == true && G.EV.EVS.Count == 0)
    {
    need_open_helppoint = false;

    if (((G.GAME.level.heroO != null) && (G.GAME.level.heroO.life > 0)) ||
    ((G.GAME.level.lvl != null) && (G.GAME.level.lvl.controlable_ene != null) && (G.GAME.level.lvl.controlable_ene.life > 0)))
    {

    G.NUI.helppoint_image.sprite = HELP_IMG;
if (oppened.active == true)
{
    G.NUI.show_group("helppoint"); 
}else
{
 G.NUI.show_group("helppoint_shop");    
}

    }
    }
    }

    void OnDestroy()
       {
       G.GAME.level.HELPPOINTS.Remove(this);
       }
}
