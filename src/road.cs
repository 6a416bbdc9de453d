/*
 * Scrolls the object toward negative x at 43 units per second, timed by the animator clip if set,
 * else game time.
 */
using UnityEngine;

public class road : MonoBehaviour {
	public Animator AMR;
	public road(){}

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {

		float x = Time.time * -43;

		if(AMR){

			AnimatorStateInfo WS = AMR.GetCurrentAnimatorStateInfo(0);
			AnimatorClipInfo[] CLIP = AMR.GetCurrentAnimatorClipInfo(0);

			float curLength = CLIP[0].clip.length * WS.normalizedTime;
			x = curLength * -43;
		}

		// Repeat wraps into [0,103), so x = -43 lands at 8.5.
		transform.localPosition = new Vector3(Mathf.Repeat(x,103)-51.5f,-28.8f,-0.8f);
	}
}
