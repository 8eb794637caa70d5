using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays menu sounds and piano notes: a note name is a clip, names joined by "." sound together,
/// and "empty" sounds nothing.
/// </summary>
public class SoundController : MonoBehaviour {

	public enum SingleType {
		MENU_CLICK
	}

	public static SoundController instance;
	private AudioSource audio_source;

	public static SoundController GetInstance(){
		return instance;
	}

	void Awake(){
		instance = this;
		audio_source = GetComponent<AudioSource>();
	}

	public void PlaySingle(SingleType _type){
		audio_source.PlayOneShot(Resources.Load<AudioClip>(_type.ToString()));
	}

	public void PlayNoteHand(List<string> _listNotes){
		foreach (string notes in _listNotes) {
			PlayNoteHand(notes);
		}
	}

	public void PlayNoteHand(string _notes){
		foreach (string note in _notes.Split('.')) {
			if(note != "" && note != "empty"){
				audio_source.PlayOneShot(Resources.Load<AudioClip>(note));
			}
		}
	}

	public void PlayNoteSecondHand(string _notes){
		PlayNoteHand(_notes);
	}
}
