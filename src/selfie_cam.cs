/*
 * Takes selfies through a helper camera into a render texture, saves them as PNG files in
 * persistentDataPath named after the current frame, and shows and shares them in an album.
 * selfie_place sets cur_name and selfie_frame calls shot. shot renders and then calls save_photo,
 * which writes the file and recounts the opened photos. The album pages through the photos list,
 * loading each file into album_MAT. Sharing is skipped in the editor.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class selfie_cam : MonoBehaviour {
	public Camera selfie_help_cam;
	
	internal Texture2D screenShot;
	public RenderTexture RTphoto;
	public NativeShare NShare;
	
	public Texture2D share_game_tex;
	[Header("album")]
	public SpriteRenderer ft_lable;
	public string[] photos;
	public int[] photos_lvls;
	public Material album_MAT;
	public Text photo_count;
	public Text photo_need_lvl;
	public int cur_photo = 0;
	public GameObject album_photo_GO;
	public Text menu_photo_count;
	public string cur_name = string.Empty;
	public int opened_photo = 0;
	
	
	void Awake()
	{
		check_opened_photo ();
		// The fixed share image is written from share_game_tex once and reused on later runs.
		if(!File.Exists(Application.persistentDataPath + "/" + "FuryTurnGame.png"))
		{
			byte[] bytes = share_game_tex.EncodeToPNG();
			string fileName = "FuryTurnGame.png";
			File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, bytes);
		}		
	}

	void Start () 
	{
		ft_lable.gameObject.active = false;
		selfie_help_cam.gameObject.active = false;		
	}
	
	void check_opened_photo()
	{
		opened_photo = 0;
		foreach (string str in photos) 
		{
			// A photo counts as opened when its file exists.
			if(System.IO.File.Exists(Application.persistentDataPath + "/" + "FuryTurn "+ str+ ".png"))
				opened_photo++;
		}
	}
	
	//selfie place
	public void switch_hero_position()
	{
		// Negating x mirrors the hero, while y and z are forced to 1.
		G.NUI.hero_selfie.transform.localScale = new Vector3(-G.NUI.hero_selfie.transform.localScale.x, 1, 1);
	}
	
	//album
	public void update_menu_photo_count()
	{
		menu_photo_count.text = opened_photo.ToString()+"/"+photos.Length.ToString();		
	}
	
	public void change_photo(int to)
	{
		cur_photo += to;
		// Wraps around for single steps: with 5 photos, stepping -1 from 0 gives 4, and stepping
		// +1 from 4 gives 0.
		if(cur_photo < 0)
			cur_photo = photos.Length-1;
		if(cur_photo > photos.Length-1)
			cur_photo = 0;
		update_album ();
	}
	
	public void start_album()
	{
		cur_photo = 0;
		update_album ();
	}
	
	public void update_album()
	{
		// When the file is missing, the photo object stays hidden, but the level and count texts
		// still update.
		album_photo_GO.active = false;
		Texture2D tex = LoadPNG(Application.persistentDataPath + "/" + "FuryTurn "+ photos[cur_photo]+ ".png");
		if(tex)
		{
			// The photo shown before is released.
			Destroy(album_MAT.mainTexture);
			album_MAT.mainTexture = tex;
			album_photo_GO.active = true;
		}
		photo_need_lvl.text = "- lvl "+photos_lvls[cur_photo].ToString();
		photo_count.text = (cur_photo+1).ToString()+"/"+photos.Length.ToString();
	}
	
	public static Texture2D LoadPNG(string filePath) 
	{           
		Texture2D tex=null;
		if(File.Exists(filePath))
		{
			byte[] fileData = File.ReadAllBytes(filePath);
			// The 2x2 size is a placeholder, since LoadImage resizes the texture to match the PNG.
			// A missing file returns null.
			tex = new Texture2D (2, 2);
			tex.LoadImage (fileData);
			tex.filterMode = FilterMode.Trilinear;
		}
		return tex;
	}	
	
	//save share
	public void shot()
	{
		selfie_help_cam.transform.localPosition = new Vector3(0,0,-500);
		// The orthographic size scales with the camera's world scale; a lossyScale.x of 1 gives
		// 193.
		selfie_help_cam.orthographicSize = selfie_help_cam.transform.lossyScale.x*193f;
		selfie_help_cam.gameObject.active = true;
		// The camera and label are enabled only around the Render call, so the label appears in
		// the photo but not on screen.
		ft_lable.gameObject.active = true;
		selfie_help_cam.Render ();
		ft_lable.gameObject.active = false;
		selfie_help_cam.gameObject.active = false;
		G.NUI.show_group ("selfie_result");
		G.NUI.post.glow.gameObject.active = true;
		G.NUI.post.glow.raycastTarget = false;
		save_photo ();
	}
	
	public void save_photo()
	{
		RenderTexture.active = RTphoto;
		// This reads the RenderTexture filled by the Render call in shot, so save_photo must run
		// right after it. The previous shot is released.
		Destroy(screenShot);
		screenShot = new Texture2D(RTphoto.width, RTphoto.height);
		screenShot.ReadPixels(new Rect(0, 0, RTphoto.width, RTphoto.height), 0,0);
		screenShot.Apply();
		
		byte[] bytes = screenShot.EncodeToPNG();
		// The name comes from cur_name, which selfie_place sets to the frame's name, so a new shot
		// of the same frame replaces the old file.
		string fileName = "FuryTurn "+ cur_name+ ".png";
		File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, bytes);
		check_opened_photo ();
	}
	
	public void share_album()
	{
		// Skipped in the editor.
		if(!Application.isEditor)
		{
			G.ANAL.share_selfie(photos[cur_photo]);
			string fileName = "FuryTurn "+ photos[cur_photo]+ ".png";
			NShare.Share( "#furyturn"/* message */, Application.persistentDataPath + "/" + fileName, string.Empty /* subject */, string.Empty /* activity title */);
		}
	}
	
	public void share()
	{
		if(!Application.isEditor)
		{
			G.ANAL.share_selfie(cur_name);
			string fileName = "FuryTurn "+ cur_name+ ".png";
			NShare.Share( "#furyturn"/* message */, Application.persistentDataPath + "/" + fileName, string.Empty /* subject */, string.Empty /* activity title */);
		}
	}
	
	public void share_game()
	{
		if(!Application.isEditor)
		{
			string fileName = "FuryTurnGame.png";
			G.ANAL.share_selfie(fileName);
			NShare.Share( "Let's play #FuryTurn\nApp Store https://appstore.example/furyturn\nGoogle Play https://play.example/furyturn" /* message */, Application.persistentDataPath + "/" + fileName, string.Empty /* subject */, string.Empty /* activity title */);
		}
	}
	
}
