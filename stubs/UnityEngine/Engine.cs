// Stand-in for the Unity engine: the frame loop that runs the scene, and the host's calls to it
// (frames, clicks, clearing). It prints one line, after the game time, where Unity would draw or play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public const float frameTime = 0.02f;
		public static TextWriter log = Console.Out;
		internal static int frames;
		internal static bool mouseDown;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Timer> timers = new List<Timer>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Timer {
			public MonoBehaviour owner;
			public float due;
			public Action action;
			public IEnumerator routine;
		}

		/// <summary>Empties the scene and sets the game time back to zero.</summary>
		public static void Clear(){
			objects.Clear();
			timers.Clear();
			touching.Clear();
			frames = 0;
		}

		/// <summary>Takes an object and its children out of the running scene, to be copied by Instantiate.</summary>
		public static GameObject Prefab(GameObject go){
			return Leave(go, false);
		}

		public static void Run(float seconds){
			for(int i = (int)Math.Round(seconds / frameTime); i > 0; i--){
				Frame();
			}
		}

		/// <summary>Presses the mouse button for one frame, on target (null for empty space).</summary>
		public static void Click(GameObject target){
			mouseDown = true;
			Frame(target);
			mouseDown = false;
		}

		public static void Frame(GameObject clicked = null){
			frames++;
			foreach(MonoBehaviour b in Behaviours()){
				if(!b.started){
					b.started = true;
					Call(b, "Start");
				}
			}
			Send(Behaviours(), "FixedUpdate");
			foreach(Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()){
				body.transform.position += (Vector3)body.velocity * frameTime;
			}
			Collide();
			if(clicked != null && clicked.GetComponent<BoxCollider2D>()?.enabled == true){
				Send(clicked.components.OfType<MonoBehaviour>(), "OnMouseDown");
			}
			Send(Behaviours(), "Update");
			Timer due;
			while((due = timers.FirstOrDefault(t => t.due <= Time.time + 0.001f)) != null){
				timers.Remove(due);
				if(due.owner == null || !due.owner.gameObject.destroyed){
					due.action();
				}
			}
		}

		static MonoBehaviour[] Behaviours(){
			return Object.FindObjectsOfType<MonoBehaviour>();
		}

		static void Send(IEnumerable<MonoBehaviour> behaviours, string method, params object[] args){
			foreach(MonoBehaviour b in behaviours.ToList()){
				if(b.started && b.enabled && !b.gameObject.destroyed){
					Call(b, method, args);
				}
			}
		}

		internal static void Call(object target, string method, params object[] args){
			if(!methods.TryGetValue((target.GetType(), method), out MethodInfo m)){
				m = methods[(target.GetType(), method)] = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			m?.Invoke(target, m.GetParameters().Length == 0 ? null : args);
		}

		/// <summary>Sends OnCollisionEnter2D to both sides when two enabled boxes, one with a Rigidbody2D, start to overlap.</summary>
		static void Collide(){
			BoxCollider2D[] boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToArray();
			HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for(int i = 0; i < boxes.Length; i++){
				for(int j = i + 1; j < boxes.Length; j++){
					BoxCollider2D a = boxes[i], b = boxes[j];
					if((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && Overlap(a, b, true) && Overlap(a, b, false)){
						now.Add((a, b));
						if(!touching.Contains((a, b))){
							Send(a.gameObject.components.OfType<MonoBehaviour>(), "OnCollisionEnter2D", new Collision2D{gameObject = b.gameObject});
							Send(b.gameObject.components.OfType<MonoBehaviour>(), "OnCollisionEnter2D", new Collision2D{gameObject = a.gameObject});
						}
					}
				}
			}
			touching = now;
		}

		static bool Overlap(BoxCollider2D a, BoxCollider2D b, bool alongX){
			float Half(BoxCollider2D c) => Math.Abs(alongX ? c.size.x * c.transform.localScale.x : c.size.y * c.transform.localScale.y) / 2;
			Vector3 pa = a.transform.position, pb = b.transform.position;
			return Math.Abs(alongX ? pa.x - pb.x : pa.y - pb.y) < Half(a) + Half(b);
		}

		internal static void Schedule(MonoBehaviour owner, float delay, Action action, IEnumerator routine){
			timers.Add(new Timer{owner = owner, due = Time.time + delay, action = action, routine = routine});
		}

		/// <summary>Runs a coroutine to its next yield: yield null waits a frame, WaitForSeconds its time.</summary>
		internal static void Resume(MonoBehaviour owner, IEnumerator routine){
			if(routine.MoveNext()){
				float wait = routine.Current is WaitForSeconds w ? w.seconds : frameTime;
				Schedule(owner, wait, () => Resume(owner, routine), routine);
			}
		}

		/// <summary>Takes an object and its children out of the scene; their behaviours, timers and coroutines stop.</summary>
		internal static void Remove(GameObject go){
			Leave(go, true);
		}

		static GameObject Leave(GameObject go, bool destroyed){
			go.destroyed = destroyed;
			objects.Remove(go);
			foreach(Transform child in go.transform.children){
				Leave(child.gameObject, destroyed);
			}
			return go;
		}

		/// <summary>Copies a prefab's objects and components; references to its own parts point at the copy's.</summary>
		internal static GameObject Copy(GameObject original){
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			CopyTree(original, map);
			foreach(Component from in map.Keys.OfType<Component>()){
				for(Type t = from.GetType(); t != typeof(Object); t = t.BaseType){
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
						object v = f.GetValue(from);
						if(v is Object o && map.ContainsKey(o)){
							v = map[o];
						}else if(v is List<Transform> list){
							v = list.ConvertAll(c => (Transform)map[c]);
						}else if(v is Dictionary<string, object> values){
							v = new Dictionary<string, object>(values);
						}
						f.SetValue(map[from], v);
					}
				}
			}
			return (GameObject)map[original];
		}

		static void CopyTree(GameObject original, Dictionary<Object, Object> map){
			GameObject copy = new GameObject(original.name){tag = original.tag};
			map[original] = copy;
			foreach(Component c in original.components){
				map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
			}
			foreach(Transform child in original.transform.children){
				CopyTree(child.gameObject, map);
			}
		}

		internal static void Print(string line){
			log.WriteLine(FormattableString.Invariant($"{Time.time:0.00} {line}"));
		}
	}
}
