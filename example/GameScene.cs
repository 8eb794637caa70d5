/*
 * Lays out the whole scene in code. Build clears the frame loop, creates every object and wires
 * them into Core's fields and the lists its scripts read. It leaves waking to the first
 * PlayerLoop.Step, which calls Awake and OnEnable in creation order. Note and miss-effect prefabs
 * sit under an inactive root, so they never run themselves and act only through copies made by
 * Instantiate.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, laid in code as the editor would have laid it; it wakes on the first frame.
/// </summary>
public static class GameScene {

	public static readonly string[] listSongNames = { "Twinkle Star", "Ode to Joy", "Brother John" };

	public static void Build(){
		PlayerLoop.Reset();
		// Children of this inactive root never wake. A copy made by Instantiate takes the child's
		// own active flag, which stays true, so the copies do run.
		Transform prefabs = new GameObject("prefabs").transform;
		prefabs.gameObject.SetActive(false);

		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		MoveCamera move = cam.AddComponent<MoveCamera>();
		// Two backgrounds, each with three borders at x -1.5, 0 and 1.5 (j*1.5-1.5) and y 5. They
		// start hidden and are shown by PlayMap.StartGenerate, which walks both border lists by
		// the first list's count, so the lists must be the same length.
		for (int i = 0; i < 2; i++) {
			Transform bg = new GameObject("bg_" + i).transform;
			move.listBgs.Add(bg);
			for (int j = 0; j < 3; j++) {
				Transform border = Make("border_" + j, bg).transform;
				border.localPosition = new Vector3(j * 1.5f - 1.5f, 5);
				border.gameObject.SetActive(false);
				(i == 0 ? move.listBgs_borders_1 : move.listBgs_borders_2).Add(border);
			}
		}

		Core core = Add<Core>("Core");
		core.effect_finger_miss = MissEffect("effect_finger_miss", prefabs);
		core.effect_note_miss = MissEffect("effect_note_miss", prefabs);
		core.num_effect_3 = Add<ParticleSystem>("num_effect_3");
		core.num_effect_5 = Add<ParticleSystem>("num_effect_5");
		core.num_effect_7 = Add<ParticleSystem>("num_effect_7");
		// Turned off so the three number effects do not play when they wake on the first frame.
		// The two miss effects keep playOnAwake, so each copy plays as it wakes.
		core.num_effect_3.playOnAwake = core.num_effect_5.playOnAwake = core.num_effect_7.playOnAwake = false;
		core.mc_MoveCamera = move;
		core.endless = new GameObject("endless");
		core.score_GUI = MakeText("score", null, "0");
		core.score_GUI.gameObject.SetActive(false);

		// URLController comes before Menu_GUI, whose OnEnable reads it.
		Add<URLController>("URLController");
		core.mc_Menu_GUI = Add<Menu_GUI>("Menu_GUI");
		Transform menu = core.mc_Menu_GUI.transform;
		core.mc_Menu_GUI.banner_2 = MakeImage("banner_2", menu);
		core.total_score_GUI = MakeText("total_score", menu, "0");
		for (int i = 0; i < listSongNames.Length; i++) {
			SongItem item = Make("song_" + i, menu).AddComponent<SongItem>();
			item.songName = MakeText("song_" + i + "_name", item.transform, listSongNames[i]);
			for (int j = 1; j <= 3; j++) {
				item.listStars.Add(MakeImage("song_" + i + "_star_" + j, item.transform));
			}
			item.lock_obj = MakeImage("song_" + i + "_lock", item.transform).gameObject;
			// Only song 1 starts closed: the store entry below sells it by that index for 30
			// points.
			item.isOpen = i != 1;
			core.mc_Menu_GUI.listSongItems.Add(item);
		}
		StoreData store_data = new StoreData();
		store_data.id_item = 1;
		store_data.price_item = 30;
		core.listStoreDatas.Add(store_data);

		GameOver_GUI over = Add<GameOver_GUI>("GameOver_GUI");
		over.songName_txt = MakeText("over_song", over.transform, "");
		over.star_1 = MakeImage("over_star_1", over.transform);
		over.star_2 = MakeImage("over_star_2", over.transform);
		over.star_3 = MakeImage("over_star_3", over.transform);
		over.score_txt = MakeText("over_score", over.transform, "");
		over.gameObject.SetActive(false);
		core.mc_GameOver_GUI = over;
		core.mc_Stars_GUI = Add<Stars_GUI>("Stars_GUI");

		core.mc_PlayMap = Add<PlayMap>("PlayMap");
		// PlayMap matches a note's type against each prefab's cod_id. A note is as tall as its
		// top_point, and its hold points split that height evenly: KL_0.5, which is 7.5 high with
		// 3 points, gets points at 1.875, 3.75 and 5.625.
		string[] listCods = { "L_0.5", "M_0.5", "K_0.5", "KL_0.5", "J_0.5" };
		float[] listHeights = { 2.5f, 2.5f, 5, 7.5f, 10 };
		int[] listPoints = { 0, 0, 2, 3, 4 };
		for (int i = 0; i < listCods.Length; i++) {
			GameObject prefab = Make(listCods[i], prefabs);
			prefab.AddComponent<SpriteRenderer>();
			NodeData node = prefab.AddComponent<NodeData>();
			node.cod_id = listCods[i];
			node.single_hide = prefab.AddComponent<AnimationUser>();
			// Disabled so the fade does not start when a copy wakes; it runs only once something
			// enables it.
			node.single_hide.enabled = false;
			node.top_point = Make("top_point", prefab.transform).transform;
			node.top_point.localPosition = new Vector3(0, listHeights[i]);
			if(listPoints[i] > 0){
				node.slize_top = Make("slize_top", prefab.transform).transform;
			}
			for (int j = 1; j <= listPoints[i]; j++) {
				Transform point = Make("point_" + j, prefab.transform).transform;
				point.localPosition = new Vector3(0, listHeights[i] * j / (listPoints[i] + 1));
				node.listSecondHandPoints.Add(point);
			}
			core.mc_PlayMap.listNodePrefabs.Add(node);
		}

		// SoundController's Awake takes the AudioSource from its own object, so both must sit on
		// the same object.
		Add<AudioSource>("SoundController").gameObject.AddComponent<SoundController>();
		Add<SaveManager>("SaveManager");
		Add<GoogleAdMobManager>("GoogleAdMobManager");
		Add<GoogleAnalyticsManager>("GoogleAnalyticsManager");
		FPSCounter fps = Add<FPSCounter>("FPSCounter");
		fps.fps_txt = MakeText("fps", fps.transform, "");
		core.sp_fader = MakeImage("fader", null);
		// The fader starts black and fully clear.
		core.sp_fader.color = new Color(0, 0, 0, 0);
	}

	static T Add<T>(string _name) where T : Component, new() {
		return new GameObject(_name).AddComponent<T>();
	}

	static GameObject Make(string _name, Transform _parent){
		GameObject go = new GameObject(_name);
		go.transform.SetParent(_parent);
		return go;
	}

	static Text MakeText(string _name, Transform _parent, string _text){
		Text text = Make(_name, _parent).AddComponent<Text>();
		text.text = _text;
		return text;
	}

	static Image MakeImage(string _name, Transform _parent){
		return Make(_name, _parent).AddComponent<Image>();
	}

	static GameObject MissEffect(string _name, Transform _prefabs){
		GameObject effect = Make(_name, _prefabs);
		effect.AddComponent<ParticleSystem>();
		effect.AddComponent<FXAutoDestroy>();
		return effect;
	}
}
