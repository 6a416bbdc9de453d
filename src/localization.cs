using UnityEngine;
using System.Collections.Generic;

public class localization : MonoBehaviour {
	
	public TextAsset[] all;
	public int selected_lang;
	private int old_selected_lang;
	internal string[] text;
	public List<get_string> texts = new List<get_string>();
	void Awake () {
		old_selected_lang = selected_lang;
		set_lang ();
	}
	
	void Update () {
		if (old_selected_lang != selected_lang){
			// An out-of-range index reverts to the previous language instead of loading it.
			if (selected_lang < all.Length){
				old_selected_lang = selected_lang;
				set_lang ();
				update_texts();
			}else{
				selected_lang = old_selected_lang;
			}
		}
	}
	
	public void update_texts(){
		texts.RemoveAll(item => item == null);
		foreach (get_string t in texts){
			t.GET();
		}
	}
	
	
	/// <summary>
	/// Lines are "ID;text". Only the field after the first ';' is returned. The first matching line
	/// wins. A missing ID, or a line with no text after it, returns "$"+ID.
	/// </summary>
	public string find_string(string ID){
		string ret = "$"+ID;
		foreach (string line in text){
			string[] fields = line.Split(";".ToCharArray());
			if (fields[0] == ID){
				if (fields[0] == ID & fields.Length > 1 && fields[1] != string.Empty)
					ret = fields[1];
				break;
			}
		}
		return(ret);
	}
	
	/// <summary>
	/// Unlike the inspector path in Update, this path also reports and saves the language. It does
	/// nothing when the language is unchanged.
	/// </summary>
	public void set_lang_N(int N){
		selected_lang = N;
		if (old_selected_lang != selected_lang){
			old_selected_lang = selected_lang;
			set_lang ();
			update_texts();
			G.ANAL.report_lang();
			G.SL.save_language();
		}
	}
	
	public void set_lang(){
		text = all[selected_lang].text.Split("\n".ToCharArray());
	}
}
