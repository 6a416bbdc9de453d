using UnityEngine;
using UnityEngine.UI;

public class auto_scroll : MonoBehaviour {
    public Image IM;

    public float speed = 1f;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {

        // Repeat keeps the offset in [0,1); time 2.5 at speed 1 gives 0.5.
        if(IM)	IM.material.SetTextureOffset("_MainTex", new Vector2(0, Mathf.Repeat(-Time.time * speed, 1)));
    }
}
