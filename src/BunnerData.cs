using UnityEngine;

/// <summary>
/// One game of the cross-promotion list: its icon and its store link.
/// </summary>
public class BunnerData {

	public Sprite icon_sprite;
	public string game_url;
}
