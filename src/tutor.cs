/*
 * Drives one of three tutorial hints, chosen by typ. Start and OnEnable both clear the hand and
 * focus alpha, and a move hint also rewinds its phase and stops its particles. This matters
 * because trigger handlers reactivate the object. Each frame, an item hint follows target, an
 * attack hint points at the first strongly tinted aim-chain part, and a move hint plays a looping
 * swipe across a circle of radius 80.
 */
using UnityEngine;
using UnityEngine.UI;


public class tutor : MonoBehaviour {

	public enum _typ{move,attack,item}
	public _typ typ;

	public Transform root,hend;
	public Image hendIM,focusIM;
	public ParticleSystem PS;
	public float ang,phase;


	public Transform target_gren,target_jet, target;
	void Start () 
	{
		hendIM.color = new Color(1,1,1,0);
		if(focusIM)
		focusIM.color = new Color(1,1,1,0);
		// OnEnable repeats this reset because it runs on every reactivation, while Start runs
		// once.
		if(typ == _typ.move)
		{
			phase = -0.75f;
			PS.enableEmission = false;
		}
	}
	void OnEnable()
	{
		hendIM.color = new Color(1,1,1,0);
		if(focusIM)
		focusIM.color = new Color(1,1,1,0);
		if(typ == _typ.move)
		{
			phase = -0.75f;
			PS.enableEmission = false;
		}
	}

	void Update()
	{
		
		if(typ == _typ.item)
		{
			if(G.NUI.cur_group != "game_level")
			{
				hendIM.color = new Color(1,1,1,0);
				// Item hints use focusIM without a null check, so one must be assigned for this
				// type.
				focusIM.color = new Color(1,1,1,0);
			}
			else
			{
				// Alpha rises by 10 per second, so a hidden hand is fully shown in 0.1 s. The
				// focus image follows at 40% of the hand's alpha.
				hendIM.color = new Color(1,1,1,Mathf.Clamp01(hendIM.color.a + Time.deltaTime*10f));
				
				focusIM.color = new Color(1,1,1,hendIM.color.a*0.4f);
				transform.position = target.transform.position;
			}
			
			// target is set by the trigger's grenade or jetpack handler. The hint switches itself
			// off once that target's sprite becomes visible.
			if(target.GetComponent<SpriteRenderer>().enabled)
			{
				gameObject.active = false;
			}
		}



		if(typ == _typ.attack)
		{
			// The hint is shown only when the hero's first item has a visible aim and no events
			// are queued.
			if(G.GAME.level.heroS!=null &&
			   G.GAME.level.heroS.items[0].AIM!=null && 
			   G.GAME.level.heroS.items[0].AIM.gameObject.active && 
				   G.EV.EVS.Count==0)
			{
				foreach(aim._chain CHAIN in G.GAME.level.heroS.items[0].AIM.chain)
				{
					foreach(aim._chain_part ENT in CHAIN.GO)
					{
						if(ENT.G.active)
						{
         
           					//транс
							if(ENT.MR.material.GetColor("_TintColor").a>0.5f)
           						{
									hendIM.color = new Color(1,1,1,Mathf.Clamp01(hendIM.color.a + Time.deltaTime*10f));
									
									// The part's world position, shifted 0.15 along x, is
									// projected to the screen and then back into tutor_attak's
									// rectangle, so the hand lines up on the canvas.
									Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, ENT.T.position + new Vector3(0.15f,0f,0f));
									
									Vector3 out_pos;
									if (RectTransformUtility.ScreenPointToWorldPointInRectangle(G.NUI.tutor_attak.GetComponent<RectTransform>(), pos, Camera.main, out out_pos))
									{
										root.position = out_pos;
									}
									
           						
           						return;
           					}
							
						}//if
					}//foreach(aim._chain_part ENT
					
				}//foreach(aim._chain CHAIN
				

			}//if
			else
			{
				hendIM.color = new Color(1,1,1,Mathf.Clamp01(hendIM.color.a - Time.deltaTime*10f));

			}

		} //if 
		
		
		
		
		if(typ == _typ.move)
		{
        // Queued events switch the hint off, but the rest of this frame still runs.
        if(G.EV.EVS.Count>0) gameObject.active = false;
        
 		
        
        // phase advances by 2 per second. A normal cycle runs from -0.25 to 1.75 in 1 s; the first
        // starts at -0.75 and takes 1.25 s.
        phase+=Time.deltaTime*2f;

		if(phase <0)
        {
			// Before the swipe the hand is lowered by phase*50; for example, -0.5 gives -25. After
			// the swipe it rises back by (1-phase)*50.
			hend.localPosition = new Vector3(0f,phase*50 ,0);

		}
        if(phase >1)
        {
            hend.localPosition = new Vector3(0,(1f-phase)*50 ,0);

        }
        		
        float _r = 80f;
        // Over phase 0 to 1 the root slides through the centre between opposite points on the
        // circle. With ang 0 it goes from (0,80) to (0,-80); with ang 90 it goes from (80,0) to
        // (-80,0).
        root.localPosition = Vector3.Lerp(
                                          new Vector3(Mathf.Sin(ang*Mathf.Deg2Rad),Mathf.Cos(ang*Mathf.Deg2Rad),0f)*_r,
                                          new Vector3(-Mathf.Sin(ang*Mathf.Deg2Rad),-Mathf.Cos(ang*Mathf.Deg2Rad),0f)*_r,
                                          Mathf.Clamp01(phase ));
 

        

			// During the swipe the hand eases toward a 1.2 by 0.8 squash and emits particles.
			// Outside the swipe it eases back to normal scale.
			if(phase > 0 & phase < 1)
			{
				hend.localScale = Vector3.Lerp(hend.localScale,new Vector3(1.2f,0.8f,1f),Time.deltaTime*15);
				PS.enableEmission = true;
			}
			else
			{
				hend.localScale = Vector3.Lerp(hend.localScale,new Vector3(1f,1f,1f),Time.deltaTime*15);
				PS.enableEmission = false;
			}

        if(phase > -0.25  & phase < 1)
        {
			hendIM.color = new Color(1,1,1,Mathf.Clamp01(hendIM.color.a + Time.deltaTime*10f));
        }
        else
        {
			hendIM.color = new Color(1,1,1,Mathf.Clamp01(hendIM.color.a - Time.deltaTime*10f));
        }

			// Outside game_level, or with the d-pad enabled, phase is held at 1.5 every frame. The
			// reset below never fires, so the loop stays parked.
			if(G.NUI.cur_group != "game_level" | G.PL.enable_dpad )
			{
				phase = 1.5f;
				hendIM.color = new Color(1,1,1,0);
				PS.enableEmission = false;
				PS.gameObject.active = false;
			}
			else
			{
				PS.gameObject.active = true;
			}


				
				

        if(phase > 1.75f)
        {
            
           
            phase = -0.25f;
            // Each completed cycle turns the swipe direction by 90 degrees, wrapping within 0 to
            // 360.
            ang = Mathf.Repeat(ang+90f,360f);
            
        
     
        }
        }// move
        


	}//Update
}//tutor
