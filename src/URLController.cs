using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cross-promotion list, read from a data file shipped with the game: the team's name, then
/// one game's link and icon a line.
/// </summary>
public class URLController : MonoBehaviour {

	public string team_name;
	public List<BunnerData> listBunnerDatas = new List<BunnerData>();

	private static URLController instance;
	public static URLController GetInstance(){
		return instance;
	}

	void Awake(){
		instance = this;
	}

	public void Init(){
		string[] lines = Resources.Load<TextAsset>("bunners").text.Split(new char[]{'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
		team_name = lines[0];
		listBunnerDatas.Clear();
		for (int i = 1; i < lines.Length; i++) {
			string[] fields = lines[i].Split(' ');
			BunnerData bunner = new BunnerData();
			bunner.game_url = fields[0];
			bunner.icon_sprite = Resources.Load<Sprite>(fields[1]);
			listBunnerDatas.Add(bunner);
		}
		Core.GetInstance().mc_Menu_GUI.UpdateBunners();
	}
}
