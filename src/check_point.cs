/*
 * Checkpoint data: which weapons are enabled, and an opened flag whose mesh set_opened shows or
 * hides.
 */
using UnityEngine;

public class check_point : MonoBehaviour {

public	bool empty_jetpack;
public bool opened;
public GameObject open_mesh;
public bool shotgun_enable =true;
public bool grenade_enable =true;
public bool jetpack_enable =true;

public	void set_opened(bool OPEN)
{
	opened = OPEN;
	open_mesh.active=OPEN;
}
}
