/*
 * Bobs copter_root up to 5 units along local z around its start position, a full swing every π
 * seconds.
 */
using UnityEngine;

public class copter_small : MonoBehaviour
{

    public Transform copter_root;
    Vector3 local_start;
    
    void Start()
        {
        local_start = copter_root.localPosition;
        }
    // Update is called once per frame
    void Update()
    {
        copter_root.localPosition = local_start + new Vector3(0f, 0, 5f) * Mathf.Sin(Time.time * 2f);
    }
}
