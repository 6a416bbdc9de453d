/*
 * Holds a serialized list of GameObjects and has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class rnd_obj : MonoBehaviour
{
    public List<GameObject> RND = new List<GameObject>();
}
