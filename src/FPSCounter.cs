/*
 * A coroutine started in Start runs every frequency seconds. It counts the frames rendered in that
 * interval and divides by the real time elapsed, so 30 frames over 0.5 s gives 60, then writes the
 * result to fps_txt.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour {

	public Text fps_txt;
	public float frequency = 0.5f;

	public int FramesPerSec {
		get;
		protected set;
	}

	void Start() {
		StartCoroutine(FPS());
	}

	private IEnumerator FPS() {
		for(;;){
			// Capture frame-per-second
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;

			// Display it
			FramesPerSec = Mathf.RoundToInt (frameCount / timeSpan);
			fps_txt.text = FramesPerSec.ToString ()+" fps";
		}
    }
}
