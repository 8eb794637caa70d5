using UnityEngine;

/// <summary>
/// Hides a single note: once enabled, fades its sprite to clear, then disables itself.
/// </summary>
public class AnimationUser : MonoBehaviour {

	public float hide_time = 0.2f;
	private SpriteRenderer spr;

	void Awake(){
		spr = GetComponent<SpriteRenderer>();
	}

	void Update(){
		Color color = spr.color;
		color.a = Mathf.Max(0, color.a - Time.deltaTime / hide_time);
		spr.color = color;
		if(color.a == 0){
			enabled = false;
		}
	}
}
