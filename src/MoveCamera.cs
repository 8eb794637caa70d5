/*
 * Scrolls the camera up the play field and recycles two backgrounds and spent notes. While isMove
 * is set, LateUpdate moves the camera up by speed_beats units per second and leapfrogs the
 * backgrounds 10 units apart. It also asks PlayMap to move up the oldest working node once the
 * camera is far enough above it. Move and Stop also flip PlayMap.isPlayGame, and ReposCamera
 * restores the start layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveCamera : MonoBehaviour {

    public List<Transform> listBgs = new List<Transform>();
	public List<Transform> listBgs_borders_1 = new List<Transform>();
	public List<Transform> listBgs_borders_2 = new List<Transform>();

	private float speed_beats;
	private Transform tr;
	private bool isMove;
	private int last_transforms = 1;
	private float distance_bg_shift = 10;

	void Awake(){
		tr = transform;
	}

	void LateUpdate () {
		if(isMove){
			tr.position += new Vector3(0,1,0)*Time.deltaTime*speed_beats;
			// last_transforms marks the background ahead of the camera; once the camera reaches
			// it, the other background jumps 10 units above it. From the reset layout (0 and 10),
			// reaching y 10 moves background 0 to 20, and reaching 20 moves background 1 to 30.
			if(listBgs[last_transforms].position.y<=tr.position.y){
				if(last_transforms==0){
					last_transforms=1;
					listBgs[1].position = new Vector3 (0,listBgs[0].position.y+distance_bg_shift,listBgs[1].position.z);
				}else{
					last_transforms=0;
					listBgs[0].position = new Vector3 (0,listBgs[1].position.y+distance_bg_shift,listBgs[0].position.z);
				}
			}
            if (Core.GetInstance().mc_PlayMap.listNodesInWork.Count == 0)
            {
                return;
            }
			 
			// The codes below get a larger gap before their node is recycled.
			float min_distance_renge = 10;
			string cod = Core.GetInstance().mc_PlayMap.listNodesInWork[0].cod_id;
			if(cod == "K_0.5"){
				min_distance_renge = 12;
			}else if(cod == "J_0.5" || cod == "KL_0.5"){
				min_distance_renge = 18;
			}

			if(tr.position.y-Core.GetInstance().mc_PlayMap.listNodesInWork[0].tr.position.y>min_distance_renge){
                Core.GetInstance().mc_PlayMap.MoveUpNode(null);
            }

        }
	}

	public void ReposCamera(){
		tr.position = new Vector3(0,0,-10);
		last_transforms = 1;
		listBgs[1].position = new Vector3 (0,10,listBgs[1].position.z);
		listBgs[0].position = new Vector3 (0,0,listBgs[0].position.z);
	}

	public void Move(){
		isMove = true;
		Core.GetInstance().mc_PlayMap.isPlayGame = true;
	}

	public void Stop(){
		isMove = false;
		Core.GetInstance().mc_PlayMap.isPlayGame = false;
	}

	public bool IsMove(){
		return isMove;
	}

	public void SetSpeedBeats(float _spd){
		speed_beats = _spd;
	}

	public float GetSpeedBeats(){
		return speed_beats;
	}
}
