/*
 * Fades a black image in each time the object is enabled, then shows BTN. phase climbs from -0.5
 * to TH, so alpha stays 0 for half a second and stops at 0.7. After that, the gamepad confirm
 * button opens select_hero_help.
 */
using UnityEngine;
using UnityEngine.UI;

public class daily_abiliti_focus : MonoBehaviour {

	
	public Image IM;
	public GameObject BTN;
	

	float phase;
	float TH = 0.7f;

	// Use this for initialization
	void Start () {
		
		
		IM.color = new Color(0,0,0,0);
		
		phase = -0.5f;
		
		BTN.SetActive(false);
	}
	
	void OnEnable () {
		IM.color = new Color(0,0,0,0);
		phase = -0.5f;
		BTN.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
		
		if(phase< TH)
		{
			phase = Mathf.Clamp(phase + Time.deltaTime, -0.5f, TH);
			
			
			IM.color = new Color(0,0,0, Mathf.Clamp01(phase));
			
			if(phase == TH) BTN.SetActive(true);
		}
		else
		{
			if(G.GP.GPconnected && G.GP.myGP.GetButtonDown("confirm"))
			{
				G.NUI.show_group("select_hero_help");
			}
		}
		
		
	}
	

}
