/*
 * Cycles a face display: when the countdown expires it hides everything in all, then shows the
 * standard face (one chance in three, for 0.3–1 s) or a random alternative face (for 1–3 s).
 */
using UnityEngine;

public class faces : MonoBehaviour
{
public GameObject[] dif_faces;
public GameObject standart;
public GameObject sleep;
public GameObject[] all;
public float slep_timer = 1f;

	// Use this for initialization
	void OnEnable () 
	{
	slep_timer = 0f;
	}

	void Update()
	{
	slep_timer -= Time.deltaTime;

		// Switches to the sleep face once under 0.1 s remain, just before the next pick.
		if(slep_timer < 0.1f && sleep.active == false)
		{
		foreach(GameObject GO in all)
			{
			GO.active = false;
			}
		sleep.active = true;
		}


	if (slep_timer < 0f)
	{
	foreach(GameObject GO in all)
		{
		GO.active = false;
		}


		if(Random.Range(0,3)  == 0)
		{
		standart.active = true;
		slep_timer = Random.Range(0.3f,1f);
		}
		else
		{
		dif_faces[Random.Range(0,dif_faces.Length)].active = true;
		slep_timer = Random.Range(1f,3f);
		}
	}


	}


}
