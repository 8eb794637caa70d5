/*
 * Main-menu panel holding the song list and one cross-promotion banner. UpdateMenu runs when Core
 * returns from play: it redraws each song's stars, hides the camera's border backgrounds and
 * refreshes the score labels. The banner image and link come from URLController's banner list.
 * Awake waits across frames for URLController before calling its Init, and UpdateBunners runs on
 * every enable and picks one entry to show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Menu_GUI : MonoBehaviour {

    public List<SongItem> listSongItems = new List<SongItem>();

    public Image banner_2;

    private string bunner_url_1;
    private string bunner_url_2;
    private string bunner_url_3;

    private string currentUrlAds;

    public void UpdateMenu()
    {
        foreach (SongItem songitem in listSongItems)
        {
            songitem.InitStars(songitem.count_open_stars);
        }
		
		// Both border lists are indexed by the first list's count, so the second list must be at
		// least as long.
		for (int i = 0; i < Core.GetInstance().mc_MoveCamera.listBgs_borders_1.Count; i++) {
			Core.GetInstance().mc_MoveCamera.listBgs_borders_1[i].gameObject.SetActive(false);
			Core.GetInstance().mc_MoveCamera.listBgs_borders_2[i].gameObject.SetActive(false);
		}
        Core.GetInstance().UpdateScores();
    }

    void Awake()
    {
        StartCoroutine(WaitForLoadBannerController());
    }

    IEnumerator WaitForLoadBannerController()
    {
        // Polls once per frame because the URLController instance may not exist yet when this
        // Awake runs.
        while (URLController.GetInstance() == null)
        {
            yield return null;
        }
        URLController.GetInstance().Init();
    }

    void OnEnable()
    {
        UpdateBunners();
    }

    public void UpdateBunners()
    {
        // The banner is hidden first, so it stays off when there is no banner data.
        banner_2.gameObject.SetActive(false);
        // OnEnable can run before URLController is set up; its Init calls this again.
        if (URLController.GetInstance() == null || URLController.GetInstance().listBunnerDatas.Count == 0)
        {
            return;
        }

        if (URLController.GetInstance().listBunnerDatas.Count == 1)
        {
            banner_2.gameObject.SetActive(true);
            banner_2.sprite = URLController.GetInstance().listBunnerDatas[0].icon_sprite;
            bunner_url_2 = URLController.GetInstance().listBunnerDatas[0].game_url;
        }
        else
        {
            // With two or more entries, one is picked at random from a copy of the list.
            List<BunnerData> tempBunners = new List<BunnerData>(URLController.GetInstance().listBunnerDatas);
            int index = Random.Range(0, tempBunners.Count);
            index = Random.Range(0, tempBunners.Count);
            banner_2.sprite = tempBunners[index].icon_sprite;
            bunner_url_2 = tempBunners[index].game_url;
            tempBunners.RemoveAt(index);
            banner_2.gameObject.SetActive(true);
        }
    }

    public void ClickToAds(int _id)
    {
        // Any _id other than 0, 1 or 2 leaves url empty, and that empty string is logged and
        // opened as is.
        string url = string.Empty;
        if (_id == 0)
        {
            url = bunner_url_2;
        }
        else if (_id == 1)
        {
            url = bunner_url_2;
        }
        else if (_id == 2)
        {
            url = bunner_url_3;
        }
        SA.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("Events", "Bunner_btn", url);
        Application.OpenURL(url);
    }
}
