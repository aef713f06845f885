/*
 * Starts the game on a test page where page columns below 418 are the left region, 418 to 425 the
 * black line and the rest the right region. The tests click at screen pixels, then read the
 * background plane's texture to see which region took which colour. They also match printed text
 * such as "Fill time" and "plays Sounds/..." to tell whether a fill ran or a sound played. Each
 * test gets a fresh instance, and so a fresh data folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Fill, eyedropper, undo, clear and each page kept, on a test page with a left and a right region and a line between.
public class ColouringTests : PlayerTest
{
	// palette 2's first colour, selected at the start
	private static readonly Color firstColour = new Color(0.125f, 0.125f, 0.133f);

	public ColouringTests()
	{
		// UseTestPage must come before StartGame because it repoints Resources.folder to its copy,
		// and the player loads from there.
		UseTestPage();
		StartGame();
		Run("wait 2"); // the fill animation's frame rate is measured
	}

	private static bool IsLeft(int x)
	{
		// Columns 418 to 425 are the line, so a column above 425 belongs to the right region.
		return x < 418;
	}

	// to three decimals, as the page's file keeps eight bits a channel
	private static void AssertPicture(Color left, Color right)
	{
		// Checks every seventh row and third column. The line's columns are expected to stay white
		// in this picture.
		Texture2D picture = Picture();
		for (int y = 0; y < picture.height; y += 7)
			for (int x = 0; x < picture.width; x += 3)
				Assert.Equal((IsLeft(x) ? left : x > 425 ? right : Color.white).ToString(), picture.GetPixel(x, y).ToString());
	}

	[Fact]
	public void ClickFillsItsRegionAfterTheRadialAnimationWithASplashThenBubbles()
	{
		// After only one second the picture is still all white; the second assertion comes after
		// six seconds in all.
		string output = Run("click 200 300", "wait 1");
		AssertPicture(Color.white, Color.white);
		output += Run("wait 5");
		AssertPicture(firstColour, Color.white);
		// A mask radius of 0 means the radial animation has ended.
		Assert.Equal(0f, GameObject.Find("PlaneFill").GetComponent<MeshRenderer>().material.GetFloat("_MaskRadius"));
		// The splash must be printed before the bubble.
		Assert.True(output.IndexOf("plays Sounds/splash") < output.IndexOf("plays Sounds/bubble"));
	}

	[Fact]
	public void ClickOnALineOrOnTheSelectedColourFillsNothing()
	{
		// Screen x 511 lands on the line; no "Fill time" in the output means no fill ran.
		Assert.DoesNotContain("Fill time", Run("click 511 300", "wait 5"));
		Run("click 200 300", "wait 5");
		// Clicking again with the colour the region already has must not start another fill.
		Assert.DoesNotContain("Fill time", Run("click 200 300", "wait 5"));
		AssertPicture(firstColour, Color.white);
	}

	[Fact]
	public void EyedropperSelectsThePaletteAndColourOfARegion()
	{
		// Clicking 45 336 selects colour button 03, as in GameTests. The expected names follow
		// cb<palette><button>, so cb0103 is palette 1's button 03.
		Run("click 700 44", "click 45 336", "click 700 300", "wait 5", "click 174 44");
		Assert.Contains("ColorButtons/1/cb0103_sel", Drawn());
		Run("click 545 45", "click 700 300");
		Assert.Contains("ColoringPalettes/p6_sel", Drawn());
		Assert.Contains("ColorButtons/6/cb0603_sel", Drawn());
	}

	[Fact]
	public void UndoTakesBackOneFillAClick()
	{
		// The undo button is drawn as undo_dn until there is a fill to take back.
		Assert.Contains("OtherButtons/undo_dn", Drawn());
		Run("click 200 300", "wait 5", "click 45 336", "click 700 300", "wait 5");
		// The right region's colour is read before any undo, to prove that the second fill
		// coloured it.
		Color secondColour = Picture().GetPixel(800, 300);
		Assert.Contains("OtherButtons/undo_up", Drawn());
		// 923 45 is the undo button; each click takes back only the latest fill.
		Run("click 923 45");
		AssertPicture(firstColour, Color.white);
		Run("wait 1", "click 923 45", "wait 1");
		AssertPicture(Color.white, Color.white);
		Assert.Contains("OtherButtons/undo_dn", Drawn());
		// A third undo, with nothing left to take back, must not play the clear sound.
		Assert.DoesNotContain("plays Sounds/clear", Run("click 923 45", "wait 1"));
		Assert.NotEqual(Color.white, secondColour);
	}

	[Fact]
	public void ClearAsksFirstThenLeavesTheColouredPageWhite()
	{
		// Pressing C on an uncoloured page shows no confirmation.
		Run("key C");
		Assert.DoesNotContain("Popups/AreYouSure_dialog", Drawn());
		Run("click 200 300", "wait 5", "key C");
		Assert.Contains("Popups/AreYouSure_dialog", Drawn());
		// 575 493 closes the dialog and leaves the colouring.
		Run("click 575 493");
		Assert.DoesNotContain("Popups/AreYouSure_dialog", Drawn());
		AssertPicture(firstColour, Color.white);

		// The clear button at 988 45 asks as well, and 445 493 confirms. After a clear, undo is
		// disabled again and no page* file is left in the data folder.
		Run("click 988 45");
		Assert.Contains("plays Sounds/clear", Run("click 445 493", "wait 3"));
		AssertPicture(Color.white, Color.white);
		Assert.Contains("OtherButtons/undo_dn", Drawn());
		Assert.Empty(Directory.GetFiles(folder, "page*"));
	}

	[Fact]
	public void EachPageKeepsItsColouringAcrossPagesAndRestarts()
	{
		// 649 724 goes to the next page and 375 724 to the previous one. StartGame restarts the
		// player with the same folder, so the colouring must come back from what was saved.
		Run("click 200 300", "wait 5", "click 649 724");
		AssertPicture(Color.white, Color.white);
		Run("click 375 724");
		AssertPicture(firstColour, Color.white);
		StartGame();
		AssertPicture(firstColour, Color.white);
	}
}
