using UnityEngine;

public class energy_block : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame

	float ang;
	float phase;
	void Update () {
		phase -= Time.deltaTime;

		if(phase < 0) 
		{
			phase = 0.1f;
		

			// Every 0.1 s turns the sprite by 90 or 180 degrees at random, kept within 0 to 360.
			ang += Random.Range(1,3)*90;
			ang= Mathf.Repeat(ang,360);

			transform.localEulerAngles = new Vector3 (0,0, ang);
		}
	}
}
