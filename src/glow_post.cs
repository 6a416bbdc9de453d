/*
 * Fades G.NUI.post.glow from full alpha to zero over one second after enable, pausing while the
 * first queued event is "EV_open_daily", then deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class glow_post : MonoBehaviour
{
float phase;
public Image GIM;
void OnEnable()
	{
	phase = 1f;
	G.NUI.post.glow.color = new Color(1f,1f,1f,Mathf.Clamp01(phase));
    GIM.raycastTarget = true;
	}

	void Update()
	{
	bool paused = false;
	if (G.EV.EVS.Count > 0)
		{
		if (G.EV.EVS[0].name == "EV_open_daily")
			{
			paused = true;
			}
		}
	if (paused == false)
		{
		phase -= Time.deltaTime;
		if (phase < 0f)
			{
			phase = 0f;
			gameObject.active = false;
			}
		G.NUI.post.glow.color = new Color(1f,1f,1f,Mathf.Clamp01(phase));
		}
	}

}
