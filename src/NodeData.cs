/*
 * A note tile in the play field. MouseClick scores a point, starts the camera, and plays the
 * linked Note's first-hand notes and its first second-hand note. It then either enables the single
 * hide animation for codes "L_0.5" and "M_0.5" or starts a drag. During a drag, Update keeps
 * slize_top at the pointer's height, and each second-hand point the pointer passes plays the next
 * second-hand note for one more point. Passing top_point after the last point ends the drag, with
 * a 3, 5 or 7 point bonus and a particle burst for three codes. Releasing the mouse button ends
 * the drag early, and InithandPoints resets the slice and point index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NodeData : MonoBehaviour {

	public Transform slize_top;
	public Transform top_point;
	public List<Transform> listSecondHandPoints = new List<Transform>();
	public string cod_id;
	public AnimationUser single_hide;
	[HideInInspector]
	public Note mc_Note;
	[HideInInspector]
	public int way;
	[HideInInspector]
	public Transform tr;
	public bool isUse;
	public SpriteRenderer spr;
	private bool isMove;
	private int current_second_hend_point;
	private bool isTest = false;
	private bool cascad_breake;
	private bool isFinish;


	void Awake(){
		tr = transform;
		spr = GetComponent<SpriteRenderer>();
	}

	void Update(){
		if(isMove){
			float ps_y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
			slize_top.position = new Vector2(slize_top.position.x,ps_y);
			// The checks use a point 1.19 units above the pointer; with isTest set, a fixed screen
			// height replaces the pointer.
			ps_y += 1.19f;
			if(isTest){
				ps_y = (Camera.main.ScreenToWorldPoint(new Vector2(0,200)).y+1.2f);
			}
			if(ps_y>=listSecondHandPoints[current_second_hend_point].position.y){
				// Note 0 already played on the tap, so point i plays note i+1, matching
				// InithandPoints, which shows point i-1 for note i. isFinish stops replays once
				// the last point is passed.
				if(mc_Note.listSecondNotes.Count>current_second_hend_point+1 && !isFinish){
					SoundController.GetInstance().PlayNoteSecondHand(mc_Note.listSecondNotes[current_second_hend_point+1].note);
					StaticUserData.score++;
					Core.GetInstance().UpdateScores();
				}
				// The index stops at the last point, so this branch runs every frame until the
				// pointer passes top_point. Passing it clears isMove, so the bonus is given once;
				// a "KL_0.5" node adds 5.
				if(listSecondHandPoints.Count>current_second_hend_point+1){
					current_second_hend_point++;
				}else{
					if(ps_y>top_point.position.y){
						isMove=false;
						if(cod_id == "K_0.5"){
							Core.GetInstance().num_effect_3.transform.position = new Vector2(tr.position.x,ps_y);
							Core.GetInstance().num_effect_3.Play();
							StaticUserData.score+=3;
						}else if(cod_id == "KL_0.5"){
							Core.GetInstance().num_effect_5.transform.position = new Vector2(tr.position.x,ps_y);
							Core.GetInstance().num_effect_5.Play();
							StaticUserData.score+=5;
						}else if(cod_id == "J_0.5"){
							Core.GetInstance().num_effect_7.transform.position = new Vector2(tr.position.x,ps_y);
							Core.GetInstance().num_effect_7.Play();
							StaticUserData.score+=7;
						}
						Core.GetInstance().UpdateScores();
					}
					isFinish = true;
				}
			}
		}
		// Releasing before top_point ends the drag with no bonus.
		if(isMove && Input.GetMouseButtonUp(0)){
			isMove=false;
		}
	}

    public void MouseClick()
    {
		isFinish = false;
		StaticUserData.score++;
		Core.GetInstance().UpdateScores();
        Core.GetInstance().mc_MoveCamera.Move();

		// A zero delay plays all first-hand notes together in one call.
		if(mc_Note.time_delay_for_firsthand_notes!=0){
			StartCoroutine(PlayCascadFirstHend(mc_Note.listNotesFirstHand,mc_Note.time_delay_for_firsthand_notes));
		}else{
			SoundController.GetInstance().PlayNoteHand(mc_Note.listNotesFirstHand);
		}

		if(mc_Note.listSecondNotes.Count>0){
			string _notes = mc_Note.listSecondNotes[0].note;
			// A note such as "0.2(a.b)" is a cascade of a and b played 0.2 s apart. "(a.b)", with
			// nothing before the bracket, plays the inner text in a single call.
			if(_notes.Contains("(")){
				int open_bracket = _notes.IndexOf("(");
				if (open_bracket != -1)
				{
					int close_bracket = _notes.IndexOf(")", open_bracket);
					// The text between the brackets; a missing ")" makes close_bracket -1 and the
					// call throws.
					string _nt = _notes.Substring(open_bracket+1, close_bracket-open_bracket-1);
					if(open_bracket != 0){
						// InvariantCulture keeps "." as the decimal point whatever the device
						// locale.
						float val = float.Parse(_notes.Substring(0, open_bracket), System.Globalization.CultureInfo.InvariantCulture);
						cascad_breake = false;
						StartCoroutine(PlayCascadSecondHend(_nt,val));
					}else{
						SoundController.GetInstance().PlayNoteSecondHand(_nt);
					}
				}
			}else{
				SoundController.GetInstance().PlayNoteSecondHand(mc_Note.listSecondNotes[0].note);
			}
		}

		if(cod_id == "L_0.5" || cod_id == "M_0.5"){
			StartSingleHide();
		}else{
			StartMultipleHide();
		}
		isUse = true;
    }

	IEnumerator PlayCascadSecondHend(string _notes,float _timer)
	{
		if(Core.GetInstance().mc_PlayMap.isArcadaMode){
			float spd = Core.GetInstance().mc_MoveCamera.GetSpeedBeats();
			float accelerator_val = Core.GetInstance().mc_PlayMap.GetAccelerator();
			// In arcade mode the delay shrinks to timer*(1-accelerator/speed). With speed 5 and
			// accelerator 1, this gives 120, then 20, so 0.5 s becomes 0.4 s.
			float proc_value = (spd+accelerator_val)*100/spd;
			float another_val_proc = proc_value - 100;
			float another_val_in_time = _timer*another_val_proc/100;
			_timer-=another_val_in_time;
		}

		// ":" splits the text into groups that play together, with the wait after each group:
		// "a.b:c" plays a and b, waits, then plays c and waits.
		if(_notes.Contains(":")){
			string[] block_nt = _notes.Split(new string[]{":"},System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < block_nt.Length; i++) {
				string[] arr_notes_cascad = block_nt[i].Split(new string[]{"."},System.StringSplitOptions.RemoveEmptyEntries);
				for (int j = 0; j < arr_notes_cascad.Length; j++) {
					SoundController.GetInstance().PlayNoteSecondHand(arr_notes_cascad[j]);
				}
				yield return new WaitForSeconds(_timer);
			}
		}else{
			string[] arr_notes_cascad = _notes.Split(new string[]{"."},System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < arr_notes_cascad.Length; i++) {
				SoundController.GetInstance().PlayNoteSecondHand(arr_notes_cascad[i]);
				yield return new WaitForSeconds(_timer);
			}
		}
	}

	IEnumerator PlayCascadFirstHend(List<string> _list_notes_id, float _timer)
	{
		if(Core.GetInstance().mc_PlayMap.isArcadaMode){
			float spd = Core.GetInstance().mc_MoveCamera.GetSpeedBeats();
			float accelerator_val = Core.GetInstance().mc_PlayMap.GetAccelerator();
			float proc_value = (spd+accelerator_val)*100/spd;
			float another_val_proc = proc_value - 100;
			float another_val_in_time = _timer*another_val_proc/100;
			_timer-=another_val_in_time;
		}

		for (int i = 0; i < _list_notes_id.Count; i++) {
			SoundController.GetInstance().PlayNoteHand(_list_notes_id[i]);
			yield return new WaitForSeconds(_timer);
		}
	}

	void StartSingleHide()
	{
		single_hide.enabled = true;
	}

	void StartMultipleHide()
	{
		// Nodes with no points never enter the drag, so they earn no bonus.
		if(listSecondHandPoints.Count==0){
			return;
		}
		isMove = true;
		slize_top.gameObject.SetActive(true);
		slize_top.localPosition = new Vector2(slize_top.localPosition.x,0.4f);
	}

	public void InithandPoints(){
		if(slize_top!=null){
			slize_top.gameObject.SetActive(true);
			slize_top.localPosition = new Vector2(slize_top.localPosition.x,0.4f);
		}
		foreach (Transform item in listSecondHandPoints) {
			item.gameObject.SetActive(false);
		}

		for (int i = 1; i < mc_Note.listSecondNotes.Count; i++) {
			// A blank or "empty" note leaves its point hidden, and the count check keeps index i-1
			// in range.
			if(listSecondHandPoints.Count>=i && !string.IsNullOrEmpty(mc_Note.listSecondNotes[i].note) && mc_Note.listSecondNotes[i].note!="empty"){
				listSecondHandPoints[i-1].gameObject.SetActive(true);
			}
		}

		current_second_hend_point = 0;
	}
}
