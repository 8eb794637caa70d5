// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI): only the members that the game's
// scripts call, with the engine's own work that they rely on (the frame loop, Instantiate, saved
// prefs). What a screen, a speaker, a browser or the system would do is printed as a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>
		/// Removes the object and its children at once, unlike Unity, which destroys at the end of
		/// the frame. No OnDisable or OnDestroy is called here.
		/// </summary>
		public static void Destroy(GameObject _obj){
			_obj.Remove();
		}

		/// <summary>
		/// Copies the prefab's object with its components and children; references inside it point
		/// at the copies. The copy wakes at once, as in the engine.
		/// </summary>
		public static T Instantiate<T>(T _original) where T : Object {
			GameObject source = _original as GameObject ?? ((Component)(Object)_original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			source.Copy(null, map);
			foreach (Object copy in map.Values.ToList()) {
				if (copy is Component component && !(copy is Transform)) {
					component.Relink(map);
				}
			}
			PlayerLoop.Wake();
			return (T)map[_original];
		}

		public static Object[] FindObjectsOfType(Type _type){
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(_type.IsInstanceOfType).ToArray();
		}

		internal Object Clone(){
			return (Object)MemberwiseClone();
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		private bool destroyed;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string _name){
			name = _name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Deactivating calls no OnDisable here, unlike Unity. Only a change to active calls
		/// OnEnable and wakes new behaviours.
		/// </summary>
		public void SetActive(bool _value){
			bool was = activeInHierarchy;
			activeSelf = _value;
			if (!was && activeInHierarchy) {
				Enable();
				PlayerLoop.Wake();
			}
		}

		/// <summary>
		/// The new component's Awake and OnEnable wait for the next Wake, unlike Unity, which calls
		/// them inside AddComponent when the object is active.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		private void Enable(){
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled)) {
				behaviour.Call("OnEnable");
			}
			foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf)) {
				child.gameObject.Enable();
			}
		}

		internal void Remove(){
			destroyed = true;
			all.Remove(this);
			foreach (Transform child in transform.children) {
				child.gameObject.Remove();
			}
		}

		internal void Copy(Transform _parent, Dictionary<Object, Object> _map){
			GameObject copy = new GameObject(_parent == null ? name + "(Clone)" : name);
			copy.activeSelf = activeSelf;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.SetParent(_parent);
			_map[this] = copy;
			_map[transform] = copy.transform;
			foreach (Component component in components.Where(c => !(c is Transform))) {
				Component clone = (Component)component.Clone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour behaviour) {
					behaviour.awoken = behaviour.started = false;
				}
				copy.components.Add(clone);
				_map[component] = clone;
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Copy(copy.transform, _map);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		// Points fields and lists that name parts of the original at the copies.
		internal void Relink(Dictionary<Object, Object> _map){
			object Map(object _value) => _value is Object obj && _map.TryGetValue(obj, out Object copy) ? copy : _value;
			for (Type type = GetType(); type != typeof(Component); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					object value = field.GetValue(this);
					if (value is IList list && field.FieldType.IsGenericType) {
						IList copy = (IList)Activator.CreateInstance(field.FieldType);
						foreach (object item in list) {
							copy.Add(Map(item));
						}
						field.SetValue(this, copy);
					} else {
						field.SetValue(this, Map(value));
					}
				}
			}
		}
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;

		public Vector3 position {
			// Sums local positions only; Unity also applies the parents' rotation and scale.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		/// <summary>
		/// Keeps the local position, so a child laid at 0,2 stands 2 above its parent.
		/// </summary>
		public void SetParent(Transform _parent){
			// Unity's one-argument SetParent keeps the world position instead.
			parent?.children.Remove(this);
			parent = _parent;
			_parent?.children.Add(this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		internal bool Runs => started && enabled && gameObject.activeInHierarchy;

		public void StartCoroutine(IEnumerator _routine){
			PlayerLoop.Run(this, _routine);
		}

		public void Invoke(string _method, float _time){
			StartCoroutine(InvokeLater(_method, _time));
		}

		private IEnumerator InvokeLater(string _method, float _time){
			yield return new WaitForSeconds(_time);
			Call(_method);
		}

		internal void Call(string _method){
			GetType().GetMethod(_method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	/// <summary>
	/// The engine's frame: Awake and OnEnable for new behaviours, Start once, Update, coroutines and
	/// Invoke, then LateUpdate, for enabled behaviours on active objects.
	/// </summary>
	public static class PlayerLoop {
		private class Routine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public int frame;
			public float time;
		}

		private static List<Routine> routines = new List<Routine>();

		public static void Reset(){
			GameObject.all.Clear();
			routines.Clear();
			Time.frameCount = 0;
		}

		public static void Step(){
			Wake();
			foreach (MonoBehaviour behaviour in Live()) {
				if (!behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			foreach (MonoBehaviour behaviour in Live()) {
				if (behaviour.Runs) {
					behaviour.Call("Update");
				}
			}
			foreach (Routine routine in routines.ToList()) {
				if (routine.owner != null && !routine.owner.gameObject.activeInHierarchy) {
					routines.Remove(routine);
				} else if (Time.frameCount >= routine.frame && Time.time >= routine.time) {
					Advance(routine);
				}
			}
			foreach (MonoBehaviour behaviour in Live()) {
				if (behaviour.Runs) {
					behaviour.Call("LateUpdate");
				}
			}
			Time.frameCount++;
			Input.buttonDown = Input.buttonUp = false;
			Input.keyDown = KeyCode.None;
		}

		internal static void Wake(){
			foreach (MonoBehaviour behaviour in Live()) {
				if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy) {
					behaviour.awoken = true;
					behaviour.Call("Awake");
					if (behaviour.enabled) {
						behaviour.Call("OnEnable");
					}
				}
			}
		}

		internal static void Run(MonoBehaviour _owner, IEnumerator _routine){
			Routine routine = new Routine { owner = _owner, routine = _routine };
			routines.Add(routine);
			Advance(routine);
		}

		// Answers on the next frame, never inside the call that asked.
		internal static void Later(Action _action){
			Run(null, NextFrame(_action));
		}

		private static IEnumerator NextFrame(Action _action){
			yield return null;
			_action();
		}

		private static void Advance(Routine _routine){
			if (!_routine.routine.MoveNext()) {
				routines.Remove(_routine);
				return;
			}
			_routine.frame = Time.frameCount + 1;
			_routine.time = _routine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
		}

		private static List<MonoBehaviour> Live(){
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds(float _seconds){
			seconds = _seconds;
		}
	}

	public class HideInInspectorAttribute : Attribute {
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float _x, float _y){
			x = _x;
			y = _y;
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float _x, float _y, float _z = 0){
			x = _x;
			y = _y;
			z = _z;
		}

		public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
		public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
		public static Vector3 operator *(Vector3 _a, float _d) => new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
		public static implicit operator Vector3(Vector2 _v) => new Vector3(_v.x, _v.y);
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float _r, float _g, float _b, float _a){
			r = _r;
			g = _g;
			b = _b;
			a = _a;
		}
	}

	/// <summary>
	/// Frames of 1/60 s; real time is the frames' time.
	/// </summary>
	public static class Time {
		public static int frameCount { get; internal set; }
		public static float deltaTime => 1f / 60;
		public static float time => frameCount / 60f;
		public static float realtimeSinceStartup => time;
	}

	public enum KeyCode {
		None,
		Escape
	}

	/// <summary>
	/// The player's input; the host sets it for a frame.
	/// </summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static bool buttonDown;
		public static bool buttonUp;
		public static KeyCode keyDown;

		public static bool GetKeyDown(KeyCode _key) => keyDown == _key;
		/// <summary>
		/// Ignores which button is asked for; Unity answers per button.
		/// </summary>
		public static bool GetMouseButtonDown(int _button) => buttonDown;
		public static bool GetMouseButtonUp(int _button) => buttonUp;
	}

	/// <summary>
	/// An orthographic camera, 10 units high, over a screen of 480 by 800 pixels.
	/// </summary>
	public class Camera : Behaviour {
		public static Camera main;
		public float orthographicSize = 5;
		public int pixelWidth = 480;
		public int pixelHeight = 800;

		/// <summary>
		/// The last camera made becomes main; Unity's Camera.main is the first enabled camera
		/// tagged MainCamera.
		/// </summary>
		public Camera(){
			main = this;
		}

		public Vector3 ScreenToWorldPoint(Vector3 _point){
			float unit = orthographicSize * 2 / pixelHeight;
			return transform.position + new Vector3((_point.x - pixelWidth / 2) * unit, (_point.y - pixelHeight / 2) * unit, _point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 _point){
			float unit = orthographicSize * 2 / pixelHeight;
			Vector3 local = _point - transform.position;
			return new Vector3(local.x / unit + pixelWidth / 2, local.y / unit + pixelHeight / 2);
		}
	}

	public enum SystemLanguage {
		Unknown,
		English,
		Russian,
		Belarusian,
		Ukrainian
	}

	public static class Application {
		public static bool isQuitting;

		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch {
			"en" => SystemLanguage.English,
			"ru" => SystemLanguage.Russian,
			"be" => SystemLanguage.Belarusian,
			"uk" => SystemLanguage.Ukrainian,
			_ => SystemLanguage.Unknown
		};

		public static void Quit(){
			Console.WriteLine("quit");
			isQuitting = true;
		}

		public static void OpenURL(string _url){
			Console.WriteLine("open url: " + _url);
		}
	}

	/// <summary>
	/// Saved values, kept in a file beside the program so that they outlive a run.
	/// </summary>
	public static class PlayerPrefs {
		public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		private static Dictionary<string, int> Load(){
			return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		}

		public static int GetInt(string _key, int _default = 0){
			return Load().TryGetValue(_key, out int value) ? value : _default;
		}

		/// <summary>
		/// Writes the file on every call; Unity keeps changes in memory until Save or quit.
		/// </summary>
		public static void SetInt(string _key, int _value){
			Dictionary<string, int> prefs = Load();
			prefs[_key] = _value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll(){
			File.Delete(path);
		}
	}

	public static class Random {
		private static System.Random random = new System.Random();

		public static int Range(int _min, int _max) => random.Next(_min, _max);
	}

	public static class Mathf {
		public static int RoundToInt(float _f) => (int)Math.Round(_f);
		public static float Abs(float _f) => Math.Abs(_f);
		public static float Max(float _a, float _b) => Math.Max(_a, _b);
		public static int Min(int _a, int _b) => Math.Min(_a, _b);
	}

	/// <summary>
	/// Game data comes from the Resources folder beside the program; art and sounds are blank
	/// placeholders named by their path.
	/// </summary>
	public static class Resources {
		public static T Load<T>(string _path) where T : Object, new() {
			// Anything but text comes back as a new blank object and is never null, unlike Unity,
			// which gives null for a missing asset.
			if (typeof(T) != typeof(TextAsset)) {
				return new T { name = Path.GetFileName(_path) };
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", _path + ".txt");
			return File.Exists(file) ? new TextAsset { name = _path, text = File.ReadAllText(file) } as T : null;
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public void PlayOneShot(AudioClip _clip){
			Console.WriteLine("sound: " + _clip.name);
		}
	}

	public class SpriteRenderer : Component {
		public Color color = new Color(1, 1, 1, 1);
	}

	/// <summary>
	/// Particles live for their duration after Play; playOnAwake plays a new copy when it wakes.
	/// </summary>
	public class ParticleSystem : MonoBehaviour {
		public bool playOnAwake = true;
		public float duration = 1;
		private float played_at = -1;

		void Awake(){
			if (playOnAwake) {
				Play();
			}
		}

		public void Play(){
			played_at = Time.time;
			Console.WriteLine("effect: " + gameObject.name);
		}

		public bool IsAlive() => played_at >= 0 && Time.time < played_at + duration;
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}
}
