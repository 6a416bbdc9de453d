using UnityEngine;

public class finger : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Bounce: the sine swings between -15 and 15. The positive half moves the finger down by
        // up to 15 units and the negative half squashes it.
        float speed = 5.5f;
        float swing = Mathf.Sin(Time.time * speed) * 15f;
        transform.localPosition = new Vector3(0f, -Mathf.Clamp(swing, 0f, 100f), 0f);
        float squash = Mathf.Clamp(swing, -100f, 0f);
        // At the bottom of the swing, squash = -15, so the scale is 1.1875 wide and 0.8125 tall.
        transform.localScale = new Vector3(1f - squash * 0.0125f, 1f + squash * 0.0125f, 1f);
    }
}
