using UnityEngine;

// The brush cursor: drawn at the mouse, in the selected colour, on desktop platforms.
public class CursorController : MonoBehaviour {
	public static CursorController Instance;
	public Vector3 lastInputOnTouch;

	private Texture2D brushTexture;
	private Color brushColor = Color.black;
	private Rect brushRect;

	public void init () {
		Instance = this;
		brushTexture = Resources.Load<Texture2D> ("OtherButtons/brush");
	}

	// the brush is 32x32 on the 1024x768 layout
	public void onScreenResize () {
		brushRect.width = 32f / Settings.appWidth * Screen.width;
		brushRect.height = 32f / Settings.appHeight * Screen.height;
	}

	public void setBrushCursorColor (Color color) {
		brushColor = color;
	}

	public void drawGUI () {
		if (!Settings.isDesktopPlatform ()) {
			return;
		}
		brushRect.x = Input.mousePosition.x;
		brushRect.y = Screen.height - Input.mousePosition.y;
		Color guiColor = GUI.color;
		GUI.color = brushColor;
		GUI.DrawTexture (brushRect, brushTexture);
		GUI.color = guiColor;
	}
}
