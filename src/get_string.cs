/*
 * Builds a display string from the ID tokens and writes it to whichever TextMesh or UI Text sits
 * on the same object. It registers with G.LOC on Start so that language changes can rebuild it.
 */
using UnityEngine;
using System.Collections.Generic;
public class get_string : MonoBehaviour {
	[Tooltip("n> - абзац; s> - пробел; если ID начинается с $ - вставить как стринг")]
	public List<string> ID = new List<string>();
	
	// Use this for initialization
	void Start () {
		G.LOC.texts.Add(this);
		GET();
	}
	
	public void set_ID(List<string> newID){
		ID = newID;
		GET();
	}
	public void GET(){
		string Ret = string.Empty;
		if (ID.Count > 0){
			foreach (string token in ID) {
				// "s>" adds a space, "n>" a newline and "$abc" the literal abc; empty tokens add
				// nothing, and anything else is looked up. For example, ["$Lv", "s>", "key"] gives
				// "Lv " followed by the lookup of key.
				if (token != "n>" & token != "s>"){
					if (token.Length > 0 && token.Substring(0,1) == "$"){
						Ret += token.Substring(1,token.Length-1);
					}else if(token.Length > 0){
						Ret += G.LOC.find_string(token);
					}
				}
				if (token == "s>")
					Ret += " ";
				if (token == "n>")
					Ret += "\n";
			}			
		}
		
		TextMesh _this_TEXT_old = transform.GetComponent<TextMesh>();
		if (_this_TEXT_old)
			_this_TEXT_old.text = Ret;
		
		UnityEngine.UI.Text _this_TEXT = transform.GetComponent<UnityEngine.UI.Text>();
		if (_this_TEXT)
			_this_TEXT.text = Ret;
	}
	public void update(){
		set_ID(ID);
	}
}
