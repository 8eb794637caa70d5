using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Lays the current song's notes as nodes from the bottom of the view upwards, takes taps,
/// removes passed notes and ends the round.
/// </summary>
public class PlayMap : MonoBehaviour {

	public List<NodeData> listNodePrefabs = new List<NodeData>();
	public float way_width = 1.5f;
	public float top_margin = 10;
	public float accelerator_step = 1;
	[HideInInspector]
	public List<NodeData> listNodesInWork = new List<NodeData>();
	[HideInInspector]
	public bool isPlayGame;
	[HideInInspector]
	public bool isArcadaMode;
	[HideInInspector]
	public int ads_iteraor;
	private List<Note> listNotes = new List<Note>();
	private float speed;
	private float accelerator;
	private int next_note;
	private int count_taps;
	private bool isRound;

	public float GetAccelerator(){
		return accelerator;
	}

	/// <summary>
	/// The song's first line holds the camera's speed and, for an endless song, "arcade"; each
	/// later line is a note.
	/// </summary>
	public void StartGenerate(){
		Core core = Core.GetInstance();
		string[] lines = Resources.Load<TextAsset>("Songs/" + core.current_song_id).text.Split(new char[]{'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
		speed = float.Parse(lines[0].Split(' ')[0], CultureInfo.InvariantCulture);
		isArcadaMode = lines[0].Contains("arcade");
		listNotes.Clear();
		for (int i = 1; i < lines.Length; i++) {
			listNotes.Add(new Note(lines[i]));
		}
		StaticUserData.score = 0;
		accelerator = 0;
		next_note = 0;
		count_taps = 0;
		core.mc_MoveCamera.ReposCamera();
		core.mc_MoveCamera.SetSpeedBeats(speed);
		for (int i = 0; i < core.mc_MoveCamera.listBgs_borders_1.Count; i++) {
			core.mc_MoveCamera.listBgs_borders_1[i].gameObject.SetActive(true);
			core.mc_MoveCamera.listBgs_borders_2[i].gameObject.SetActive(true);
		}
		isRound = true;
		LayNodes();
	}

	/// <summary>
	/// Stands each next note on the top node until the view and a margin above it are full; an
	/// arcade song starts over, faster each pass.
	/// </summary>
	void LayNodes(){
		float bottom = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;
		float top = listNodesInWork.Count == 0 ? bottom : listNodesInWork[listNodesInWork.Count - 1].top_point.position.y;
		while (top < bottom + Camera.main.orthographicSize * 2 + top_margin) {
			if(next_note == listNotes.Count){
				if(!isArcadaMode){
					return;
				}
				next_note = 0;
				accelerator += accelerator_step;
				Core.GetInstance().mc_MoveCamera.SetSpeedBeats(speed + accelerator);
			}
			Note note = listNotes[next_note++];
			NodeData node = Instantiate(listNodePrefabs.Find(n => n.cod_id == note.cod_id));
			node.transform.position = new Vector3((note.way - 1.5f) * way_width, top, 0);
			node.mc_Note = note;
			node.way = note.way;
			node.isUse = false;
			node.InithandPoints();
			listNodesInWork.Add(node);
			top = node.top_point.position.y;
		}
	}

	void Update(){
		if(!isRound || !Input.GetMouseButtonDown(0)){
			return;
		}
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		NodeData node = listNodesInWork.Find(n => !n.isUse);
		if(node != null && Mathf.Abs(pos.x - node.transform.position.x) <= way_width / 2 && pos.y >= node.transform.position.y && pos.y <= node.top_point.position.y){
			count_taps++;
			node.MouseClick();
			return;
		}
		Instantiate(Core.GetInstance().effect_finger_miss).transform.position = pos;
		GameOver();
	}

	/// <summary>
	/// Takes the passed node (null: the lowest) away; one passing unused is a miss.
	/// </summary>
	public void MoveUpNode(NodeData _node){
		if(_node == null){
			_node = listNodesInWork[0];
		}
		if(!_node.isUse){
			Instantiate(Core.GetInstance().effect_note_miss).transform.position = _node.transform.position;
			GameOver();
			return;
		}
		listNodesInWork.Remove(_node);
		Destroy(_node.gameObject);
		LayNodes();
		if(listNodesInWork.Count == 0){
			GameOver();
		}
	}

	/// <summary>
	/// Stars for the round: a third of the song's notes tapped gives 1, two thirds 2, all 3.
	/// </summary>
	void GameOver(){
		Core core = Core.GetInstance();
		isRound = false;
		core.mc_MoveCamera.Stop();
		SongItem song_item = core.mc_Menu_GUI.listSongItems[core.current_song_id];
		int stars = Mathf.Min(3, count_taps * 3 / listNotes.Count);
		if(stars > song_item.count_open_stars){
			song_item.InitStars(stars);
		}
		SaveManager.GetInstance().SM_setSongsData();
		// Non-zero on every second round, when Core queues the interstitial.
		ads_iteraor = (ads_iteraor + 1) % 2;
		core.mc_GameOver_GUI.gameObject.SetActive(true);
		core.mc_GameOver_GUI.InitGameOver();
	}

	public void Restart(){
		ClearMap();
		StartGenerate();
	}

	public void ClearMap(){
		Core.GetInstance().mc_MoveCamera.Stop();
		foreach (NodeData node in listNodesInWork) {
			Destroy(node.gameObject);
		}
		listNodesInWork.Clear();
		Core.GetInstance().mc_MoveCamera.ReposCamera();
	}
}
