/*
 * Starts the player on its default Linux desktop and checks what each frame draws, by texture
 * name, and which sounds are printed. Player.Start alone leaves the title screen up, while
 * StartGame first closes it with Return.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The title screen, palettes and colours, pages and quit, on the desktop platform.
public class GameTests : PlayerTest
{
	[Fact]
	public void TitleScreenClosesWithItsStartButtonOrReturn()
	{
		Player.Start();
		Assert.Contains("Popups/Title Screen", Drawn());
		// 500 700 is the title screen's start button.
		Run("click 500 700");
		Assert.DoesNotContain("Popups/Title Screen", Drawn());
		Assert.Contains("OtherButtons/next_up", Drawn());

		Player.Start();
		Run("key Return");
		Assert.DoesNotContain("Popups/Title Screen", Drawn());
	}

	[Fact]
	public void PaletteAndColourButtonsSelectWithAPop()
	{
		StartGame();
		string output = Run("click 627 44");
		Assert.Contains("ColoringPalettes/p5_sel", Drawn());
		Assert.Contains("ColorButtons/5/cb0500_sel", Drawn());
		// Palette 5 shows 28 colour buttons.
		Assert.Equal(28, Drawn().Count(name => name.StartsWith("ColorButtons/5/")));
		output += Run("click 45 336");
		Assert.Contains("ColorButtons/5/cb0503_sel", Drawn());
		Assert.DoesNotContain("ColorButtons/5/cb0500_sel", Drawn());
		// Both clicks pop, one for the palette and one for the colour.
		Assert.Equal(2, output.Split("plays Sounds/pop").Length - 1);
	}

	[Fact]
	public void PagesGoOneByOneAndWrap()
	{
		StartGame();
		Run("click 649 724");
		Assert.Contains("PageNumbers/02", Drawn());
		// From page 2, going back twice wraps round to 26, the last page, and RightArrow from 26
		// wraps to 01.
		Run("click 375 724", "click 375 724");
		Assert.Contains("PageNumbers/26", Drawn());
		Run("key RightArrow");
		Assert.Contains("PageNumbers/01", Drawn());
		Run("key LeftArrow");
		Assert.Contains("PageNumbers/26", Drawn());
		// Down goes forward and up goes back: 26 to 01, then 26, then 25.
		Run("key DownArrow", "key UpArrow", "key UpArrow");
		Assert.Contains("PageNumbers/25", Drawn());
	}

	[Fact]
	public void QuitEndsTheGameOnDesktopsOnly()
	{
		StartGame();
		Run("key Q");
		Assert.True(Host.quit);

		StartGame();
		Run("click 38 45");
		Assert.True(Host.quit);
	}

	[Fact]
	public void NoFrameOnTheDesktopDrawsANullTexture()
	{
		Player.Start();
		// Goes through the title, help (key I), its dialogs, paging and a palette, so the draws of
		// all these frames are checked.
		string output = Run("screen", "key Return", "key I", "click 512 348", "click 450 293", "click 512 578",
			"key I", "click 512 259", "click 512 578", "click 649 724", "click 627 44", "move 500 400", "screen");
		Assert.DoesNotContain("null texture", output);
	}
}
