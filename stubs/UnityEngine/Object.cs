// Stand-in for the Unity engine: objects, components and behaviours, as the game's scripts use them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>Copies a prefab with its components and children into the running scene.</summary>
		public static T Instantiate<T>(T original) where T : Object {
			// Only GameObjects copy here; Unity also clones from a component and returns the
			// copy's matching component.
			return Engine.Copy(original as GameObject) as T;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			(copy as GameObject).transform.position = position;
			return copy;
		}

		public static void Destroy(Object obj, float t = 0f){
			// Only GameObjects are removed here; Unity's Destroy also removes a single component.
			Engine.Schedule(null, t, () => Engine.Remove(obj as GameObject), null);
		}

		/// <summary>The components of type T on the live objects of the scene, in the order they were made.</summary>
		public static T[] FindObjectsOfType<T>() {
			return Engine.objects.SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name){
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public T GetComponent<T>(){
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)Add(new T());
		}

		internal Component Add(Component c){
			c.gameObject = this;
			if(c is Transform t){
				components.Remove(transform);
				transform = t;
			}
			components.Add(c);
			return c;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag){
			return Engine.objects.Where(o => o.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>(){
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke(string methodName, float time){
			Engine.Schedule(this, time, () => Engine.Call(this, methodName), null);
		}

		public void StartCoroutine(IEnumerator routine){
			Engine.Resume(this, routine);
		}

		public void StopCoroutine(IEnumerator routine){
			Engine.timers.RemoveAll(t => t.routine == routine);
		}
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds(float seconds){
			this.seconds = seconds;
		}
	}

	/// <summary>Position is the parent's position plus localPosition; rotation and scale don't carry to children.</summary>
	public class Transform : Component {
		public Transform parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void SetParent(Transform p){
			Vector3 stays = position;
			parent?.children.Remove(this);
			parent = p;
			p.children.Add(this);
			position = stays;
		}
	}

	public class RectTransform : Transform {
	}
}
