/*
 * Saves a cropped capture of the camera view as a maximum-quality JPEG in the user's Pictures
 * folder. SaveLevelImage picks a scale factor from screen pixel count, DPI and system memory, then
 * starts a coroutine. At factor 1 the coroutine only sets a flag that OnPostRender consumes to
 * read the screen; at any other factor it renders Camera.main into a scaled RenderTexture and
 * reads from that. Both paths crop the same fractional rectangle and hand it to WriteDataToDevice,
 * which writes the file, clears isSaving and raises onSuccess with the path.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class SavePageImage : MonoBehaviour
{
	/// <summary>
	/// Pixel-count thresholds: 1,049,088 and 2,073,600.
	/// </summary>
	private static int RES_HD = 1366 * 768;

	private static int RES_FULL_HD = 1920 * 1080;

	public delegate void OnSucces(string msg);

	public static event SavePageImage.OnSucces onSuccess;

	/// <summary>
	/// Assigned in Start; any access before Start has run sees null.
	/// </summary>
	public static SavePageImage Instance;
	public bool isSaving;
	private bool grab;

	void Start()
	{
		Instance = this;
	}

	void OnEnable()
	{
		ScreenshotManager.onSuccess += OnImageSavingSuccess;

	}

	void OnDisable()
	{
		ScreenshotManager.onSuccess -= OnImageSavingSuccess;

	}

	void OnImageSavingSuccess(string msg)
	{
		isSaving = false;
	}

	
	public void SaveLevelImage()
	{
		float superSize = 1;
		// A 1280x720 screen has 921,600 pixels, below the first threshold; at 96 dpi the factor is
		// 4, giving a 5120x2880 capture. Screens at or above Full HD keep 1.
		if (Screen.width * Screen.height < RES_HD)
		{
			if (Screen.dpi > 150)
				superSize = 3;
			else
				superSize = 4;
		}
		else if (Screen.width * Screen.height < RES_FULL_HD)
		{
			if (Screen.dpi > 150)
				superSize = 1;
			else
				superSize = 2;
		}

		// Under 512 MB of system memory, the factor is forced to 1, or to 0.8 on Android, which
		// captures smaller than the screen.
		if (SystemInfo.systemMemorySize < 512)
		{
			superSize = 1;
			if (Application.platform == RuntimePlatform.Android)
				superSize = 0.8f;
		}

		StartCoroutine(CaptureImageWithSuperSize(superSize));
		
	}

	public IEnumerator CaptureImageWithSuperSize(float superSize)
	{
		yield return new WaitForSeconds(0.2f);
		GC.Collect();
		Debug.Log("Starting saving.........");
		// At factor 1 the read is deferred to OnPostRender through grab, and this coroutine writes
		// nothing itself.
		if (superSize == 1)
		{
			grab = true;
		}
		else if (superSize != 1)
		{
			int captureWidth = (int)(Screen.width * superSize);
			int captureHeight = (int)(Screen.height * superSize);
			RenderTexture tempRT = new RenderTexture(captureWidth, captureHeight, 24);

			Camera.main.targetTexture = tempRT;
			// The crop keeps fixed fractions of the capture; at 1024x768 it is 844x588 pixels,
			// starting 90 pixels from the left and 90 from the bottom.
			int width = Mathf.RoundToInt(captureWidth * 0.824218750F);
			int height = Mathf.RoundToInt(captureHeight * 0.765625f);
			Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
			Camera.main.Render();
			RenderTexture.active = tempRT;
			float leftSide = 0.087890625f * captureWidth;
			float bottomSide = 0.1171875f * captureHeight;
			tex.ReadPixels(new Rect(leftSide, bottomSide, width, height), 0, 0);
            // Restores on-screen rendering and clears the active target before the texture is
            // encoded.
            Camera.main.targetTexture = null;
			RenderTexture.active = null; // added to avoid errors 
			WriteDataToDevice(tex);
			Destroy(tempRT);
			Destroy(tex);
			System.GC.Collect();
		}

		Debug.Log("Image Saved!");
   }

	void OnPostRender()
	{
		if (grab)
		{
			int captureWidth = Screen.width;
			int captureHeight = Screen.height;
			grab = false;
			int width = Mathf.RoundToInt(captureWidth * 0.824218750F);
			int height = Mathf.RoundToInt(captureHeight * 0.765625f);
			Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
			float leftSide = 0.087890625f * captureWidth;
			float bottomSide = 0.1171875f * captureHeight;
			tex.ReadPixels(new Rect(leftSide, bottomSide, width, height), 0, 0);
			WriteDataToDevice(tex);
			Destroy(tex);
			System.GC.Collect();
		}
	}

	private void WriteDataToDevice(Texture2D texture)
	{
		string pathToFile = string.Empty;
		// ToFileTime gives a tick count, so repeated saves get distinct names; the folder and name
		// are joined with a backslash.
		string picName = "Intricate Coloring_" + DateTime.Now.ToFileTime() + ".jpg";

        try {
            pathToFile = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            pathToFile = pathToFile + "\\" + picName;
            
            //create file
            var bytes = texture.EncodeToJPG(100);
            File.WriteAllBytes(pathToFile, bytes);

            isSaving = false;

            onSuccess(pathToFile);
        } 
        catch(Exception e) {
            Debug.Log("Windows ERROR " + e.Message);
        }
	}
}
