using UnityEngine;

public class Settings
{	
	public static string version = "1.0.5";

	//following is used as app width ref when drawing GUI, even for retina screens
	public static int appWidth = 1024;
	public static int appHeight = 768;

	//original page width and heigh is 844x588
	public static int pageWidth = 844;
	public static int pageHeight = 588;

	//Camera bounds
	public static float cameraMinOrthographicSize = 0.3f;

	//for zoom in tool
	public static float zoomAnimDuration = 0.5f;

	public static bool aspectRatio;

	private static Color[] emptyPageColors;

	public static void init()
	{
		emptyPageColors = new Color[pageWidth*pageHeight];

		for(int i=0;i<emptyPageColors.Length;++i)
		{
			emptyPageColors[i] = Color.clear;
		}
	}

	public static Color[] getEmptyPageColors()
	{
		return (Color[])emptyPageColors.Clone();
	}

	public static bool isDesktopPlatform()
	{
		return Application.platform == RuntimePlatform.WindowsEditor ||
			   Application.platform == RuntimePlatform.WindowsPlayer  ||
			   Application.platform == RuntimePlatform.OSXEditor ||
			   Application.platform == RuntimePlatform.OSXPlayer ||
			   Application.platform == RuntimePlatform.LinuxPlayer ||
			   Application.platform == RuntimePlatform.WebGLPlayer;
	}

	public static bool isDevicesPlatform()
	{
		return Application.platform == RuntimePlatform.Android ||
			   Application.platform == RuntimePlatform.IPhonePlayer;
	}
}
