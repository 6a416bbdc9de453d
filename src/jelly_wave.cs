using UnityEngine;

public class jelly_wave : MonoBehaviour
{
    public Transform[] CHS;

    // Use this for initialization
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        foreach(Transform o in CHS)
        {
            // Each child sits at z = -1 plus a sine of amplitude 0.01, phased by the object's
            // world z and the child's own x, so neighbouring tiles wobble out of step. Height y is
            // pinned to 0.
            o.transform.localPosition = new Vector3(o.transform.localPosition.x, 0, -1f + Mathf.Sin((transform.position.z * 0.5f + o.transform.localPosition.x) * 13) * 0.01f);
        }
    }
}
