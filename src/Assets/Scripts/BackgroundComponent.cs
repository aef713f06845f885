/*
 * Keeps the page's colours, shows them as this object's mesh texture and saves them as a PNG named
 * by page number under persistentDataPath. setPageNumber must run first: it clears the undo
 * history, then loads that PNG or fills the page white. AddUndoData stores a copy before a change,
 * and Undo restores and removes the newest copy, then shows and saves it. A finished fill shows
 * and saves the colours, while a finished erase resets them to white and deletes the file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The page's colouring on the "PlaneBackground" object: its colours, undo history and the file a page under persistentDataPath.
public class BackgroundComponent : MonoBehaviour {
	public Color[] pictureColors;
	public int undoIndex = -1;

	private List<Color[]> undoData = new List<Color[]>();
	private int pageNumber;
	private Texture2D pictureTexture;

	// called from AppUI.Start, maybe before this component's own Start
	public void setPageNumber (int number) {
		pageNumber = number;
		DeleteHistory ();
		if (pageDataExists ()) {
			Texture2D savedTexture = new Texture2D (Settings.pageWidth, Settings.pageHeight);
			savedTexture.LoadImage (File.ReadAllBytes (getPageDataPath ()));
			pictureColors = savedTexture.GetPixels ();
		} else {
			pictureColors = getWhiteColors ();
		}
		showPicture ();
	}

	public Color getPixel (int x, int y) {
		// Row-major: with a pageWidth of 800, (3, 2) reads index 3 + 2 * 800 = 1603.
		return pictureColors [x + y * Settings.pageWidth];
	}

	public void AddUndoData () {
		// Cloned so that later edits to pictureColors leave the stored step as it was.
		undoData.Add ((Color[])pictureColors.Clone ());
		undoIndex = undoData.Count - 1;
	}

	public void Undo () {
		// Needs an earlier AddUndoData, because with undoIndex at -1 the list index throws.
		pictureColors = undoData [undoIndex];
		undoData.RemoveAt (undoIndex);
		undoIndex = undoData.Count - 1;
		showPicture ();
		savePage ();
	}

	public void DeleteHistory () {
		undoData.Clear ();
		undoIndex = -1;
	}

	public bool pageDataExists () {
		return File.Exists (getPageDataPath ());
	}

	public void onFillAnimationFinished (bool isErasing) {
		if (isErasing) {
			pictureColors = getWhiteColors ();
		}
		showPicture ();
		if (isErasing) {
			File.Delete (getPageDataPath ());
		} else {
			savePage ();
		}
	}

	private void showPicture () {
		if (pictureTexture == null) {
			pictureTexture = new Texture2D (Settings.pageWidth, Settings.pageHeight);
		}
		pictureTexture.SetPixels (pictureColors);
		pictureTexture.Apply ();
		GetComponent<MeshRenderer> ().material.mainTexture = pictureTexture;
	}

	private void savePage () {
		// pictureTexture exists only after showPicture, which both callers run just before this.
		File.WriteAllBytes (getPageDataPath (), pictureTexture.EncodeToPNG ());
	}

	private string getPageDataPath () {
		return Application.persistentDataPath + "/page" + pageNumber + ".png";
	}

	private Color[] getWhiteColors () {
		Color[] colors = new Color[Settings.pageWidth * Settings.pageHeight];
		for (int i = 0; i < colors.Length; ++i) {
			colors [i] = Color.white;
		}
		return colors;
	}
}
