// Stand-in for Unity: game objects, components and the MonoBehaviour messages, with only the members the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Only a GameObject is handled here, so a component passed in is left in place, while
		/// Unity removes it. The object also leaves the scene at once, not at the frame's end, and
		/// gets OnDisable but no OnDestroy.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if (gameObject == null || gameObject.destroyed)
				return;
			gameObject.destroyed = true;
			Host.objects.Remove(gameObject);
			foreach (Component component in gameObject.components)
				Host.Send(component, "OnDisable");
		}
	}

	public class Transform
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class GameObject : Object
	{
		public readonly Transform transform = new Transform();
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name)
		{
			this.name = name;
			Host.objects.Add(this);
		}

		public static GameObject Find(string name)
		{
			return Host.objects.Find(o => o.name == name);
		}

		// Awake and OnEnable are sent when the component is added
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Host.Send(component, "Awake");
			Host.Send(component, "OnEnable");
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
				if (component is T)
					return (T)component;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool started;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message)
		{
			Debug.Log(message);
		}

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.Invocation { target = this, method = methodName, time = Time.realtimeSinceStartup + time });
		}

		// runs to its first yield now, as Unity does; the host resumes it each frame
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			if (coroutine.Step())
				Host.coroutines.Add(coroutine);
			return coroutine;
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeTime;

		// false once the routine has ended
		internal bool Step()
		{
			if (!routine.MoveNext())
				return false;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			resumeTime = Time.realtimeSinceStartup + (wait != null ? wait.seconds : 0f);
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				// Gives the first camera of any object, while Unity's Camera.main takes only an
				// enabled camera tagged MainCamera.
				return Host.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);
			}
		}

		// the renderer is not rebuilt: nothing is drawn
		public void Render()
		{
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public void SetFloat(string property, float value) { properties[property] = value; }
		public void SetColor(string property, Color value) { properties[property] = value; }
		public float GetFloat(string property) { return properties.TryGetValue(property, out object v) ? (float)v : 0f; }
	}

	public class MeshRenderer : Component
	{
		private Material current;

		public Material material
		{
			get { return current ?? (current = new Material()); }
			set { current = value; }
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// the speakers' stand-in: Play prints a line naming the clip and the volume
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		private float playStart = -1f;

		public float time
		{
			get
			{
				if (playStart < 0 || clip == null || clip.length <= 0)
					return 0f;
				float played = Time.realtimeSinceStartup - playStart;
				return loop ? played % clip.length : Math.Min(played, clip.length);
			}
		}

		public void Play()
		{
			playStart = Time.realtimeSinceStartup;
			Console.WriteLine("AudioSource plays " + (clip != null ? clip.name : "nothing") + " at volume " + volume + (loop ? ", looping" : ""));
		}

		public void Stop()
		{
			playStart = -1f;
		}
	}
}
