using UnityEngine;

public class wait_purchaise : MonoBehaviour 
{
	/// <summary>
	/// The caller sets this. The object hides itself once it runs below zero.
	/// </summary>
	internal float timer;

	// Update is called once per frame
	void Update () 
	{
		timer-=Time.deltaTime;
		
		if(timer<0)
		{
			gameObject.active = false;	
		}
	}
}
