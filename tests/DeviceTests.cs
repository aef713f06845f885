/*
 * Runs the game as a desktop to test printing and as Android to test touch. Results are read from
 * the main camera's orthographic size and position, from the drawn texture names, and from files
 * in the test's folder. A touch command gives one or two fingers in screen pixels, and release
 * ends them. Prints appear as page_N.ppm, with N the page number.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

// Print on the desktop; tap, zoom, pinch, scroll and help by touch on Android.
public class DeviceTests : PlayerTest
{
	[Fact]
	public void PrintSendsTheVisiblePageToThePrinter()
	{
		StartGame();
		// Two clicks on next page lead to page 3, which names the print file page_3.ppm.
		Run("click 649 724", "click 649 724");
		long pinned = PinnedObjects();
		Run("key P");
		Assert.Equal(pinned, PinnedObjects()); // the pixels are freed after the print
		byte[] print = File.ReadAllBytes(Path.Combine(folder, "page_3.ppm"));
		// The PPM header is 15 bytes: "P6\n" (3), "844 588\n" (8) and "255\n" (4).
		Assert.Equal("P6\n844 588\n255\n", System.Text.Encoding.ASCII.GetString(print, 0, 15));
		// The header is followed by three bytes a pixel (RGB with no alpha), so 15 + 844*588*3.
		Assert.Equal(15 + 844 * 588 * 3, print.Length);
	}

	private static long PinnedObjects()
	{
		// Collecting first means only pins that are still live are counted.
		GC.Collect();
		return GC.GetGCMemoryInfo().PinnedObjectsCount;
	}

	[Fact]
	public void PrintingDoPrintReachesUnityLib()
	{
		// A 2x2 image laid out red and green, then blue and white.
		Color[] colors = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), Color.white };
		GCHandle pinned = GCHandle.Alloc(colors, GCHandleType.Pinned);
		new Printing { pageNum = 7, imageColors = pinned.AddrOfPinnedObject(), imageBytesCount = 4, imageWidth = 2, imageHeight = 2 }.doPrint();
		pinned.Free();
		// After the 11-byte header "P6\n2 2\n255\n", the second pair of colours comes first: blue
		// (0,0,255), white, then red (255,0,0) and green.
		Assert.Equal(new byte[] { 0, 0, 255, 255, 255, 255, 255, 0, 0, 0, 255, 0 }, File.ReadAllBytes(Path.Combine(folder, "page_7.ppm")).Skip(11));
	}

	[Fact]
	public void TapClosesTheTitleAndFillsARegion()
	{
		UseTestPage();
		// On Android, StartGame closes the title by tapping at 500 700.
		StartGame("Android");
		Assert.DoesNotContain("Popups/Title Screen", Drawn());
		// A single touch followed by a release counts as a tap, and it fills.
		Assert.Contains("Fill time", Run("touch 200 300", "release"));
	}

	private static Camera Camera() => UnityEngine.Camera.main;

	[Fact]
	public void ZoomButtonZoomsToAQuarterAndBack()
	{
		StartGame("Android");
		// 479 45 is the zoom button, and 0.6 s lets the zoom finish. 1.25 is a quarter of the
		// unzoomed size of 5.
		Run("touch 479 45", "release", "wait 0.6");
		Assert.Equal(1.25f, Camera().orthographicSize);
		Assert.Contains("OtherButtons/zoom/Zoom_Out_UP", Drawn());
		Run("touch 479 45", "release", "wait 0.6");
		Assert.Equal(5f, Camera().orthographicSize);
		Assert.Equal(0f, Camera().transform.position.x);
		Assert.DoesNotContain("OtherButtons/print_up", Drawn());
	}

	[Fact]
	public void PinchZoomsAboutItsCentreWithinTheLimits()
	{
		StartGame("Android");
		// Fingers 200 px apart that move to 400 px apart halve the size from 5 to 2.5. The zoom is
		// centred on screen point 500 300, which is above the screen's centre, so the camera moves
		// up.
		Run("touch 400 300 600 300", "touch 300 300 700 300");
		Assert.Equal(2.5f, Camera().orthographicSize);
		Assert.True(Camera().transform.position.x < 0.01f && Camera().transform.position.y > 0.5f);
		Assert.Contains("OtherButtons/zoom/Zoom_Out_UP", Drawn());
		// Spreading to 800 px and then closing to 20 px zooms out, but no further than size 5.
		Run("touch 100 300 900 300", "touch 490 300 510 300");
		Assert.Equal(5f, Camera().orthographicSize);
		// After a release, a new pinch from 10 px to 800 px apart would zoom past the limit, so it
		// stops at cameraMinOrthographicSize.
		Run("release", "touch 495 300 505 300", "touch 100 300 900 300");
		Assert.Equal(Settings.cameraMinOrthographicSize, Camera().orthographicSize);
	}

	[Fact]
	public void ScrollMovesTheZoomedCameraAndFillsNothing()
	{
		UseTestPage();
		StartGame("Android");
		Run("touch 479 45", "release", "wait 0.6");
		// Dragging right by 50 px moves the zoomed camera left, to a negative x.
		string output = Run("touch 300 400", "touch 310 400", "touch 350 400");
		Assert.True(Camera().transform.position.x < -0.1f);
		// The two long drags to the left push the view to the right until it hits the page's edge.
		// None of these touches counts as a tap.
		output += Run("release", "touch 930 400", "touch 920 400", "touch 100 400", "release",
			"touch 930 400", "touch 920 400", "touch 100 400", "release", "wait 0.2");
		Assert.DoesNotContain("Fill time", output);
		Assert.Equal(4.1406f, Camera().transform.position.x, 3); // the page's right edge at the view's right edge
	}

	[Fact]
	public void HelpOpensOnDevicesAndOkClosesIt()
	{
		StartGame("Android");
		// On Android, 38 45 is help; on the desktop the same spot quits.
		Run("touch 38 45", "release");
		Assert.Contains("Popups/Help_dialog", Drawn());
		// 512 578 is the dialog's OK button.
		Run("touch 512 578", "release");
		Assert.DoesNotContain("Popups/Help_dialog", Drawn());
	}

	[Fact]
	public void QuitAndPrintAreDesktopOnly()
	{
		StartGame("Android");
		// Neither Q nor P does anything on Android: the game keeps running and no print file
		// appears.
		Run("key Q", "key P");
		Assert.False(Host.quit);
		Assert.Empty(Directory.GetFiles(folder, "*.ppm"));
	}
}
