// Stand-in for Unity: time, input, screen, application, logging, immediate-mode GUI, scenes, and Host, the frame loop that
// the player (stubs/Player) drives. The renderer, the speakers and the devices are not rebuilt; their state is held plainly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		// advances a fixed step each frame (60 a second), so runs repeat exactly
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		Return = 13,
		Space = 32,
		C = 99,
		I = 105,
		P = 112,
		Q = 113,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	// set by the player for each frame; the mouse position has its origin at the bottom-left, as Unity's
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseButtonHeld;
		internal static bool mouseButtonHeldBefore;
		public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		public static Touch[] touches = new Touch[0];

		public static bool GetMouseButton(int button) { return button == 0 && mouseButtonHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonHeld && !mouseButtonHeldBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseButtonHeld && mouseButtonHeldBefore; }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static float dpi = 96;
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WebGLPlayer = 17
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
			"unity3d", "Intricate Coloring")).FullName;

		public static void Quit()
		{
			Host.quit = true;
		}
	}

	public static class SystemInfo
	{
		public static int systemMemorySize = 8192;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	public static class GUI
	{
		public static Color color = Color.white;

		// what the frame drew: texture, rect and GUI.color, in order
		public static readonly List<(Texture texture, Rect position, Color color)> drawn = new List<(Texture, Rect, Color)>();

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image == null)
				Console.WriteLine("null texture passed to GUI.DrawTexture");
			else
				drawn.Add((image, position, color));
		}
	}

	// the host's part: the loaded scene's objects and the frame loop, driven by the player
	public static class Host
	{
		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static int sceneToLoad = -1;
		public static bool quit;
		private static int frameCount;

		// the engine as it is before the player starts: no scene, time 0, no input
		public static void Reset()
		{
			UnloadScene();
			scenes.Clear();
			sceneToLoad = -1;
			quit = false;
			frameCount = 0;
			Time.realtimeSinceStartup = 0;
			Input.mousePosition = new Vector3(0, 0, 0);
			Input.mouseButtonHeld = Input.mouseButtonHeldBefore = false;
			Input.keysHeld.Clear();
			Input.touches = new Touch[0];
			GUI.color = Color.white;
			GUI.drawn.Clear();
			Random.generator = new System.Random(0);
		}

		// destroys the old scene's objects and builds the one registered under that index
		public static void LoadScene(int index)
		{
			UnloadScene();
			scenes[index]();
		}

		private static void UnloadScene()
		{
			foreach (GameObject o in objects.ToArray())
				Object.Destroy(o);
			invokes.Clear();
			coroutines.Clear();
		}

		public static void Frame()
		{
			frameCount++;
			Time.realtimeSinceStartup = frameCount / 60f;
			float now = Time.realtimeSinceStartup;

			foreach (MonoBehaviour behaviour in Behaviours(objects).Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in Behaviours(objects))
				Send(behaviour, "Update");
			foreach (Invocation invocation in invokes.ToArray().Where(i => i.time <= now))
			{
				invokes.Remove(invocation);
				if (!invocation.target.gameObject.destroyed)
					Send(invocation.target, invocation.method);
			}
			foreach (Coroutine coroutine in coroutines.ToArray().Where(c => c.resumeTime <= now))
				if (coroutine.owner.gameObject.destroyed || !Guard(coroutine.Step))
					coroutines.Remove(coroutine);
			Camera camera = Camera.main;
			if (camera != null)
				foreach (MonoBehaviour behaviour in Behaviours(new[] { camera.gameObject }))
					Send(behaviour, "OnPostRender");
			GUI.drawn.Clear();
			foreach (MonoBehaviour behaviour in Behaviours(objects))
				Send(behaviour, "OnGUI");

			if (sceneToLoad >= 0)
			{
				int index = sceneToLoad;
				sceneToLoad = -1;
				LoadScene(index);
			}
			Input.mouseButtonHeldBefore = Input.mouseButtonHeld;
		}

		private static MonoBehaviour[] Behaviours(IEnumerable<GameObject> gameObjects)
		{
			return gameObjects.ToArray().SelectMany(o => o.components).OfType<MonoBehaviour>()
				.Where(b => !b.gameObject.destroyed).ToArray();
		}

		// calls the message by name, private ones too, as Unity does
		internal static void Send(Component component, string message)
		{
			MethodInfo method = component.GetType().GetMethod(message,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null)
				Guard(() => { method.Invoke(component, null); return true; });
		}

		// an exception in a script is logged and the frame goes on, as in Unity
		private static bool Guard(Func<bool> call)
		{
			try
			{
				return call();
			}
			catch (Exception e)
			{
				Console.WriteLine(e is TargetInvocationException ? e.InnerException : e);
				return false;
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// loaded at the end of the frame, as Unity does
		public static void LoadScene(int sceneBuildIndex)
		{
			Host.sceneToLoad = sceneBuildIndex;
		}
	}
}
