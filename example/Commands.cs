/*
 * Turns each input line into one frame of player input. The first word picks the command: click,
 * tap, release and key set input and then step one frame, frames steps as many frames as given,
 * and drag and show step none. PlayerLoop.Step clears the input flags at its end, so they last for
 * that frame only.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's commands, one a line: frames, click, tap, drag, release, key and show.
/// </summary>
public static class Commands {

	public static void Run(string _line){
		string[] words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault()) {
			// A blank line splits into no words, so FirstOrDefault gives null and nothing runs.
			case null:
				return;
			case "frames":
				for (int i = 0; i < int.Parse(words[1]); i++) {
					PlayerLoop.Step();
				}
				return;
			case "click":
				Click(words);
				break;
			case "tap":
				Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]));
				Input.buttonDown = true;
				break;
			case "drag":
				// Only y changes and no frame runs, so the move is seen with the next command that
				// steps.
				Input.mousePosition.y = float.Parse(words[1]);
				return;
			case "release":
				Input.buttonUp = true;
				break;
			case "key":
				Input.keyDown = Enum.Parse<KeyCode>(words[1], true);
				break;
			case "show":
				Show();
				return;
			default:
				Console.WriteLine("unknown command: " + _line);
				return;
		}
		PlayerLoop.Step();
	}

	// As a button's OnClick would: a public method of the scene's component of that type.
	static void Click(string[] _words){
		// The target is written Type.Method. The type is looked up in Core's assembly, each
		// parameter is converted from the following words in order, and the method is called on
		// the first active component of that type.
		string[] target = _words[1].Split('.');
		Type type = typeof(Core).Assembly.GetType(target[0]);
		MethodInfo method = type.GetMethod(target[1]);
		object[] args = method.GetParameters().Select((p, i) => Convert.ChangeType(_words[i + 2], p.ParameterType)).ToArray();
		method.Invoke(UnityEngine.Object.FindObjectsOfType(type)[0], args);
	}

	static void Show(){
		foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(Behaviour))) {
			if(found is Text text && text.enabled){
				Console.WriteLine("text " + text.gameObject.name + ": " + text.text);
			}
			if(found is Image image && image.enabled){
				Console.WriteLine("image " + image.gameObject.name + (image.sprite == null ? "" : ": " + image.sprite.name) + Alpha(image.color));
			}
		}
		Camera cam = Camera.main;
		foreach (NodeData node in Core.GetInstance().mc_PlayMap.listNodesInWork) {
			Vector3 bottom = cam.WorldToScreenPoint(node.transform.position);
			Vector3 top = cam.WorldToScreenPoint(node.top_point.position);
			Console.WriteLine($"note {node.cod_id} lane {node.way} x {bottom.x:0} y {bottom.y:0}..{top.y:0}" + Alpha(node.spr.color));
		}
		Console.WriteLine($"camera {cam.transform.position.y:0.##}");
	}

	static string Alpha(Color _color){
		// Alpha is added only below 1 and is clamped at 0: an alpha of 0.333 prints " alpha 0.33",
		// and one of -0.2 prints " alpha 0".
		return _color.a < 1 ? $" alpha {Mathf.Max(0, _color.a):0.##}" : "";
	}
}
