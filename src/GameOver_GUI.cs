/*
 * Fills the game-over panel for the song Core last started, showing its name and stars. It then
 * adds the round score to the saved total.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver_GUI : MonoBehaviour {

	public Text songName_txt;
	public Image star_1;
	public Image star_2;
	public Image star_3;
	public Text score_txt;
	public Text total_score_txt;

	public void InitGameOver(){
		SongItem song_item = Core.GetInstance().mc_Menu_GUI.listSongItems[Core.GetInstance().current_song_id];
		songName_txt.text = song_item.songName.text;
		star_1.enabled= false;
		star_2.enabled= false;
		star_3.enabled= false;
		// Only a count of 1, 2 or 3 turns stars on; 0 or any other value leaves all three hidden.
		if(song_item.count_open_stars==1){
			star_1.enabled= true;
		}
		if(song_item.count_open_stars==2){
			star_1.enabled= true;
			star_2.enabled= true;
		}
		if(song_item.count_open_stars==3){
			star_1.enabled= true;
			star_2.enabled= true;
			star_3.enabled= true;
		}
		// The round score is shown before it is zeroed, and the new total is saved at once.
		StaticUserData.total_score += StaticUserData.score;
		score_txt.text = StaticUserData.score.ToString();
		StaticUserData.score = 0;
		SaveManager.GetInstance().SM_setTotalScore(StaticUserData.total_score);
	}
}
