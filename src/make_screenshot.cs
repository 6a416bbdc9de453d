/*
 * Captures a high-resolution PNG from this object's camera when K is pressed or TakeHiResShot is
 * called. The size comes from the screen's aspect ratio, multiplied by pow, and the file is saved
 * under the data path with its size, enum name and time in the name.
 */
using UnityEngine;
public class make_screenshot : MonoBehaviour {
	
	[Header("phess (K) to capture")]
	public _size size;
	private bool takeHiResShot;
	int resWidth = 2208;
	int resHeight = 1242;
	public int pow = 2;
    public enum _size{
		ipad_pro,
		iphone7,
	}
	public static string ScreenShotName(int width, int height, string platform) {
		return string.Format("{0}/screenshots/{1}_screen_{2}x{3}_{4}.png", 
		                     Application.dataPath,  
		                     platform, width, height,
		                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
	
	public void TakeHiResShot() {
		takeHiResShot = true;
	}
	
	void LateUpdate() {
		takeHiResShot |= Input.GetKeyDown("k");
		float scr_kof = (float) Screen.width / (float) Screen.height;
		print(scr_kof);
		// An aspect above 1.5 picks 2208x1242, otherwise 2732x2048. For example, 1920x1080 gives
		// 1.78 and 1024x768 gives 1.33; with pow 2 the wide shot is 4416x2484.
		if (scr_kof > 1.5f){
			size = _size.iphone7;
		}else{
			size = _size.ipad_pro;
		}
		if (takeHiResShot) {
			if (size == _size.iphone7){
				resWidth = 2208;
				resHeight = 1242;
			}else{
				resWidth = 2732;
				resHeight = 2048;
			}
			RenderTexture rt = new RenderTexture(resWidth * pow, resHeight  * pow, 24);
			// The camera renders into rt, and ReadPixels copies from the active render texture, so
			// rt must be made active before reading. Both are reset before rt is destroyed.
			GetComponent<Camera>().targetTexture = rt;
			Texture2D screenShot = new Texture2D(resWidth * pow, resHeight  * pow, TextureFormat.RGB24, false);
			GetComponent<Camera>().Render();
			RenderTexture.active = rt;
			screenShot.ReadPixels(new Rect(0, 0, resWidth  * pow, resHeight  * pow), 0, 0);
			GetComponent<Camera>().targetTexture = null;
			RenderTexture.active = null;
			Destroy(rt);
			byte[] bytes = screenShot.EncodeToPNG();
			Destroy(screenShot);
			string filename = ScreenShotName(resWidth  * pow, resHeight  * pow, size.ToString());
			// WriteAllBytes does not create folders, so the screenshots folder must already exist.
			System.IO.File.WriteAllBytes(filename, bytes);
			Debug.Log(string.Format("Took screenshot to: {0}", filename));
			takeHiResShot = false;
		}
	}
}
