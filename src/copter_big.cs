/*
 * Simulates a trailing rope in the xz plane. Each node after the first drifts along −z and is
 * pulled back to 0.7 from the previous node. Its child segment is then placed midway between the
 * two and scaled to span the gap.
 */
using UnityEngine;
using System.Collections.Generic;

public class copter_big : MonoBehaviour
{

    public GameObject rope_root;
    [System.Serializable]
    public class _rope
    {
    public Transform node; public Vector2 pos2;
    }

    public List<_rope> rope = new List<_rope>();
    float speed = 0;
    public void reset()
    {
        // Lays the nodes in a zigzag: node i sits at the root + (±0.25, 0, −0.1·i). Speed is set
        // to 15, which Update lowers to 5 over 2 s.
        float dx = 0.25f ;
        speed = 15;
        for (int i = 0 ; i < rope.Count ; i++)
            {
            if(i>0) rope[i].node.position = rope[0].node.position + new Vector3(dx, 0, -i * 0.1f);
                if (dx > 0) dx = -0.25f; else dx = 0.25f;
                rope[i].pos2 = new Vector2(rope[i].node.position.x, rope[i].node.position.z);
            }

        }

    // Update is called once per frame
    void Update()
    {
        speed = Mathf.Clamp(speed - Time.deltaTime * 5, 5, 15);
        for (int i = 0 ; i < rope.Count ; i++)
            {
            if(i == 0)
                {
                rope[i].pos2 = new Vector2(rope[i].node.position.x, rope[i].node.position.z);

                }
            else
                {
                float grid = 0.7f;
                rope[i].pos2 -= new Vector2(0, speed) * Time.deltaTime;
                Vector2 normalized = (rope[i - 1].pos2 - rope[i].pos2).normalized;

                // A distance constraint keeps each node exactly 0.7 from the one before it.
                rope[i].pos2 = rope[i - 1].pos2 - normalized * grid;

                rope[i].node.position = new Vector3(rope[i].pos2.x, 2.5f, rope[i].pos2.y);


                float deg = Mathf.Atan2(rope[i - 1].pos2.x - rope[i].pos2.x, rope[i].pos2.y - rope[i - 1].pos2.y) * Mathf.Rad2Deg;
                rope[i].node.eulerAngles = new Vector3(90, 0, deg);

                rope[i].node.GetChild(0).position = new Vector3(rope[i].pos2.x + rope[i - 1].pos2.x, 4.95f, rope[i].pos2.y + rope[i - 1].pos2.y) * 0.5f;
                // The length is twice the node gap, so a 0.7 gap gives 1.4.
                rope[i].node.GetChild(0).localScale = new Vector3(0.6f, (rope[i].pos2 - rope[i - 1].pos2).magnitude*2, 0);

                }



            }
    }
}
