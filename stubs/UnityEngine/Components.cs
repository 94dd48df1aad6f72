// Stand-in for the Unity engine: the components and assets that the game's scripts use. Each keeps
// what is set on it; what Unity would draw or play is printed instead.
using System.Collections.Generic;

namespace UnityEngine {

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class Texture2D : Object {
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
	}

	public class BoxCollider2D : Behaviour {
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public class SpriteRenderer : Behaviour {
		Sprite shown;

		public Sprite sprite {
			get { return shown; }
			// Null throws here because value.name is read; Unity lets a SpriteRenderer hold no
			// sprite.
			set { shown = value; Engine.Print($"{gameObject.name} shows {value.name}"); }
		}
	}

	public class Animator : Behaviour {
		Dictionary<string, object> values = new Dictionary<string, object>();
		public string state;

		public void SetBool(string name, bool value){ Set(name, value); }
		public void SetInteger(string name, int value){ Set(name, value); }
		public bool GetBool(string name){ return values.TryGetValue(name, out object v) && (bool)v; }
		public int GetInteger(string name){ return values.TryGetValue(name, out object v) ? (int)v : 0; }

		public void Play(string stateName){
			state = stateName;
			Engine.Print($"{gameObject.name} plays {stateName}");
		}

		void Set(string name, object value){
			values[name] = value;
			Engine.Print($"{gameObject.name} {name} = {value}");
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying;

		public void Play(){
			isPlaying = true;
			Engine.Print($"{gameObject.name} plays {clip.name}" + (loop ? " in a loop" : ""));
		}

		public void Stop(){ isPlaying = false; }
	}

	public class ParticleSystem : Component {
		public int particleCount;

		/// <summary>
		/// The count only grows in this stub; in Unity, particleCount falls as particles die.
		/// </summary>
		public void Emit(int count){ particleCount += count; }
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		string shown;
		public Color color;

		public string text {
			get { return shown; }
			set { shown = value; Engine.Print($"{gameObject.name} \"{value}\" at {transform.localPosition}"); }
		}
	}
}
