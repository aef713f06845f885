/*
 * Tests drive the running game with text commands given to Run, such as mouse moves, clicks, key
 * presses and waits, and check the outcome through the drawn sprite names, the options file and
 * the saved picture. Every test calls StartGame first; the music test calls it again so that
 * settings written to Options.dat are read back after a restart.
 */
using System.IO;
using System.Linq;
using StbImageSharp;
using UnityEngine;
using Xunit;

// The brush cursor, and the info dialog's About, Music and Save image.
public class PopupTests : PlayerTest
{
	private string Brush()
	{
		// Single throws unless exactly one screen line names the brush sprite.
		return Run("wait 0.02", "screen").Split('\n').Single(line => line.StartsWith("OtherButtons/brush"));
	}

	[Fact]
	public void BrushFollowsTheMouseInTheSelectedColour()
	{
		StartGame();
		Run("move 300 400");
		Assert.Equal("OtherButtons/brush (x:300.00, y:400.00, width:32.00, height:32.00) RGBA(0.125, 0.125, 0.133, 1.000)", Brush());
		Run("click 45 336");
		Assert.EndsWith("RGBA(0.804, 0.129, 0.043, 1.000)", Brush());
	}

	[Fact]
	public void AboutOpensFromInfoAndOkClosesIt()
	{
		StartGame();
		Run("key I");
		Assert.Contains("Popups/Info_dialog", Drawn());
		Run("click 512 259");
		Assert.Contains("Popups/About_dialog", Drawn());
		Run("click 512 578");
		Assert.DoesNotContain("Popups/About_dialog", Drawn());
	}

	[Fact]
	public void MusicDotsKeepTheSettingsAndSfxOffMutesTheFill()
	{
		StartGame();
		Run("key I", "click 512 348");
		Assert.Contains("Popups/Music_dialog", Drawn());
		Run("click 450 293", "click 450 344");
		Assert.Equal(new[] { "PopupsButtons/music_!dot2", "PopupsButtons/music_dot2", "PopupsButtons/music_!dot2", "PopupsButtons/music_dot2" },
			Drawn().Where(name => name.Contains("dot2")));
		Run("click 512 578");
		Assert.DoesNotContain("Popups/Music_dialog", Drawn());

		StartGame();
		// The default passed here is true, so a false result means the earlier dot clicks stored
		// MusicOn as false and it survived the restart.
		Assert.False(PlayerPrefsToFile.GetBool("MusicOn", true, "Options.dat"));
		Assert.Contains("plays Sounds/splash", Run("wait 2", "click 500 300").Split('\n').Single(line => line.Contains("at volume 0")));
		Run("wait 5", "key I", "click 512 348", "click 400 344", "click 400 293");
		Assert.True(PlayerPrefsToFile.GetBool("MusicOn", false, "Options.dat"));
		Assert.True(PlayerPrefsToFile.GetBool("SFXOn", false, "Options.dat"));
	}

	[Theory]
	[InlineData("1024x768", 3376, 2352)] // super size 4, through a RenderTexture
	[InlineData("1920x1080", 1582, 827)] // super size 1, the OnPostRender grab
	public void SaveWritesThePageAsAJpgAndShowsSaved(string screen, int width, int height)
	{
		StartGame(screen);
		// Click positions are laid out for 1024x768 and scaled to the screen; at 1920x1080, (512,
		// 439) becomes (960, about 617.3).
		float scale = Screen.width / 1024f;
		Run("key I", $"click {512 * scale} {439 * Screen.height / 768f}", "wait 0.1");
		// The picture is written later: no jpg exists after 0.1 s, and exactly one after a further
		// 0.2 s.
		Assert.Empty(Directory.GetFiles(folder, "*.jpg"));
		Run("wait 0.2");
		string picture = Directory.GetFiles(folder, "*.jpg").Single();
		Assert.StartsWith("\\Intricate Coloring_", Path.GetFileName(picture));
		ImageInfo info = ImageInfo.FromStream(File.OpenRead(picture)).Value;
		Assert.Equal((width, height), (info.Width, info.Height));
		Assert.Contains("Popups/SaveComplete_PC_dialog", Drawn());
		Run($"click {512 * scale} {477 * Screen.height / 768f}");
		Assert.False(GameObject.Find("AppUI").GetComponent<PopupUI>().isPopupVisible());
	}
}
