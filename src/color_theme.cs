/*
 * Holds one colour theme and pushes it into the referenced materials, so it recolours every
 * renderer that uses them. apply_theme also turns on only the weather effects named in
 * weatherFXstring and swaps the ambient clip. The nested classes group the inspector fields.
 */
using UnityEngine;
using System.Collections.Generic;
public class color_theme : MonoBehaviour {
	
	[System.Serializable]
	public class _mat
	{
		[Header("holes")]
		public Material water;
		public Material reflect;
		public Material holes_line;
		public Material holes_ground;

        [Header("ground_block")]
		public Material top;
		public Material bottom;

        [Header("walls")]
        public Material C01;
        public Material C02;
        public Material C03;
        public Material C04;
        public Material hider;
        [Header("back")]
        public Material back;
        public Material grid;

        [Header("other")]
        public Material shadow;
        public Material borders;

        [Header("main_menu")]
        public Material menu_reflect;
        public Material menu_water_line;
        
    }
	
	[System.Serializable]
	public class _holes
	{
		public Color water_color;
		public Color reflect_color;
		public Color line_color;
		public Color ground_color;
	}
	
	[System.Serializable]
	public class _walls
	{
		public Color C01;
		public Color C02;
		public Color C03;
		public Color C04;
	}

    [System.Serializable]
    public class _back
    {
        public Color back;
        public Color grid;
    }

    public _mat MAT;
    [Header("theme")]
    public AudioClip ambient;
    public _holes holes;
    public _walls walls;
    public _back back;
    public Color shadows;
    public Color menu_water_line;
    [Range(0,1)]
    public float ambient_volume=1;
    public List<string> weatherFXstring = new List<string>();

	// Use this for initialization
	void Start () {
	
	
	
	}
	
	
	public void apply_theme()
	{
		// Multiplying a Color by 0.5 halves alpha as well as RGB.
		MAT.menu_reflect.SetColor("_TintColor",holes.reflect_color*0.5f);
		MAT.menu_water_line.SetColor("_TintColor",menu_water_line*0.5f);
		MAT.water.SetColor("_TintColor",holes.water_color);
		MAT.reflect.SetColor("_TintColor",holes.reflect_color);
		MAT.holes_line.SetColor("_TintColor",holes.line_color);
		MAT.holes_ground.SetColor("_TintColor",holes.ground_color);
		// The ground colour's alpha is dropped and forced to 1.
		MAT.bottom.SetColor("_TintColor",new Color(holes.ground_color.r,holes.ground_color.g,holes.ground_color.b,1));
		MAT.top.SetColor("_TintColor",new Color(back.back.r,back.back.g,back.back.b,1));
		MAT.C01.SetColor("_TintColor",walls.C01);
		MAT.C02.SetColor("_TintColor",walls.C02);
		MAT.C03.SetColor("_TintColor",walls.C03);
		MAT.C04.SetColor("_TintColor",walls.C04);
		// The hider is the first wall colour at half alpha.
		MAT.hider.SetColor("_TintColor",new Color(walls.C01.r,walls.C01.g,walls.C01.b,0.5f));
		MAT.grid.SetColor("_TintColor",back.grid);
        MAT.back.SetColor("_Color",back.back);
        MAT.shadow.SetColor("_Color",shadows);
        MAT.borders.SetColor("_TintColor",new Color(shadows.r*0.5f,shadows.g*0.5f,shadows.b*0.5f,0.5f));
        G game = G.GAME;
        // Falls back to finding the GAME object when the static G.GAME is not set.
        if(!game) game = GameObject.Find("GAME").GetComponent<G>();
        if(game)
        {
        // Every weather child is disabled, then re-enabled if its name is in weatherFXstring.
        foreach(Transform FX in game.weatherFX.transform)
        {
        FX.gameObject.active = false;
        if(weatherFXstring.Count>0)
			foreach(string wfx in weatherFXstring)
				if(wfx == FX.gameObject.name)
				{FX.gameObject.active = true;break;}
        }
        }
        if (G.GAME)
        {
            if (ambient)
            {
                // The new clip starts silent, and ambient_volume is stored as max_ambient_volume.
                game.audio.ambient.clip = ambient;
                game.audio.ambient.Play();
                game.audio.ambient.volume = 0f;
                game.audio.max_ambient_volume = ambient_volume;
            }
            else
            game.audio.ambient.Stop();
        }
    }
}
