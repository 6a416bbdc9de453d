/*
 * Shows one cell of a tiled texture grid by setting the main texture offset and scale from frame;
 * setframe(float) stores and reapplies a new frame.
 */
using UnityEngine;

public class AnimatedUV : MonoBehaviour {
	public MeshRenderer	MR;
	public int	uvAnimationTileX = 4;
	public int	uvAnimationTileY = 4;
	public float	frame = 1.0f;
	
	void Awake () {
		if(!MR){
			MR = transform.GetComponent<MeshRenderer>();
		}
	}
	
	void Start(){
		setframe();
	}
	
	public void setframe(float fr){
		frame = fr;
		setframe();
	}

	public void setframe() {
		int framei = (int)frame;
		framei%=(uvAnimationTileX*uvAnimationTileY);
		Vector2 size = new Vector2(1.0f/uvAnimationTileX, 1.0f/uvAnimationTileY);
		int uIndex = framei % uvAnimationTileX;
		int vIndex = framei / uvAnimationTileX;
		// Rows count from the top: with 4x4, frame 5 gives offset (0.25, 0.5).
		Vector2 offset = new Vector2(uIndex  * size.x, 1.0f - vIndex * size.y - size.y);
		MR.material.SetTextureOffset("_MainTex", offset);
		MR.material.SetTextureScale("_MainTex", size);
	}
}
