using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the total score and each song's open state and stars in PlayerPrefs, and puts the stored
/// ones back on the menu's songs when the game starts.
/// </summary>
public class SaveManager : MonoBehaviour {

	private static SaveManager instance;
	public static SaveManager GetInstance(){
		return instance;
	}

	void Awake(){
		instance = this;
	}

	void Start(){
		// The scene's isOpen and stars stay until a song has been saved.
		List<SongItem> listSongItems = Core.GetInstance().mc_Menu_GUI.listSongItems;
		for (int i = 0; i < listSongItems.Count; i++) {
			listSongItems[i].isOpen = PlayerPrefs.GetInt("song_open_" + i, listSongItems[i].isOpen ? 1 : 0) == 1;
			listSongItems[i].InitStars(PlayerPrefs.GetInt("song_stars_" + i, listSongItems[i].count_open_stars));
			listSongItems[i].UpdateOpenStatus();
		}
	}

	public int SM_getTotalScore(){
		return PlayerPrefs.GetInt("total_score", 0);
	}

	public void SM_setTotalScore(int _score){
		PlayerPrefs.SetInt("total_score", _score);
	}

	/// <summary>
	/// Core.StoreBuy saves through this call alone, so the total that a purchase lowers is stored
	/// with the songs.
	/// </summary>
	public void SM_setSongsData(){
		List<SongItem> listSongItems = Core.GetInstance().mc_Menu_GUI.listSongItems;
		for (int i = 0; i < listSongItems.Count; i++) {
			PlayerPrefs.SetInt("song_open_" + i, listSongItems[i].isOpen ? 1 : 0);
			PlayerPrefs.SetInt("song_stars_" + i, listSongItems[i].count_open_stars);
		}
		SM_setTotalScore(StaticUserData.total_score);
	}
}
