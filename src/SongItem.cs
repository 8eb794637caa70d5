using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A song in the menu: its name, up to three stars, and a lock while it is closed.
/// </summary>
public class SongItem : MonoBehaviour {

	public Text songName;
	public bool isOpen;
	public int count_open_stars;
	public List<Image> listStars = new List<Image>();
	public GameObject lock_obj;

	public void InitStars(int _count){
		count_open_stars = _count;
		for (int i = 0; i < listStars.Count; i++) {
			listStars[i].enabled = i < _count;
		}
	}

	public void UpdateOpenStatus(){
		lock_obj.SetActive(!isOpen);
	}
}
