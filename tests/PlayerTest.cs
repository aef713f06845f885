using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game in the player, as a user would, with its data, its pictures and prints in a folder of its own.
public abstract class PlayerTest : IDisposable
{
	protected readonly string folder = Directory.CreateTempSubdirectory("coloring").FullName;
	private readonly StringWriter output = new StringWriter();
	private readonly TextWriter console = Console.Out;

	protected PlayerTest()
	{
		// Saves, prefs, prints, HOME and the current directory all point into the test's folder,
		// so whatever the game writes is deleted with it.
		Application.persistentDataPath = folder;
		PlayerPrefsToFile.BasePath = folder + "/";
		Resources.folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		Environment.SetEnvironmentVariable("HOME", folder);
		Directory.SetCurrentDirectory(folder);
		// The player's output is captured for Run to return.
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		// Clears the engine's static state for the next test.
		Host.Reset();
		// The folder must stop being the current directory before it is deleted.
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		Directory.Delete(folder, true);
	}

	// starts the player and closes the title screen
	protected void StartGame(params string[] options)
	{
		Player.Start(options);
		if (Settings.isDesktopPlatform())
			Run("key Return");
		else
			Run("touch 500 700", "release");
	}

	// runs the player's commands; gives what they printed
	protected string Run(params string[] commands)
	{
		// Returns only what this call printed, not the earlier commands.
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands)
			Player.Run(command);
		return output.ToString().Substring(start);
	}

	// the names of the textures that one more frame draws
	protected string[] Drawn()
	{
		// 0.02 s rounds to one frame at 60 a second. Each line is a name and then " (x:..." with
		// its rectangle.
		return Run("wait 0.02", "screen").Split('\n').Select(line => line.Split(" (x:")[0]).Where(name => name != "").ToArray();
	}

	protected static Texture2D Picture()
	{
		return (Texture2D)GameObject.Find("PlaneBackground").GetComponent<MeshRenderer>().material.mainTexture;
	}

	// a test page in place of page 1's blank placeholders: a left and a right region, with a line between them
	protected void UseTestPage()
	{
		string resources = Path.Combine(folder, "Resources");
		// The test page overwrites only the copy, never the build's resources.
		foreach (string file in Directory.GetFiles(Resources.folder, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(resources, Path.GetRelativePath(Resources.folder, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Resources.folder = resources;
		Color[] filled = new Color[Settings.pageWidth * Settings.pageHeight];
		Color[] lines = new Color[filled.Length];
		for (int i = 0; i < filled.Length; i++)
		{
			int x = i % Settings.pageWidth;
			bool line = x >= 418 && x <= 425;
			// Columns 418 to 425 (8 pixels) are the black line; the left region is red and the
			// right is blue.
			filled[i] = line ? Color.black : x < 422 ? LeftRegion : new Color(0, 0, 1);
			// The anti-aliased layer holds only the line, and is clear elsewhere.
			lines[i] = line ? Color.black : Color.clear;
		}
		WritePage("Pages/Filled/p0001.png", filled);
		WritePage("Pages/Anti_aliased/p0001.png", lines);
	}

	protected static readonly Color LeftRegion = new Color(1, 0, 0);

	private static void WritePage(string path, Color[] colors)
	{
		Texture2D page = new Texture2D(Settings.pageWidth, Settings.pageHeight);
		page.SetPixels(colors);
		File.WriteAllBytes(Path.Combine(Resources.folder, path), page.EncodeToPNG());
	}
}
