// Stand-in for Unity's player, the host program: it builds the scenes in code (what the scene files would hold), runs
// the frame loop of the engine's stand-in (stubs/UnityEngine) and takes one command a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Host.scenes[0] = () => new GameObject("Preloader").AddComponent<Preloader>();
		Host.scenes[1] = () =>
		{
			GameObject camera = new GameObject("Main Camera");
			camera.transform.position = new Vector3(0, 0, -10);
			camera.AddComponent<Camera>().orthographic = true;
			camera.AddComponent<SavePageImage>(); // OnPostRender is a camera message

			GameObject background = new GameObject("PlaneBackground");
			background.AddComponent<MeshRenderer>();
			background.AddComponent<BackgroundComponent>();

			GameObject fill = new GameObject("PlaneFill");
			fill.AddComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/FillMaterial");
			fill.AddComponent<PlaneFillComponent>();

			new GameObject("PlanePageAntialiased").AddComponent<MeshRenderer>();

			GameObject sound = new GameObject("cbook_sound");
			sound.AddComponent<AudioSource>();
			sound.AddComponent<SoundsController>();

			GameObject ui = new GameObject("AppUI");
			ui.AddComponent<AppUI>().backgroundTexture = Resources.Load<Texture2D>("background"); // set in Unity's inspector
			ui.AddComponent<PopupUI>();
			ui.AddComponent<TextureFloodFill>();
			ui.AddComponent<CursorController>();
			ui.AddComponent<PageZoomController>();
		};
	}
}

public static class Player
{
	public const string Usage = "commands: click X Y | move X Y | key NAME | touch X Y [X2 Y2] | release | wait S | screen";

	// options: the platform (a RuntimePlatform name, e.g. Android) and the screen size WIDTHxHEIGHT, in any order
	public static void Start(params string[] args)
	{
		Host.Reset();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Screen.width = 1024;
		Screen.height = 768;
		foreach (string arg in args)
		{
			string[] size = arg.Split('x');
			if (size.Length == 2 && int.TryParse(size[0], out int width) && int.TryParse(size[1], out int height))
			{
				Screen.width = width;
				Screen.height = height;
			}
			else
			{
				Application.platform = Enum.Parse<RuntimePlatform>(arg, true);
			}
		}
		Scenes.Register();
		Host.LoadScene(0);
		Frames(2); // the preloader's frame, then the main scene's first
	}

	// X and Y are screen pixels from the top-left, as on a screenshot; false once the game has quit
	public static bool Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
		string command = words.Length > 0 ? words[0] : "";
		if ((command == "click" || command == "move") && numbers.Length == 2)
		{
			Input.mousePosition = new Vector3(numbers[0], Screen.height - numbers[1], 0);
			Input.mouseButtonHeld = command == "click";
			Frames(1);
			Input.mouseButtonHeld = false;
			if (command == "click")
				Frames(1);
		}
		else if (command == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key))
		{
			Input.keysHeld.Add(key);
			Frames(1);
			Input.keysHeld.Clear();
			Frames(1);
		}
		else if (command == "touch" && (numbers.Length == 2 || numbers.Length == 4))
		{
			Touch[] last = Input.touches.Where(t => t.phase != TouchPhase.Ended).ToArray();
			Input.touches = new Touch[numbers.Length / 2];
			for (int i = 0; i < Input.touches.Length; i++)
			{
				Vector2 position = new Vector2(numbers[2 * i], Screen.height - numbers[2 * i + 1]);
				TouchPhase phase = i >= last.Length ? TouchPhase.Began
					: last[i].position.x != position.x || last[i].position.y != position.y ? TouchPhase.Moved : TouchPhase.Stationary;
				Input.touches[i] = new Touch { position = position, phase = phase };
			}
			Frames(1);
		}
		else if (command == "release")
		{
			for (int i = 0; i < Input.touches.Length; i++)
				Input.touches[i].phase = TouchPhase.Ended;
			Frames(1);
			Input.touches = new Touch[0];
			Frames(1);
		}
		else if (command == "wait" && numbers.Length == 1 && numbers[0] >= 0)
		{
			// A second of waiting is always 60 frames here, e.g. "wait 0.5" runs 30, whereas
			// Unity's player runs at a frame rate that varies from frame to frame.
			Frames((int)Math.Round(numbers[0] * 60));
		}
		else if (command == "screen")
		{
			foreach (var drawing in GUI.drawn)
				Console.WriteLine(drawing.texture.name + " " + drawing.position + " " + drawing.color);
		}
		else
		{
			Console.WriteLine(Usage);
		}
		return !Host.quit;
	}

	private static void Frames(int count)
	{
		for (int i = 0; i < count && !Host.quit; i++)
			Host.Frame();
	}

	public static void Main(string[] args)
	{
		Start(args);
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null && Run(line))
		{
		}
	}
}
