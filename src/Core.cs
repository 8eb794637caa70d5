/*
 * Central singleton, set in Awake and reached through GetInstance, that links the menu, play map,
 * game-over panel, camera and score labels. Screen changes go through a black full-screen fader: a
 * button records its choice and calls FaderHide, Update raises the alpha until the screen is
 * black, and then PlayAfterFinishAnim switches screens by what is active or flagged and calls
 * FaderShow to fade back in. Start loads the saved total score, and StoreBuy spends that total to
 * unlock songs. The other buttons open store pages, a share dialog or the remove-ads purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Core : MonoBehaviour {

	public GameObject effect_finger_miss;
	public GameObject effect_note_miss;
	public ParticleSystem num_effect_3;
	public ParticleSystem num_effect_5;
	public ParticleSystem num_effect_7;

    public MoveCamera mc_MoveCamera;
	public PlayMap mc_PlayMap;
    public Menu_GUI mc_Menu_GUI;
	public GameOver_GUI mc_GameOver_GUI;
	public Stars_GUI mc_Stars_GUI;

	public GameObject endless;
	public Text score_GUI;
	public Text total_score_GUI;

	public Image sp_fader;
	public int current_song_id;
	private bool isFaderActive;
	private bool isFade;
	private bool isBackActive;
	private bool isRetryActive;

	private static Core instance;
	public static Core GetInstance(){
		return instance;
	}

	void Awake()
	{
		instance = this;
		// GoogleBillingManager.init returns early after its first run, so Awake running again does
		// not add billing listeners twice.
		GoogleBillingManager.init();
	}

	void Start () {
        StaticUserData.total_score = SaveManager.GetInstance().SM_getTotalScore();
        UpdateScores();
	}

	void Update(){
		// On Android the back button arrives as Escape, so pressing it quits the app.
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
		if(isFaderActive){
			int fader_speed = -1;
			if(isFade){
				fader_speed = 1;
			}
			// Alpha moves 3 units per second, so each fade takes about a third of a second. The
			// value is not clamped, so a frame's step can pass the bound, which is why the checks
			// below use >= and <=.
			sp_fader.color = new Color(0,0,0,sp_fader.color.a+Time.deltaTime*fader_speed*3);
			if(isFade){
				if(sp_fader.color.a>=1){
					isFaderActive = false;
					// Only the fade to black (true) goes on to PlayAfterFinishAnim; the fade back
					// in just stops.
					FadeFinishEvent(isFade);
				}
			}else{
				if(sp_fader.color.a<=0){
					isFaderActive = false;
					FadeFinishEvent(isFade);
				}
			}
		}
	}

	public void SocialShare_btn(){
		string topic = "My best score";
		string titl = "My record score in 'Piano Underwater' "+StaticUserData.total_score;

		if(Application.systemLanguage == SystemLanguage.Russian || Application.systemLanguage == SystemLanguage.Belarusian || Application.systemLanguage == SystemLanguage.Ukrainian){
			topic = "Мой рекорд";
			titl = "Мой рекорд в 'Piano Underwater' "+StaticUserData.total_score;
		}

		AndroidSocialGate.StartShareIntent(topic,titl+" https://play.google.com/store/apps/details?id=com.DalreVia.PianoUnderwater",string.Empty);
	}

	public void Like_btn(){
		SoundController.instance.PlaySingle(SoundController.SingleType.MENU_CLICK);
		SA.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("Events","Like_btn","click");
		Application.OpenURL("market://details?id=com.DalreVia.PianoUnderwater");
	}
	public void MoreGame_btn(){
		SoundController.instance.PlaySingle(SoundController.SingleType.MENU_CLICK);
		SA.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("Events","MoreGame_btn","click");
		Application.OpenURL("market://search?q=pub:"+URLController.GetInstance().team_name);
	}
	public void RemoveAd_btn(){
		//Purchases
		GoogleBillingManager.purchase(GoogleBillingManager.PURCHAS_REMOVE_ADS);
	}

	public void FaderShow(){
		isFaderActive = true;
		isFade = false;
	}
	public void FaderHide(){
		isFaderActive = true;
		isFade = true;
	}
	private void FadeFinishEvent(bool _status){
		if(_status){
			PlayAfterFinishAnim();
		}
	}

	public void Play_btn(int _mode_index){
		SoundController.GetInstance().PlaySingle(SoundController.SingleType.MENU_CLICK);
		SA.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("Events","Song best popular",mc_Menu_GUI.listSongItems[_mode_index].songName.text);
		// GameOver_GUI later reads the same song item through this index to show its name and
		// stars.
		current_song_id = _mode_index;
		FaderHide();
	}
	public void PlayAfterFinishAnim(){
		// The menu check comes first, so leaving the menu wins over the retry and back flags. Both
		// flags are cleared at the end whichever branch ran.
		if(mc_Menu_GUI.gameObject.activeSelf){
			mc_PlayMap.StartGenerate();
			mc_Menu_GUI.gameObject.SetActive(false);
			score_GUI.gameObject.SetActive(true);
			score_GUI.text = "0";
		}else if(isRetryActive){
			mc_PlayMap.Restart();
			mc_GameOver_GUI.gameObject.SetActive(false);
			score_GUI.text = "0";
		}else if(isBackActive){
			mc_PlayMap.ClearMap();
			score_GUI.gameObject.SetActive(false);
			mc_GameOver_GUI.gameObject.SetActive(false);
			mc_Menu_GUI.gameObject.SetActive(true);
			mc_Menu_GUI.UpdateMenu();
			// When the play map's counter is not zero, an interstitial follows half a second after
			// the return to the menu. Invoke finds the method by this name string.
			if(mc_PlayMap.ads_iteraor!=0){
				Invoke("IntersistentShowAtWait",0.5f);
			}
		}
		FaderShow();
		isRetryActive = false;
		isBackActive = false;
	}
	public void Ratry_btn(){
		FaderHide();
		// The flag is read only when the fade ends in a later Update, so setting it after
		// FaderHide is still in time.
		isRetryActive = true;
	}
	public void BackTomenu_btn(){
		FaderHide();
		isBackActive = true;
	}

	public void UpdateScores()
	{
		score_GUI.text = StaticUserData.score.ToString();
		total_score_GUI.text = StaticUserData.total_score.ToString();
	}

	public void StoreBuy(int _id_item)
	{
		foreach (StoreData item in listStoreDatas) 
		{
			// The first item with this id whose price the total can cover is bought: a total of
			// 500 and a price of 300 leaves 200. With no match nothing is spent, but the labels
			// still refresh and the songs are still saved.
			if(item.id_item == _id_item && StaticUserData.total_score >= item.price_item)
			{
				StaticUserData.total_score -= item.price_item;
				// The store id doubles as the index into the menu's song list.
				SongItem songitem = mc_Menu_GUI.listSongItems[_id_item];
				songitem.isOpen = true;
				songitem.InitStars(0);
				songitem.UpdateOpenStatus();
				SA.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("Events", "Song Open",
					songitem.songName.text);
				break;
			}
		}
		UpdateScores();
		SaveManager.GetInstance().SM_setSongsData();
	}

	public void IntersistentShowAtWait(){
		GoogleAdMobManager.GetInstance().ShowInterstitialAd();
	}

    public List<StoreData> listStoreDatas = new List<StoreData>();
}
