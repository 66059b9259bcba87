/*
 * Loads a name table from a text asset in Awake and exposes it through a static instance. Each
 * line is split on '/' into an English key and a Chinese value.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecordWithName : MonoBehaviour {
	public static RecordWithName _instance;
	public TextAsset m_textAsset;

	public Dictionary<string,string> ItemInfo=new Dictionary<string, string>();

	void Awake(){
		_instance = this;
		ReadAllText ();
	}

	private void ReadAllText(){
		string allText = m_textAsset.text;
		string[] lines = allText.Split ("\n" [0]);
		foreach (var line in lines){
			string[] texts=line.Split("/"[0]) ;
			// Lines without a '/' are skipped. A repeated key makes Dictionary.Add throw.
			if (texts.Length < 2) continue;
			ItemInfo.Add(texts[0],texts[1]);
			}
		}

	//通过英文找中文
	public string GetChineseNameWithEnglishName(string englishName){
		string chineseName=null;
		// An unknown name leaves the result null.
		ItemInfo.TryGetValue (englishName, out chineseName);
		return chineseName;
	}

}
