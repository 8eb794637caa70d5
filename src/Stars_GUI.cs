using UnityEngine;

/// <summary>
/// The stars panel of the scene, linked from Core.
/// </summary>
public class Stars_GUI : MonoBehaviour {
}
