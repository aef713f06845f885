/*
 * Drives a page-coloring screen in Unity. It loads palette, color and tool button textures and the
 * current page, and lays out every button and page plane from background-image coordinates
 * whenever the screen size changes. It draws and hit-tests all of them on each OnGUI pass. Update
 * turns a click, or a finished single-finger tap on the page, into texture coordinates. In normal
 * mode that point starts a flood fill with the selected color; in eyedropper mode the tapped color
 * is searched for in the eight palettes. Buttons act on release, and the selected palette,
 * selected color, pending and captured button indices, eyedropper flag and page textures are
 * shared between Update, OnGUI and setPageNumber.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class AppUI : MonoBehaviour {
	/// <summary>
	/// True while the eyedropper tool is active. It decides which of processFloodFillEvent and
	/// processColorPickerEvent handles page taps, and it makes the eyedropper button draw as
	/// selected.
	/// </summary>
	public bool isUsingColorPicker;
	/// <summary>
	/// Last color read from the page by the eyedropper, kept even when no palette entry matches it.
	/// </summary>
	public Color selectedPickerColor;
	public bool isBlack;
	/// <summary>
	/// Compares two floats by their distance in representable steps rather than by absolute
	/// difference. For example, maxDeltaBits 4 accepts values up to 16 steps apart.
	/// </summary>
	public static bool AlmostEqual2sComplement(float a, float b, int maxDeltaBits) {
		// Reads the float's IEEE bit pattern as a signed int, so that neighbouring floats become
		// neighbouring ints.
		int aInt = System.BitConverter.ToInt32(System.BitConverter.GetBytes(a), 0);
		// Negative floats have the sign bit set and count the wrong way as ints. Subtracting from
		// Int32.MinValue mirrors them so the integer order matches the float order across zero.
		if (aInt < 0)
			aInt = System.Int32.MinValue - aInt;
		int bInt = System.BitConverter.ToInt32(System.BitConverter.GetBytes(b), 0);
		if (bInt < 0)
			bInt = System.Int32.MinValue - bInt;
		int intDiff = System.Math.Abs(aInt - bInt);
		// 1 << maxDeltaBits is the largest allowed step distance, so maxDeltaBits must stay below
		// 31.
		return intDiff <= (1 << maxDeltaBits);
	}


	/// <summary>
	/// Layout reference image: every hard-coded x, y, width and height in this class is in this
	/// texture's pixel space and is scaled to appRect.
	/// </summary>
	public Texture backgroundTexture;

	/// <summary>
	/// Holds the page line art. Pixels with alpha above 0.5 count as line pixels in eyedropper
	/// mode.
	/// </summary>
	public Texture2D pageAntiAliasedTexture;
	private Texture2D fillTexture;


	private Texture2D emptyTexture;
	private TextureFloodFill floodFillComp;
	private PopupUI popupUIComp;
	private CursorController cursorControllerComp;
	private PageZoomController pageZoomController;
	private PlaneFillComponent planeFillComponent;
	private GameObject backgroundObj;
	private BackgroundComponent bgComponent;
	private SoundsController soundsContr;

	/// <summary>
	/// Order matters here. Settings.init runs before any isDesktopPlatform call, updateColorButtons
	/// builds colorObjects before index 0 is read, and pageAntiAliasedMaterial and bgComponent are
	/// set before setPageNumber uses them.
	/// </summary>
	void Start () {
		isUsingColorPicker = false;
		Settings.init();

		floodFillComp = GetComponent<TextureFloodFill>();
		popupUIComp = GetComponent<PopupUI>();
		cursorControllerComp = GetComponent<CursorController> ();
		cursorControllerComp.init();
		pageZoomController = GetComponent<PageZoomController> ();

		// These scene objects are looked up by name, so renaming them in the scene makes Find
		// return null and the GetComponent calls throw.
		GameObject fillPlane = GameObject.Find("PlaneFill");
		planeFillComponent = fillPlane.GetComponent<PlaneFillComponent>();

		//Planes
		backgroundObj = GameObject.Find("PlaneBackground");
		bgComponent = backgroundObj.GetComponent<BackgroundComponent>();
		GameObject soundContrObj = GameObject.Find("cbook_sound");
		soundsContr = soundContrObj.GetComponent<SoundsController>();

		GameObject planePageAnti = GameObject.Find("PlanePageAntialiased");
		MeshRenderer meshRend = planePageAnti.GetComponent<MeshRenderer>();
		// Reading .material gives this renderer its own material instance; setPageNumber swaps the
		// page texture on it.
		pageAntiAliasedMaterial = meshRend.material;

		emptyTexture = (Texture2D)Resources.Load ("Pages/empty");

		// palette
		paletteButtons = new Texture2D[8];
		paletteButtons [0] = (Texture2D)Resources.Load ("ColoringPalettes/p1");
		paletteButtons [1] = (Texture2D)Resources.Load ("ColoringPalettes/p2");
		paletteButtons [2] = (Texture2D)Resources.Load ("ColoringPalettes/p3");
		paletteButtons [3] = (Texture2D)Resources.Load ("ColoringPalettes/p4");
		paletteButtons [4] = (Texture2D)Resources.Load ("ColoringPalettes/p5");
		paletteButtons [5] = (Texture2D)Resources.Load ("ColoringPalettes/p6");
		paletteButtons [6] = (Texture2D)Resources.Load ("ColoringPalettes/p7");
		paletteButtons [7] = (Texture2D)Resources.Load ("ColoringPalettes/p8");

		paletteSelButtons = new Texture2D[8];
		paletteSelButtons[0] = (Texture2D)Resources.Load("ColoringPalettes/p1_sel");
		paletteSelButtons[1] = (Texture2D)Resources.Load("ColoringPalettes/p2_sel");
		paletteSelButtons[2] = (Texture2D)Resources.Load("ColoringPalettes/p3_sel");
		paletteSelButtons[3] = (Texture2D)Resources.Load("ColoringPalettes/p4_sel");
		paletteSelButtons[4] = (Texture2D)Resources.Load("ColoringPalettes/p5_sel");
		paletteSelButtons[5] = (Texture2D)Resources.Load("ColoringPalettes/p6_sel");
		paletteSelButtons[6] = (Texture2D)Resources.Load("ColoringPalettes/p7_sel");
		paletteSelButtons[7] = (Texture2D)Resources.Load("ColoringPalettes/p8_sel");
		

		paletteButtonsPosition = new Rect[8];

		// Start shows palette 1 with no pending press. The value -1 means no palette button is
		// held down.
		selectedPalette = 1;
		selectedPalette2 = -1;
		// This first call also allocates the 28-entry colorObjects array that palettes 2 to 7
		// write into.
		updateColorButtons ();
		
		selectedColor = 0;
		selectedColor2 = -1;

		// Same result as the selectColor(0) done inside updateColorButtons, minus the cursor
		// update.
		selectedColorObj = colorObjects [0];

		// ui buttons
		uiButtons = new Texture2D[9];
		uiButtons[0] = (Texture2D)Resources.Load("OtherButtons/prev_up");
		uiButtons[1] = (Texture2D)Resources.Load("OtherButtons/next_up");
		// Quit and print textures load only on desktop. On devices, slots 2 and 4 stay null, so
		// OnGUI's texture != null check draws nothing there.
		if (Settings.isDesktopPlatform()) {
			uiButtons[2] = (Texture2D)Resources.Load ("OtherButtons/quit_up");
		} 

		uiButtons[3] = (Texture2D)Resources.Load("OtherButtons/clear_up");
		if (Settings.isDesktopPlatform()) {
			uiButtons[4] = (Texture2D)Resources.Load ("OtherButtons/print_up");
		}
		uiButtons[5] = (Texture2D)Resources.Load("OtherButtons/info_up");
		uiButtons[6] = (Texture2D)Resources.Load("OtherButtons/help_up");		
		uiButtons[7] = (Texture2D)Resources.Load("OtherButtons/undo_up");
		uiButtons[8] = (Texture2D)Resources.Load("OtherButtons/eyedropper_up");
		
		uiSelButtons = new Texture2D[9];
		uiSelButtons[0] = (Texture2D)Resources.Load("OtherButtons/prev_dn");
		uiSelButtons[1] = (Texture2D)Resources.Load("OtherButtons/next_dn");
		if (Settings.isDesktopPlatform()) {
			uiSelButtons [2] = (Texture2D)Resources.Load ("OtherButtons/quit_dn");			
		}
		uiSelButtons[3] = (Texture2D)Resources.Load("OtherButtons/clear_dn");
		if (Settings.isDesktopPlatform()) {
			uiSelButtons[4] = (Texture2D)Resources.Load ("OtherButtons/print_dn");
		}
		uiSelButtons[5] = (Texture2D)Resources.Load("OtherButtons/info_dn");
		uiSelButtons[6] = (Texture2D)Resources.Load("OtherButtons/help_dn");			
		uiSelButtons[7] = (Texture2D)Resources.Load("OtherButtons/undo_dn");
		uiSelButtons[8] = (Texture2D)Resources.Load("OtherButtons/eyedropper_dn");
		
		// The positions stay empty until the first Update. screenWidthPrev starts at 0, so any
		// real screen size triggers the layout pass.
		uiButtonsPosition = new Rect[9];
		// The value -1 means no tool button is captured. OnGUI sets the index when the pointer
		// goes down over a button and clears it after release.
		selectedUIButton = -1;
		selectedUIButtonMouseOver = true;

		// page number
		pageNumberTexture = (Texture2D)Resources.Load("PageNumbers/01");
		pageNumberPosition = new Rect();
		currentPageNumber =	1;
		minPageNumber = 1;
		maxPageNumber = 26;
		// Loads page 1's number image, line art and filled texture, replacing the "01" texture
		// loaded just above.
		setPageNumber(currentPageNumber);
	}

	/// <summary>
	/// Holds the camera's orthographic size captured at the last screen-size change.
	/// </summary>
	public float getCameraMaxOrthographicSize() {
		return cameraMaxOrthographicSize;
	}



	public Rect getPageRect() {
		return pageRect;
	}

	public Rect getVisiblePageRect() {
		return visPageRect;
	}
	
	/// <summary>
	/// Set from Camera.main.orthographicSize each time the screen size changes.
	/// </summary>
	private float cameraMaxOrthographicSize;
	/// <summary>
	/// Last screen size seen by Update. Layout is recomputed only when this differs from the
	/// current size.
	/// </summary>
	private int screenWidthPrev, screenHeightPrev;
	private Rect appRect;
	private Rect pageRect;
	private Rect visPageRect;
	/// <summary>
	/// Each frame this recomputes layout on resize, then handles page taps in fill or eyedropper
	/// mode, then lets the zoom controller process input.
	/// </summary>
	void Update () {
		if (screenWidthPrev != Screen.width || screenHeightPrev != Screen.height) {
			// if screen size changes
			cameraMaxOrthographicSize = Camera.main.orthographicSize;
			screenWidthPrev = Screen.width;
			screenHeightPrev = Screen.height;

			appRect = new Rect();
			// Aspect mode fits the background inside the screen. For example, a 1024x768
			// background on a 1920x1080 screen first gets height 1440, which exceeds 1080. It then
			// becomes 1440x1080 at x 240, y 0.
			if (Settings.aspectRatio) {
				// keep aspect ratio
				float ratio = (float)backgroundTexture.height / (float)backgroundTexture.width;
				appRect.width = Screen.width;
				appRect.height = (int)(appRect.width * ratio);
				// If the full-width fit is too tall, the rect is fitted to the screen height
				// instead and the width is derived from the same ratio.
				if (appRect.height > Screen.height) {
					appRect.height = Screen.height;
					appRect.width = (int)(appRect.height / ratio);
				}
				appRect.x = (int)((Screen.width - appRect.width) / 2);
				appRect.y = (int)((Screen.height - appRect.height) / 2);
			} else {
				// stretch aspect ratio
				appRect.x = 0;
				appRect.y = 0;
				appRect.width = Screen.width;
				appRect.height = Screen.height;
			}

			// Page area in background pixels, converted to GUI screen space with y measured from
			// the top. Taps must land inside it to count.
			pageRect = new Rect();
			pageRect.x = 88;
			pageRect.y = 88;
			pageRect.width = 848;
			pageRect.height = 591;
			// convert image coordinates to screen coordinates 
			pageRect.x = appRect.x + pageRect.x / backgroundTexture.width * appRect.width;
			pageRect.y = appRect.y + pageRect.y / backgroundTexture.height * appRect.height;
			pageRect.width = pageRect.width / backgroundTexture.width * appRect.width;
			pageRect.height = pageRect.height / backgroundTexture.height * appRect.height;

			// visible page
			visPageRect = new Rect();
			visPageRect.x = 90;
			visPageRect.y = 90;
			visPageRect.width = Settings.pageWidth;
			visPageRect.height = Settings.pageHeight;
			// convert image coordinates to screen coordinates 
			visPageRect.x = appRect.x + visPageRect.x / backgroundTexture.width * appRect.width;
			visPageRect.y = appRect.y + visPageRect.y / backgroundTexture.height * appRect.height;
			visPageRect.width = visPageRect.width / backgroundTexture.width * appRect.width;
			visPageRect.height = visPageRect.height / backgroundTexture.height * appRect.height;
			
			GameObject planeFill = GameObject.Find("PlaneFill");
			GameObject planePageAnti = GameObject.Find("PlanePageAntialiased");
			// fill parent
			Vector3 newSize = backgroundObj.transform.localScale;
			// orthographicSize*2 is the world height the camera shows. Dividing by 10 gives the
			// scale at which a default Unity plane, 10 units wide, spans the screen height.
			newSize.z = (float)(Camera.main.orthographicSize * 2.0) / 10.0f;
			// Widens the scale by the screen aspect so the plane spans the full screen width.
			newSize.x = newSize.z / Screen.height * Screen.width;
			// Shrinks both axes to the page's share of the screen. Only x and z change because the
			// plane lies in its local XZ plane.
			newSize.z = pageRect.height / Screen.height * newSize.z;
			newSize.x = pageRect.width / Screen.width * newSize.x;
			backgroundObj.transform.localScale = newSize;
			// The fill and line-art planes share the background's scale so their texels stay
			// aligned with bgComponent pixels.
			planeFill.transform.localScale = newSize;
			planePageAnti.transform.localScale = newSize;

			// Palette buttons form two groups of four along the top row, 74 background pixels
			// apart.
			paletteButtonsPosition[0] = getButtonPosition(144, 12, "palette");
			paletteButtonsPosition[1] = getButtonPosition(218, 12, "palette");
			paletteButtonsPosition[2] = getButtonPosition(292, 12, "palette");
			paletteButtonsPosition[3] = getButtonPosition(366, 12, "palette");
			
			paletteButtonsPosition[4] = getButtonPosition(597, 12, "palette");
			paletteButtonsPosition[5] = getButtonPosition(671, 12, "palette");
			paletteButtonsPosition[6] = getButtonPosition(745, 12, "palette");
			paletteButtonsPosition[7] = getButtonPosition(819, 12, "palette");

			// The 28 color buttons form a U shape: 0 to 9 run down the left side, 10 to 18 run
			// along the bottom, and 19 to 27 run up the right side. Indices match colorObjects.
			colorButtonsPosition = new Rect[28];
			colorButtonsPosition[0] = getButtonPosition(13, 109, "color");
			colorButtonsPosition[1] = getButtonPosition(13, 174, "color");
			colorButtonsPosition[2] = getButtonPosition(13, 239, "color");
			colorButtonsPosition[3] = getButtonPosition(13, 304, "color");
			colorButtonsPosition[4] = getButtonPosition(13, 369, "color");
			colorButtonsPosition[5] = getButtonPosition(13, 434, "color");
			colorButtonsPosition[6] = getButtonPosition(13, 499, "color");
			colorButtonsPosition[7] = getButtonPosition(13, 564, "color");
			colorButtonsPosition[8] = getButtonPosition(13, 629, "color");
			colorButtonsPosition[9] = getButtonPosition(13, 694, "color");
			
			colorButtonsPosition[10] = getButtonPosition(78, 694, "color");
			colorButtonsPosition[11] = getButtonPosition(143, 694, "color");
			colorButtonsPosition[12] = getButtonPosition(208, 694, "color");
			colorButtonsPosition[13] = getButtonPosition(273, 694, "color");
			
			colorButtonsPosition[14] = getButtonPosition(687, 694, "color");
			colorButtonsPosition[15] = getButtonPosition(752, 694, "color");
			colorButtonsPosition[16] = getButtonPosition(817, 694, "color");
			colorButtonsPosition[17] = getButtonPosition(882, 694, "color");
			colorButtonsPosition[18] = getButtonPosition(947, 694, "color");
			colorButtonsPosition[19] = getButtonPosition(947, 629, "color");
			colorButtonsPosition[20] = getButtonPosition(947, 564, "color");
			colorButtonsPosition[21] = getButtonPosition(947, 499, "color");
			colorButtonsPosition[22] = getButtonPosition(947, 434, "color");
			colorButtonsPosition[23] = getButtonPosition(947, 369, "color");
			colorButtonsPosition[24] = getButtonPosition(947, 304, "color");
			colorButtonsPosition[25] = getButtonPosition(947, 239, "color");
			colorButtonsPosition[26] = getButtonPosition(947, 174, "color");
			colorButtonsPosition[27] = getButtonPosition(947, 109, "color");

			// 0 - prevPage
			// 1 - nextPage
			// 2 - quit
			// 3 - clear
			// 4 - print
			// 5 - info
			// 6 - help
			// 7 - undo
			// 8 - eyedropper

			uiButtonsPosition[0] = getButtonPosition(343, 694, "page_button");
			uiButtonsPosition[1] = getButtonPosition(617, 694, "page_button");

			// The top-left slot is shared. Desktop puts quit there and devices put help there, and
			// the other index keeps an empty Rect, which never contains a point.
			if (Settings.isDesktopPlatform()) {
				uiButtonsPosition [2] = getButtonPosition (9, 13, "quit", 59, 64);
			} else {
				uiButtonsPosition [6] = getButtonPosition (9, 13, "help", 59, 64);
			}
			
			uiButtonsPosition[3] = getButtonPosition(959, 13, "erase", 58, 64);
			
			// Print keeps its position on devices too, but OnGUI skips index 4 on devices.
			uiButtonsPosition[4] = getButtonPosition(447, 15, "print_zoom", 64, 60);

			uiButtonsPosition[5] = getButtonPosition(70, 13, "about", 68, 64);
			
			uiButtonsPosition[7] = getButtonPosition(890, 13, "undo", 67, 64);
			uiButtonsPosition[8] = getButtonPosition(513, 15, "eyedroper", 64, 60);
			
			// Explicit sizes bypass getButtonPosition's defaults, which only cover the palette,
			// color, page_button, erase and print_zoom types.
			pageNumberPosition = getButtonPosition(414, 701, "page_number", 196, 48);

			// The dependent components are told to re-layout only after appRect and the button
			// rects are final.
			pageZoomController.updateGUIPos ();
			popupUIComp.updateGUIPos(appRect);
			cursorControllerComp.onScreenResize ();
		}

		// Only one of these two handlers passes its isUsingColorPicker check on a given frame, so
		// they can share ffTouchPos without both consuming the same tap.
		processFloodFillEvent ();
		processColorPickerEvent ();
		pageZoomController.handleEvents(); 
	}

	/// <summary>
	/// Set while a popup is open. Page taps stay blocked until every finger has lifted, so the tap
	/// that closed the popup does not also fill.
	/// </summary>
	private bool popupWasVisible;



	/// <summary>
	/// Screen point of the last accepted fill, stored in GUI space with y measured from the top.
	/// </summary>
	public Vector2 ffTargetPoint;
	/// <summary>
	/// Last single-finger touch position on devices. The value (-1, -1) means no pending tap.
	/// </summary>
	private Vector2 ffTouchPos = new Vector2(-1, -1);
	/// <summary>
	/// Converts a page tap into a flood fill with the selected color. Desktop reacts on
	/// mouse-button press; devices react on the frame when all fingers lift, using the last
	/// single-finger position.
	/// </summary>
	private void processFloodFillEvent() {		
		if (isUsingColorPicker) {
			return; // this function is not used if using color picker
		}
		
		// While a popup is visible, page taps are ignored and the popup is remembered for the
		// touch check below.
		if (popupUIComp.isPopupVisible()) {
			popupWasVisible = true;
			return;
		}
		
		if (popupWasVisible) {
			if (Input.touches.Length > 0) {
				return;
			} else {
				popupWasVisible = false;
			}
		}

		Vector2 point = new Vector2(-1, -1);

		// if we use desktop platform then check input by mouse down event
		if (Settings.isDesktopPlatform()) {
			// GetMouseButtonDown is true only on the frame of the press, so holding the button
			// fills once.
			if (Input.GetMouseButtonDown(0)) {
				point = Input.mousePosition;  
			}
		} else {
			// if we use devices then proccess touch on start or on end touch event
			if (Input.touches.Length == 1 && !pageZoomController.isWorking()) {
				// Only single-finger touches are recorded, and not while zooming. Pinch gestures
				// therefore never become fills, and the tap location is where the finger last was.
				ffTouchPos = Input.touches [0].position;
			}
			// No touches means the finger has lifted. The stored position becomes the tap point
			// once and is then reset so the next frame does nothing.
			if (Input.touches.Length == 0) {
				// touch ended
				if (ffTouchPos.x != -1 && !pageZoomController.isWorking ()) {
					point.x = ffTouchPos.x;
					point.y = ffTouchPos.y;
				}
				ffTouchPos.x = -1;
				ffTouchPos.y = -1;
			}
		}

		// ptReal is flipped into GUI space (y from the top) because pageRect is a GUI rect. point
		// keeps Input's bottom-left origin for the world conversion.
		Texture2D tAntiAliased = (Texture2D)pageAntiAliasedMaterial.mainTexture;
		Vector2 ptReal = new Vector2(point.x, point.y);
		ptReal.y = Screen.height-ptReal.y;
		// A fill starts only with a loaded page, a real tap inside the page rect and no fill
		// already running.
		if (tAntiAliased != null && ptReal.x != -1 && pageRect.Contains(ptReal) && !planeFillComponent.isProcessingFill) {
			
			// The camera's visible world size is recomputed each time because zoom can change
			// orthographicSize.
			float viewHeight = Camera.main.orthographicSize * 2.0f;
			float viewWidth = viewHeight * ((float)Screen.width / (float)Screen.height);
			Vector2 pSel = new Vector2();
			// The tap's fraction of the screen, offset from the centre, is scaled to world units
			// around the camera position. A tap at the screen centre maps to the camera's x.
			pSel.x = (float)(Camera.main.transform.position.x + (point.x / Screen.width - 0.5) * viewWidth);
			pSel.y = (float)(Camera.main.transform.position.y + (point.y / Screen.height - 0.5) * viewHeight);
			
			// The world point is divided by the plane's world width (scale*10) and offset by 0.5,
			// treating the plane as centred on the world origin. A tap at world x 0 gives tx =
			// width/2.
			int tx = (int)(((float)(pSel.x / (bgComponent.transform.localScale.x * 10.0f) + 0.5)) * tAntiAliased.width);
			int ty = (int)(((float)(pSel.y / (bgComponent.transform.localScale.z * 10.0f) + 0.5)) * tAntiAliased.height);
			
				// check if color clicked
				Color pp = bgComponent.getPixel(tx, ty);
				
				// Colors are compared at three decimals, so a region already painted with the
				// current color is skipped.
				if (isSelectedColor(pp)) { // just skip if same color
					return;
				}
				
				// check black color
				if (!floodFillComp.isAllowedFill(tAntiAliased, tx, ty)) {
					return;	
				}

				// Recorded only after both checks pass, so it always refers to a fill that was
				// started. The fill reads the page's filled texture and its cached pixels from
				// setPageNumber.
				ffTargetPoint = ptReal;

				// do fill
				floodFillComp.doFloodFillFromPoint(tAntiAliased, filledTexture, filledTextureColors, tx, ty, selectedColorObj);
		}
	}


	/// <summary>
	/// In eyedropper mode, this reads the tapped page color and selects the first palette button
	/// with the same RGB, searching palettes 0 to 7 in order. Tap detection and coordinate mapping
	/// match processFloodFillEvent.
	/// </summary>
	private void processColorPickerEvent() {		
		if (!isUsingColorPicker) {
			return; // this function is used only if using color picker
		}
		
		if (popupUIComp.isPopupVisible()) {
			return;
		}

		Vector2 point = new Vector2(-1, -1);

		// if we use desktop platform then check input by mouse down event
		if (Settings.isDesktopPlatform()) {
			if (Input.GetMouseButtonDown(0)) {
				point = Input.mousePosition;  
			}
		} else {
			// if we use devices then proccess touch on start or on end touch event
			if (Input.touches.Length == 1 && !pageZoomController.isWorking()) {
				ffTouchPos = Input.touches [0].position;
			}
			if (Input.touches.Length == 0) {
				// touch ended
				if (ffTouchPos.x != -1 && !pageZoomController.isWorking ()) {
					point.x = ffTouchPos.x;
					point.y = ffTouchPos.y;
				}
				ffTouchPos.x = -1;
				ffTouchPos.y = -1;
			}
		}

		Texture2D tAntiAliased = (Texture2D)pageAntiAliasedMaterial.mainTexture;
		Vector2 ptReal = new Vector2(point.x, point.y);
		ptReal.y = Screen.height-ptReal.y;
		if (tAntiAliased != null && ptReal.x != -1 && pageRect.Contains(ptReal) && !planeFillComponent.isProcessingFill) {
			
			float viewHeight = Camera.main.orthographicSize * 2.0f;
			float viewWidth = viewHeight * ((float)Screen.width / (float)Screen.height);
			Vector2 pSel = new Vector2();
			pSel.x = (float)(Camera.main.transform.position.x + (point.x / Screen.width - 0.5) * viewWidth);
			pSel.y = (float)(Camera.main.transform.position.y + (point.y / Screen.height - 0.5) * viewHeight);
			
			int tx = (int)(((float)(pSel.x / (bgComponent.transform.localScale.x * 10.0f) + 0.5)) * tAntiAliased.width);
			int ty = (int)(((float)(pSel.y / (bgComponent.transform.localScale.z * 10.0f) + 0.5)) * tAntiAliased.height);

			// check if black

			if (tAntiAliased.GetPixel(tx, ty).a > 0.5f) {
				print ("IS_BLACK");
				return;
			}
			
				// check if color clicked
				Color pp = bgComponent.getPixel(tx, ty);

				// Kept even if no palette contains the color.
				selectedPickerColor = pp;
				// search color
				for (int i = 0; i <= 7; i++) {
					// Each try switches the visible palette and reloads its 56 button textures. If
					// nothing matches, palette 7 stays shown and isUsingColorPicker stays true.
					selectedPalette = i;
					updateColorButtons ();
					for (int j = 0; j <= 27; j++) {
						// Comparison is by RGB at three decimals, so the page color must match a
						// palette entry to within that rounding.
						if (IsSameColor (selectedPickerColor, colorObjects [j])) {
							selectColor(j);
							isUsingColorPicker = false;
							soundsContr.onColorButtonSelected();
							return;
						}
					}
				}
		}
	}






	// is all touch points inside the page 
	public bool touchesAreInsideThePage() {
		// check all touch points
		for (int i = 1; i <= 2; i++) {
			// Checks only the first two touches. With no touches the method returns true.
			if (Input.touches.Length >= i) { // touch exists
				// convert point
				Vector2 ptReal = Input.touches[i-1].position;
				// Touch y is flipped to GUI space so it can be tested against pageRect.
				ptReal.y = Screen.height-ptReal.y;
				
				if (!pageRect.Contains(ptReal)) { // touch is outside the page
					return false;
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Builds a screen-space GUI rect from background-image pixel coordinates. A width of 0 asks
	/// for the default size of buttonType.
	/// </summary>
	public Rect getButtonPosition(int x, int y, string buttonType, int width = 0, int height = 0) {
		Rect buttonPos = new Rect();
		buttonPos.x = x;
		buttonPos.y = y;
		buttonPos.width = width;
		buttonPos.height = height;
		
		// Defaults apply only when width is 0. A type outside the three listed keeps a zero size
		// and so can never be hit.
		if (buttonPos.width == 0) {
			// set defaults width and height here
			if (buttonType == "palette") {
				buttonPos.width = 60;
				buttonPos.height = 65;
			} else if (buttonType == "color") {
				buttonPos.width = 64;
				buttonPos.height = 64;
			} else if (buttonType == "page_button" || buttonType == "erase" || buttonType == "print_zoom") {
				buttonPos.width = 64;
				buttonPos.height = 60;
			}
		}

		// convert image coordinates to screen coordinates 
		buttonPos.x = appRect.x + buttonPos.x / backgroundTexture.width * appRect.width;
		buttonPos.y = appRect.y + buttonPos.y / backgroundTexture.height * appRect.height;
		buttonPos.width = buttonPos.width / backgroundTexture.width * appRect.width;
		buttonPos.height = buttonPos.height / backgroundTexture.height * appRect.height;
		
		return buttonPos;
	}
	
	
	/// <summary>
	/// Two colors match when their RGB components format to the same three-decimal strings, and
	/// alpha is ignored. For example, 0.0984 and 0.0976 both become "0.098", while 0.0986 becomes
	/// "0.099".
	/// </summary>
	private bool IsSameColor(Color color1, Color color2) {
		string strClr1R = color1.r.ToString("F3");
		string strClr2R = color2.r.ToString("F3");
		string strClr1G = color1.g.ToString("F3");
		string strClr2G = color2.g.ToString("F3");
		string strClr1B = color1.b.ToString("F3");
		string strClr2B = color2.b.ToString("F3");
		
		if (strClr1R == strClr2R && strClr1G == strClr2G && strClr1B == strClr2B) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Only desktop can report the mouse outside the window. On devices the result is always false.
	/// </summary>
	private bool isCursorOutside() {
		if (Settings.isDesktopPlatform ()) {
			if (Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width || Input.mousePosition.y < 0 || Input.mousePosition.y > Screen.height) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Same three-decimal RGB test as IsSameColor, against the currently selected color.
	/// </summary>
	private bool isSelectedColor(Color color1) {
		
		string strClr1R = color1.r.ToString("F3");
		string strClr1G = color1.g.ToString("F3");
		string strClr1B = color1.b.ToString("F3");

		string strClr2R = selectedColorObj.r.ToString("F3");
		string strClr2G = selectedColorObj.g.ToString("F3");
		string strClr2B = selectedColorObj.b.ToString("F3");
		
		if (strClr1R == strClr2R && strClr1G == strClr2G && strClr1B == strClr2B) {
			return true;
		} else {
			return false;
		}
	}	
	
	/// <summary>
	/// True while a popup is open or a fill is running. OnGUI then cancels pending palette and
	/// color presses and shows tool buttons unhighlighted.
	/// </summary>
	public bool mainButtonsDisabled() {
		if (popupUIComp.isPopupVisible() || planeFillComponent.isProcessingFill) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Immediate-mode GUI, which Unity can call more than once per frame. Each pass draws the
	/// background, palettes, colors, tool buttons, page number, zoom controls, popup and cursor in
	/// that order, so later items cover earlier ones.
	/// </summary>
	void OnGUI() {

		GUI.DrawTexture(appRect, backgroundTexture);
		// The current, down and up positions are flipped to GUI space. Their x stays -1 when
		// UtilsUI reports no position, and the checks below rely on that.
		Vector2 ptReal = UtilsUI.getTouchPos();
		ptReal.y = Screen.height-ptReal.y;

		Vector2 ptDownReal = UtilsUI.getTouchPos("down");
		ptDownReal.y = Screen.height-ptDownReal.y;
		
		Vector2 ptUpReal = UtilsUI.getTouchPos("up");
		ptUpReal.y = Screen.height-ptUpReal.y;



		// palette buttons
		for (int i = 0; i < paletteButtons.Length; i++) {
			Texture2D texture;
			// A palette is shown selected if it is active or currently held down.
			if (i == selectedPalette || i == selectedPalette2) {
				texture = paletteSelButtons[i];
			} else {
				texture = paletteButtons[i];
			}
			GUI.DrawTexture(paletteButtonsPosition[i], texture);
			
			// The active palette has no press handling, so pressing it again does nothing.
			if (selectedPalette == i) { // skip active button
				continue;	
			}

			if (mainButtonsDisabled()) {
				selectedPalette2 = -1;
			} else if (paletteButtonsPosition[i].Contains(ptDownReal)) {
				// A press marks the palette as pending. It becomes active only if the release also
				// lands on this same button.
				selectedPalette2 = i;
			} else if (paletteButtonsPosition[i].Contains(ptUpReal) && i == selectedPalette2) {
				// The release on the pending button commits it. The palette's colors and button
				// textures are rebuilt, and selectColor applies the same color index to the new
				// palette.
				selectedPalette = selectedPalette2;
				selectedPalette2 = -1;
				updateColorButtons();
				soundsContr.onColorButtonSelected();
			}
		}
		
		// Any release, or the mouse leaving the window, cancels a pending press. This runs after
		// the loop, so a valid release has already been committed.
		if (ptUpReal.x != -1 || isCursorOutside()) {
			selectedPalette2 = -1;
		}


		// color buttons
		for (int i = 0; i < colorButtons.Length; i++) {
			Texture2D texture;
			if (i == selectedColor || i == selectedColor2) {
				texture = colorSelButtons[i];
			} else {
				texture = colorButtons[i];
			}
			if (texture != null) {
				GUI.DrawTexture(colorButtonsPosition[i], texture);
			}
			
			// Color buttons follow the same press-then-release rule as palettes.
			if (selectedColor == i) {
				continue;
			}
			
			if (mainButtonsDisabled()) {
				selectedColor2 = -1;
			} else if (colorButtonsPosition[i].Contains(ptDownReal)) {
				selectedColor2 = i;
			} else if (colorButtonsPosition[i].Contains(ptUpReal) && i == selectedColor2) {
				selectedColor = selectedColor2;
				selectedColor2 = -1;
				// Picking a color by hand ends eyedropper mode.
				isUsingColorPicker = false;
				selectColor(i);
				soundsContr.onColorButtonSelected();
			}
		}
		
		// Any release or exit from the window clears the pending color press after the commit
		// check.
		if (ptUpReal.x != -1 || isCursorOutside()) {
			selectedColor2 = -1;
		}
		
		// other buttons
		// 0 - prev
		// 1 - next
		// 2 - quit
		// 3 - clear
		// 4 - print
		// 5 - info
		// 6 - help
		// 7 - undo
		// 8 - eyedropper

		//keyboard control
		if (Input.GetKey (KeyCode.UpArrow) || Input.GetKey (KeyCode.LeftArrow)) {
			// Holding a key puts the pointer 3 pixels inside that button's top-left corner, so it
			// is captured and highlighted as if pressed. The action fires on a later pass when
			// ptReal.x reads -1.
			ptReal.x = uiButtonsPosition[0].x + 3;
			ptReal.y = uiButtonsPosition[0].y + 3;
		} else if (Input.GetKey (KeyCode.DownArrow) || Input.GetKey (KeyCode.RightArrow)) {
			ptReal.x = uiButtonsPosition[1].x + 3;
			ptReal.y = uiButtonsPosition[1].y + 3;
		} else if (Input.GetKey (KeyCode.Q)) {
			ptReal.x = uiButtonsPosition[2].x + 3;
			ptReal.y = uiButtonsPosition[2].y + 3;
		} else if (Input.GetKey (KeyCode.I)) {
			ptReal.x = uiButtonsPosition[5].x + 3;
			ptReal.y = uiButtonsPosition[5].y + 3;
		} else if (Input.GetKey (KeyCode.P)) {
			ptReal.x = uiButtonsPosition[4].x + 3;
			ptReal.y = uiButtonsPosition[4].y + 3;
		} else if (Input.GetKey (KeyCode.C)) {
			ptReal.x = uiButtonsPosition[3].x + 3;
			ptReal.y = uiButtonsPosition[3].y + 3;
		}


		// An x of -1 means no pointer is down. The captured button's action runs only if the
		// pointer was still over it, so dragging off a button cancels it.
		if (ptReal.x == -1) { // check mouse/touch release event
			if (selectedUIButtonMouseOver) {
				if (selectedUIButton == 0) {
					previousPage();
				} else if (selectedUIButton == 1) {
					nextPage();
				} else if (selectedUIButton == 2) {
					// Quit is only reachable on desktop, because only there does index 2 get a
					// position and a texture.
					Application.Quit();								
				} else if (selectedUIButton == 3) {
					// erase button
					if (!NothingToClear()) {
						// The clear confirmation opens only if NothingToClear finds a sampled
						// pixel that is not white.
						popupUIComp.showAreYouSureDialog();
					}
				} else if (selectedUIButton == 4) {
					doPrintZoom();
				} else if (selectedUIButton == 5) {
					popupUIComp.showInfoPopup();
				} else if (selectedUIButton == 6) {
					popupUIComp.showHelpPopup();
				} else if (selectedUIButton == 7) {
					// undo
					if (bgComponent.undoIndex >= 0) {
						soundsContr.onClearStarted();
						Undo();

						// Invoke finds the method by its name string, so renaming StopUndoSound
						// silently stops the clear sound from ending.
						Invoke("StopUndoSound", 0.3f);
					}
				} else if (selectedUIButton == 8) {
					// eyedropper
					if (!isUsingColorPicker) {
						// Turning on the eyedropper only sets the flag; the next page tap goes to
						// processColorPickerEvent.
						isUsingColorPicker = true;
						soundsContr.onColorButtonSelected();
					}
				}
			}

			// The capture state is reset after every release, whether or not an action ran.
			selectedUIButton = -1;
			selectedUIButtonMouseOver = false;
			skipUIButtonSelection = false;
		}
		
		
		// Chooses each tool button's texture and updates capture. Once a button is captured, only
		// that one can stay highlighted until release.
		for (int i = 0; i < uiButtonsPosition.Length; i++) {
			// Print has no texture on devices and is skipped entirely.
			if (Settings.isDevicesPlatform () && i == 4) {
				continue;
			}
			Texture2D texture;
			// While disabled, or after a press that began off all buttons, buttons show their
			// normal art except the eyedropper, which shows selected while active.
			if (mainButtonsDisabled () || skipUIButtonSelection) {
				texture = uiButtons [i];
				if (i == 8 && isUsingColorPicker) {
					texture = uiSelButtons [i];
				} else {
					texture = uiButtons [i];
				}
			} else if (selectedUIButton == -1 || selectedUIButton == i) {
				// The first button containing the pointer captures it, unless a fill is running.
				if (uiButtonsPosition [i].Contains (ptReal)
				    && !planeFillComponent.isProcessingFill) {
					texture = uiSelButtons [i];
					selectedUIButton = i;
					selectedUIButtonMouseOver = true;
				} else {
					texture = uiButtons [i];
					// The pointer left the captured button, so its release will not trigger the
					// action.
					if (selectedUIButton == i) {
						selectedUIButtonMouseOver = false;
					}
					if (i == 8) {
						if (isUsingColorPicker) {
							texture = uiSelButtons [i];
						} else {
							texture = uiButtons [i];
						}
					}
				}
			} else {
				texture = uiButtons [i];
				if (i == 8) {
					if (isUsingColorPicker) {
						texture = uiSelButtons [i];
					} else {
						texture = uiButtons [i];
					}
				}
			}

			// The undo button shows its pressed art while undoIndex is -1, which the undo handler
			// treats as nothing to undo.
			if (i == 7 && bgComponent.undoIndex == -1) {
				texture = uiSelButtons [i];
			}

			if (texture != null) {
				GUI.DrawTexture (uiButtonsPosition [i], texture);
			}
		}
		// A press that starts with no button captured sets skipUIButtonSelection. Sliding onto a
		// button then does not capture it until the release resets the flag.
		if (UtilsUI.getTouchState () == "down" && selectedUIButton == -1) {
			skipUIButtonSelection = true;
		}


		// page number
		GUI.DrawTexture(pageNumberPosition, pageNumberTexture);

		// zoom buttons
		pageZoomController.drawGUI (ptReal);

		// popup
		popupUIComp.drawGUI();

		// brush cursor
		cursorControllerComp.drawGUI ();
	}

	/// <summary>
	/// Called by name through Invoke 0.3 seconds after an undo, to end the sound started by
	/// onClearStarted.
	/// </summary>
	private void StopUndoSound() {
		soundsContr.onClearEnded();
	}




	/// <summary>
	/// Index i must be within colorObjects for the current palette. Both the stored color used for
	/// fills and the brush cursor tint are taken from it.
	/// </summary>
	private void selectColor(int i) {
		
		selectedColor = i;
		selectedColorObj = colorObjects[selectedColor];

		// change cursor when select color
		cursorControllerComp.setBrushCursorColor (selectedColorObj);
	}

	
	// print settings

	
	private void doPrintZoom() {

		// Desktop only. It renders the main camera off-screen, copies the visible page area into a
		// texture and passes its pixels to the native doPrintImage. Any exception is caught and
		// ignored, so a failed print shows no message.
		try {

			if (Settings.isDesktopPlatform()) {
				int fullWidth = Screen.width;
				int fullHeight = Screen.height;
				
				Camera cam = Camera.main;
				// The render target matches the screen size, so the scale factors below are all 1
				// and the page rect keeps its pixel size.
				RenderTexture renderTexture = new RenderTexture(fullWidth, fullHeight, 32);
				cam.targetTexture = renderTexture;
				
				int px = (int)(visPageRect.x / Screen.width * fullWidth);
				int py = (int)(visPageRect.y / Screen.height * fullHeight);
				int pwidth = (int)(visPageRect.width / Screen.width * fullWidth);
				int pheight = (int)(visPageRect.height / Screen.height * fullHeight);
				
				// create the texture
				Texture2D tex = new Texture2D( pwidth, pheight, TextureFormat.RGB24, false );
				
				// Renders into renderTexture. ReadPixels then copies from RenderTexture.active,
				// which must be set before the copy.
				cam.Render();
				RenderTexture.active = renderTexture;
				// The copy is into tex's CPU-side pixels. Apply is not needed because the data is
				// only read back with GetPixels.
				tex.ReadPixels(new Rect(px, py, pwidth, pheight), 0, 0);
				cam.targetTexture = null;
				RenderTexture.active = null;
				// The camera target and active render texture are restored before the temporary
				// render texture is destroyed.
				Destroy(renderTexture);

				Color[] pixels = tex.GetPixels();
				// The Color array is pinned so the native code gets a fixed address. The finally
				// block frees the handle even if the native call throws.
				var pixelsHandle = GCHandle.Alloc (pixels, GCHandleType.Pinned);
				Debug.Log ("Send image to printer");
				try {
					doPrintImage (currentPageNumber, pixelsHandle.AddrOfPinnedObject (), pixels.Length, pwidth, pheight);
				} finally {
					pixelsHandle.Free ();
				}
			}

		} catch (System.Exception) {
		}
	}
	/// <summary>
	/// This native function is resolved from the UnityLib32 plugin at the first call. If the
	/// library is missing, the resulting exception is swallowed by doPrintZoom's catch.
	/// </summary>
	[DllImport ("UnityLib32")]
	private static extern void doPrintImage(int pageNum, System.IntPtr imageColors, int imageBytesCount, int imageWidth, int imageHeight);






	// page number
	private void previousPage() {
		print ("prev page");
		// Pages wrap around, so going back from page 1 shows maxPageNumber (26).
		if (currentPageNumber > minPageNumber) {
			setPageNumber(currentPageNumber - 1);
		} else {
			setPageNumber(maxPageNumber);
		}
	}
	
	private void nextPage() {
		print ("next page");
		// Going forward from the last page returns to minPageNumber.
		if (currentPageNumber < maxPageNumber) {
			setPageNumber(currentPageNumber + 1);
		} else {
			setPageNumber(minPageNumber);
		}
	}


















	/// <summary>
	/// Switches all page resources to pageNumber: the number image, line art and filled texture. It
	/// caches the filled pixels for flood fill and then tells bgComponent about the new page.
	/// </summary>
	private void setPageNumber(int pageNumber) {

		float startTime = Time.realtimeSinceStartup ;

		currentPageNumber = pageNumber;
		string strPageNumber = currentPageNumber.ToString();
		// Each previous asset is unloaded before it is replaced, so only one page's textures stay
		// resident.
		Resources.UnloadAsset(pageNumberTexture);
		string strPNum = "00";
		// Left-pads to two digits: page 7 becomes "0" + "7" = "07", and page 12 becomes "12". A
		// three-digit page would make Substring throw.
		strPNum = strPNum.Substring(0, strPNum.Length - strPageNumber.Length);
		strPNum += strPageNumber;
		pageNumberTexture = (Texture2D)Resources.Load("PageNumbers/" + strPNum);
		
		string strPNum2 = "p0000";
		// Same padding to five characters: page 7 becomes "p0007" and page 12 becomes "p0012".
		strPNum2 = strPNum2.Substring(0, strPNum2.Length - strPageNumber.Length);
		strPNum2 += strPageNumber;

		Resources.UnloadAsset(pageAntiAliasedMaterial.mainTexture);
		pageAntiAliasedMaterial.mainTexture = (Texture2D)Resources.Load("Pages/Anti_aliased/" + strPNum2);

		if (filledTexture != null) {
			Resources.UnloadAsset(filledTexture);
		}
		filledTexture = (Texture2D)Resources.Load("Pages/Filled/" + strPNum2);
		// The filled texture's pixels are copied once per page so each flood fill can read them
		// without calling GetPixels again.
		filledTextureColors = filledTexture.GetPixels ();

		// Frees any assets left unreferenced after the swap.
		Resources.UnloadUnusedAssets();

		bgComponent.setPageNumber(pageNumber);

		float endTime = Time.realtimeSinceStartup ;
		float diff = endTime - startTime;

		Debug.Log ("Read page time: " + diff);
	}








	/// <summary>
	/// The normal and selected palette button art, indexed 0 to 7.
	/// </summary>
	private Texture2D[] paletteButtons;
	private Texture2D[] paletteSelButtons;
	
	/// <summary>
	/// Index of the active palette, used by updateColorButtons to pick the colors and the
	/// ColorButtons folder.
	/// </summary>
	private int selectedPalette;
	/// <summary>
	/// Palette held down but not yet released, or -1 for none.
	/// </summary>
	private int selectedPalette2;
	
	/// <summary>
	/// RGB values of the current palette's 28 buttons, indexed like colorButtonsPosition. Rebuilt
	/// by updateColorButtons.
	/// </summary>
	private Color[] colorObjects;
	private Rect[] paletteButtonsPosition;
	
	private Texture2D[] uiButtons;
	private Texture2D[] uiSelButtons;
	private Rect[] uiButtonsPosition;
	/// <summary>
	/// Set when a press starts off every tool button. It blocks capture until the next release.
	/// </summary>
	private bool skipUIButtonSelection;
	/// <summary>
	/// Index of the captured tool button (0 prev, 1 next, 2 quit, 3 clear, 4 print, 5 info, 6 help,
	/// 7 undo, 8 eyedropper), or -1 for none.
	/// </summary>
	private int selectedUIButton;
	/// <summary>
	/// Whether the pointer is still over the captured button. The release action runs only when
	/// this is true.
	/// </summary>
	private bool selectedUIButtonMouseOver = true;
	
	private Texture2D[] zoomInButtons;
	private Texture2D[] zoomOutButtons;

	private Texture2D[] colorButtons;
	private Texture2D[] colorSelButtons;
	/// <summary>
	/// Index of the active color button. It keeps its value across palette changes.
	/// </summary>
	private int selectedColor;
	/// <summary>
	/// Color button held down but not yet released, or -1 for none.
	/// </summary>
	private int selectedColor2 = -1;
	/// <summary>
	/// Fill color passed to the flood fill and compared against tapped pixels.
	/// </summary>
	private Color selectedColorObj = Color.black;
	private Rect[] colorButtonsPosition;


	// page number

	private int currentPageNumber;
	private int minPageNumber;
	private int maxPageNumber;
	private Texture2D pageNumberTexture;
	
	private Rect pageNumberPosition;
	
	private Material pageAntiAliasedMaterial;

	/// <summary>
	/// Filled page texture for the current page, loaded from Pages/Filled and passed to the flood
	/// fill.
	/// </summary>
	private Texture2D filledTexture;
	/// <summary>
	/// Pixels copied from filledTexture once per page.
	/// </summary>
	private Color[] filledTextureColors;

	
	/// <summary>
	/// Undo is delegated to bgComponent, and only when it reports stored page data.
	/// </summary>
	private void Undo() {
		if (bgComponent.pageDataExists()) {
			bgComponent.Undo();
		}
	}

	private bool NothingToClear() {
		// Samples every 10th pixel and reports nothing to clear only if each sample is white at
		// three decimals. An empty array also gives true.
		for (int i = 0; i < bgComponent.pictureColors.Length; i +=10) {
			if (!IsSameColor (bgComponent.pictureColors [i], Color.white)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Loads the colors and button textures for selectedPalette, then reselects the same color
	/// index so the fill color and cursor follow the new palette.
	/// </summary>
	private void updateColorButtons() {
		if (selectedPalette == 0) {
			colorButtons = new Texture2D[28];
			colorSelButtons = new Texture2D[28];
			
			colorObjects = new Color[28];
			
			colorObjects [0] = new Color (0.098f, 0.098f, 0.098f);
			colorObjects [1] = new Color (0.169f, 0.239f, 0.388f);
			colorObjects [2] = new Color (0.255f, 0.325f, 0.192f);
			colorObjects [3] = new Color (0.757f, 0.153f, 0.114f);
			
			colorObjects [4] = new Color (0.220f, 0.318f, 0.518f);
			colorObjects [5] = new Color (0.431f, 0.557f, 0.322f);
			colorObjects [6] = new Color (0.855f, 0.663f, 0.000f);
			colorObjects [7] = new Color (0.533f, 0.376f, 0.651f);
			
			colorObjects [8] = new Color (0.875f, 0.188f, 0.153f);
			colorObjects [9] = new Color (0.318f, 0.447f, 0.718f);
			colorObjects [10] = new Color (0.482f, 0.627f, 0.357f);
			colorObjects [11] = new Color (1.000f, 0.800f, 0.000f);
			
			colorObjects [12] = new Color (0.608f, 0.478f, 0.706f);
			colorObjects [13] = new Color (0.553f, 0.416f, 0.325f);
			colorObjects [14] = new Color (1.000f, 0.494f, 0.396f);
			colorObjects [15] = new Color (0.557f, 0.643f, 0.824f);
			
			colorObjects [16] = new Color (0.584f, 0.706f, 0.478f);
			colorObjects [17] = new Color (0.953f, 0.914f, 0.157f);
			colorObjects [18] = new Color (0.443f, 0.369f, 0.635f);
			colorObjects [19] = new Color (0.706f, 0.569f, 0.478f);
			
			colorObjects [20] = new Color (1.000f, 0.729f, 0.667f);
			colorObjects [21] = new Color (0.729f, 0.784f, 0.894f);
			colorObjects [22] = new Color (0.694f, 0.784f, 0.612f);
			colorObjects [23] = new Color (0.980f, 0.945f, 0.549f);
			
			colorObjects [24] = new Color (0.537f, 0.482f, 0.702f);
			colorObjects [25] = new Color (0.941f, 0.780f, 0.525f);
			colorObjects [26] = new Color (0.549f, 0.557f, 0.549f);
			colorObjects [27] = new Color (0.969f, 0.973f, 0.949f);
		} else if (selectedPalette == 1) {
			colorButtons = new Texture2D[28];
			colorSelButtons = new Texture2D[28];
			
			colorObjects = new Color[28];
			
			colorObjects [0] = new Color (0.125f, 0.125f, 0.133f);
			colorObjects [1] = new Color (0.004f, 0.208f, 0.514f);
			colorObjects [2] = new Color (0.000f, 0.408f, 0.153f);
			colorObjects [3] = new Color (0.804f, 0.129f, 0.043f);
			
			colorObjects [4] = new Color (0.004f, 0.282f, 0.702f);
			colorObjects [5] = new Color (0.000f, 0.596f, 0.224f);
			colorObjects [6] = new Color (1.000f, 0.576f, 0.075f);
			colorObjects [7] = new Color (0.565f, 0.149f, 0.627f);
			
			colorObjects [8] = new Color (0.953f, 0.114f, 0.051f);
			colorObjects [9] = new Color (0.004f, 0.404f, 1.000f);
			colorObjects [10] = new Color (0.000f, 0.706f, 0.267f);
			colorObjects [11] = new Color (1.000f, 0.663f, 0.224f);
			
			colorObjects [12] = new Color (0.749f, 0.188f, 0.816f);
			colorObjects [13] = new Color (0.639f, 0.416f, 0.216f);
			colorObjects [14] = new Color (0.996f, 0.400f, 0.600f);
			colorObjects [15] = new Color (0.349f, 0.608f, 1.000f);
			
			colorObjects [16] = new Color (0.000f, 0.902f, 0.333f);
			colorObjects [17] = new Color (1.000f, 0.992f, 0.192f);
			colorObjects [18] = new Color (0.396f, 0.176f, 0.757f);
			colorObjects [19] = new Color (0.800f, 0.600f, 0.400f);
			
			colorObjects [20] = new Color (1.000f, 0.671f, 0.780f);
			colorObjects [21] = new Color (0.592f, 0.757f, 1.000f);
			colorObjects [22] = new Color (0.114f, 1.000f, 0.447f);
			colorObjects [23] = new Color (1.000f, 0.992f, 0.498f);
			
			colorObjects [24] = new Color (0.533f, 0.388f, 0.867f);
			colorObjects [25] = new Color (1.000f, 0.812f, 0.482f);
			colorObjects [26] = new Color (0.690f, 0.686f, 0.714f);
			colorObjects [27] = new Color (1.000f, 1.000f, 1.000f);
		} else if (selectedPalette == 2) {
			colorButtons = new Texture2D[28];
			colorSelButtons = new Texture2D[28];
			
			// Palettes 2 to 7 write into the existing colorObjects array rather than allocating
			// one, so an earlier call with palette 0 or 1 must have created it; Start does that
			// with palette 1.
			colorObjects [0] = new Color (0.796f, 0.780f, 0.769f);
			colorObjects [1] = new Color (0.627f, 0.702f, 0.855f);
			colorObjects [2] = new Color (0.639f, 0.753f, 0.541f);
			colorObjects [3] = new Color (0.992f, 0.710f, 0.710f);
			
			colorObjects [4] = new Color (0.729f, 0.784f, 0.894f);
			colorObjects [5] = new Color (0.714f, 0.800f, 0.635f);
			colorObjects [6] = new Color (0.996f, 0.847f, 0.675f);
			colorObjects [7] = new Color (0.906f, 0.761f, 0.933f);
			
			colorObjects [8] = new Color (1.000f, 0.796f, 0.796f);
			colorObjects [9] = new Color (0.718f, 0.827f, 0.914f);
			colorObjects [10] = new Color (0.620f, 0.894f, 0.769f);
			colorObjects [11] = new Color (1.000f, 0.902f, 0.788f);
			
			colorObjects [12] = new Color (0.918f, 0.816f, 0.910f);
			colorObjects [13] = new Color (0.882f, 0.765f, 0.671f);
			colorObjects [14] = new Color (1.000f, 0.780f, 0.851f);
			colorObjects [15] = new Color (0.765f, 0.859f, 1.000f);
			
			colorObjects [16] = new Color (0.612f, 0.957f, 0.741f);
			colorObjects [17] = new Color (1.000f, 0.996f, 0.576f);
			colorObjects [18] = new Color (0.788f, 0.725f, 0.945f);
			colorObjects [19] = new Color (0.925f, 0.843f, 0.784f);
			
			colorObjects [20] = new Color (0.984f, 0.812f, 0.871f);
			colorObjects [21] = new Color (0.792f, 0.867f, 0.980f);
			colorObjects [22] = new Color (0.647f, 0.961f, 0.765f);
			colorObjects [23] = new Color (1.000f, 0.996f, 0.702f);
			
			colorObjects [24] = new Color (0.875f, 0.843f, 0.969f);
			colorObjects [25] = new Color (1.000f, 0.906f, 0.757f);
			colorObjects [26] = new Color (0.804f, 0.800f, 0.839f);
			colorObjects [27] = new Color (0.871f, 0.843f, 0.875f);
		} else if (selectedPalette == 3) {
			colorButtons = new Texture2D[28];
			colorSelButtons = new Texture2D[28];
			
			colorObjects [0] = new Color (0.001f, 0.001f, 0.001f);
			colorObjects [1] = new Color (0.318f, 0.318f, 0.318f);
			colorObjects [2] = new Color (0.557f, 0.557f, 0.557f);
			colorObjects [3] = new Color (0.529f, 0.549f, 0.561f);
			
			colorObjects [4] = new Color (0.545f, 0.565f, 0.525f);
			colorObjects [5] = new Color (0.718f, 0.690f, 0.659f);
			colorObjects [6] = new Color (0.788f, 0.753f, 0.733f);
			colorObjects [7] = new Color (0.271f, 0.220f, 0.220f);
			
			colorObjects [8] = new Color (0.325f, 0.224f, 0.161f);
			colorObjects [9] = new Color (0.447f, 0.345f, 0.255f);
			colorObjects [10] = new Color (0.510f, 0.369f, 0.329f);
			colorObjects [11] = new Color (0.475f, 0.420f, 0.282f);
			
			colorObjects [12] = new Color (0.400f, 0.000f, 0.000f);
			colorObjects [13] = new Color (0.447f, 0.188f, 0.145f);
			colorObjects [14] = new Color (0.651f, 0.231f, 0.059f);
			colorObjects [15] = new Color (0.749f, 0.482f, 0.329f);
			
			colorObjects [16] = new Color (0.596f, 0.341f, 0.114f);
			colorObjects [17] = new Color (0.733f, 0.522f, 0.365f);
			colorObjects [18] = new Color (0.733f, 0.553f, 0.016f);
			colorObjects [19] = new Color (0.831f, 0.651f, 0.349f);
			
			colorObjects [20] = new Color (0.725f, 0.592f, 0.404f);
			colorObjects [21] = new Color (0.780f, 0.655f, 0.424f);
			colorObjects [22] = new Color (0.937f, 0.820f, 0.537f);
			colorObjects [23] = new Color (0.929f, 0.725f, 0.541f);
			
			colorObjects [24] = new Color (1.000f, 0.800f, 0.600f);
			colorObjects [25] = new Color (0.922f, 0.659f, 0.553f);
			colorObjects [26] = new Color (0.937f, 0.694f, 0.541f);
			colorObjects [27] = new Color (0.969f, 0.867f, 0.800f);
		} else if (selectedPalette == 4) {
			colorButtons = new Texture2D[28];
			colorSelButtons = new Texture2D[28];
			
			colorObjects [0] = new Color (0.804f, 0.224f, 0.216f);
			colorObjects [1] = new Color (0.867f, 0.004f, 0.247f);
			colorObjects [2] = new Color (0.929f, 0.039f, 0.247f);
			colorObjects [3] = new Color (0.937f, 0.251f, 0.314f);
			
			colorObjects [4] = new Color (1.000f, 0.000f, 0.000f);
			colorObjects [5] = new Color (0.961f, 0.349f, 0.302f);
			colorObjects [6] = new Color (0.973f, 0.573f, 0.525f);
			colorObjects [7] = new Color (0.565f, 0.267f, 0.275f);
			
			colorObjects [8] = new Color (0.663f, 0.165f, 0.278f);
			colorObjects [9] = new Color (0.890f, 0.043f, 0.361f);
			colorObjects [10] = new Color (0.843f, 0.020f, 0.541f);
			colorObjects [11] = new Color (1.000f, 0.004f, 0.706f);
			
			colorObjects [12] = new Color (0.573f, 0.243f, 0.396f);
			colorObjects [13] = new Color (0.608f, 0.161f, 0.404f);
			colorObjects [14] = new Color (0.906f, 0.569f, 0.675f);
			colorObjects [15] = new Color (0.878f, 0.553f, 0.725f);
			
			colorObjects [16] = new Color (0.427f, 0.149f, 0.443f);
			colorObjects [17] = new Color (0.635f, 0.224f, 0.663f);
			colorObjects [18] = new Color (0.851f, 0.416f, 0.878f);
			colorObjects [19] = new Color (0.463f, 0.282f, 0.576f);
			
			colorObjects [20] = new Color (0.792f, 0.604f, 0.792f);
			colorObjects [21] = new Color (0.439f, 0.357f, 0.647f);
			colorObjects [22] = new Color (0.561f, 0.490f, 0.718f);
			colorObjects [23] = new Color (0.647f, 0.510f, 0.792f);
			
			colorObjects [24] = new Color (0.745f, 0.608f, 0.875f);
			colorObjects [25] = new Color (0.286f, 0.196f, 0.549f);
			colorObjects [26] = new Color (0.400f, 0.427f, 0.671f);
			colorObjects [27] = new Color (0.522f, 0.533f, 0.749f);
		} else if (selectedPalette == 5) {
			colorButtons = new Texture2D[28];
			colorSelButtons = new Texture2D[28];
			
			colorObjects [0] = new Color (0.000f, 0.200f, 0.400f);
			colorObjects [1] = new Color (0.000f, 0.196f, 0.533f);
			colorObjects [2] = new Color (0.278f, 0.349f, 0.608f);
			colorObjects [3] = new Color (0.020f, 0.400f, 0.690f);
			
			colorObjects [4] = new Color (0.000f, 0.490f, 0.710f);
			colorObjects [5] = new Color (0.294f, 0.447f, 0.820f);
			colorObjects [6] = new Color (0.416f, 0.576f, 0.937f);
			colorObjects [7] = new Color (0.000f, 0.600f, 1.000f);
			
			colorObjects [8] = new Color (0.004f, 0.671f, 0.902f);
			colorObjects [9] = new Color (0.176f, 0.733f, 0.969f);
			colorObjects [10] = new Color (0.620f, 0.812f, 0.937f);
			colorObjects [11] = new Color (0.745f, 0.925f, 1.000f);
			
			colorObjects [12] = new Color (0.380f, 0.463f, 0.639f);
			colorObjects [13] = new Color (0.451f, 0.525f, 0.694f);
			colorObjects [14] = new Color (0.545f, 0.616f, 0.773f);
			colorObjects [15] = new Color (0.561f, 0.616f, 0.722f);
			
			colorObjects [16] = new Color (0.580f, 0.698f, 0.949f);
			colorObjects [17] = new Color (0.016f, 0.478f, 0.424f);
			colorObjects [18] = new Color (0.239f, 0.659f, 0.580f);
			colorObjects [19] = new Color (0.243f, 0.533f, 0.557f);
			
			colorObjects [20] = new Color (0.286f, 0.616f, 0.643f);
			colorObjects [21] = new Color (0.306f, 0.792f, 0.792f);
			colorObjects [22] = new Color (0.443f, 0.851f, 0.886f);
			colorObjects [23] = new Color (0.349f, 0.643f, 0.624f);
			
			colorObjects [24] = new Color (0.000f, 0.616f, 0.769f);
			colorObjects [25] = new Color (0.220f, 0.675f, 0.773f);
			colorObjects [26] = new Color (0.416f, 0.678f, 0.741f);
			colorObjects [27] = new Color (0.600f, 1.000f, 1.000f);
		} else if (selectedPalette == 6) {
			colorButtons = new Texture2D[28];
			colorSelButtons = new Texture2D[28];
			
			colorObjects [0] = new Color (0.000f, 0.337f, 0.125f);
			colorObjects [1] = new Color (0.000f, 0.400f, 0.000f);
			colorObjects [2] = new Color (0.000f, 0.475f, 0.196f);
			colorObjects [3] = new Color (0.267f, 0.549f, 0.239f);
			
			colorObjects [4] = new Color (0.000f, 0.459f, 0.369f);
			colorObjects [5] = new Color (0.184f, 0.576f, 0.373f);
			colorObjects [6] = new Color (0.004f, 0.639f, 0.408f);
			colorObjects [7] = new Color (0.373f, 0.655f, 0.467f);
			
			colorObjects [8] = new Color (0.000f, 0.800f, 0.600f);
			colorObjects [9] = new Color (0.196f, 0.682f, 0.298f);
			colorObjects [10] = new Color (0.384f, 0.733f, 0.275f);
			colorObjects [11] = new Color (0.451f, 0.753f, 0.267f);
			
			colorObjects [12] = new Color (0.400f, 0.800f, 0.400f);
			colorObjects [13] = new Color (0.486f, 0.557f, 0.369f);
			colorObjects [14] = new Color (0.600f, 0.663f, 0.482f);
			colorObjects [15] = new Color (0.443f, 0.537f, 0.149f);
			
			colorObjects [16] = new Color (0.431f, 0.604f, 0.216f);
			colorObjects [17] = new Color (0.490f, 0.643f, 0.212f);
			colorObjects [18] = new Color (0.588f, 0.733f, 0.357f);
			colorObjects [19] = new Color (0.600f, 0.686f, 0.345f);
			
			colorObjects [20] = new Color (0.725f, 0.796f, 0.251f);
			colorObjects [21] = new Color (0.769f, 0.886f, 0.486f);
			colorObjects [22] = new Color (0.537f, 0.549f, 0.278f);
			colorObjects [23] = new Color (0.600f, 0.600f, 0.200f);
			
			colorObjects [24] = new Color (0.600f, 1.000f, 0.200f);
			colorObjects [25] = new Color (0.761f, 1.000f, 0.161f);
			colorObjects [26] = new Color (0.600f, 1.000f, 0.600f);
			colorObjects [27] = new Color (0.784f, 0.925f, 0.718f);
		} else if (selectedPalette == 7) {
			colorButtons = new Texture2D[28];
			colorSelButtons = new Texture2D[28];
			
			colorObjects [0] = new Color (0.780f, 0.314f, 0.149f);
			colorObjects [1] = new Color (0.906f, 0.361f, 0.192f);
			colorObjects [2] = new Color (0.914f, 0.455f, 0.318f);
			colorObjects [3] = new Color (0.941f, 0.306f, 0.216f);
			
			colorObjects [4] = new Color (0.992f, 0.314f, 0.200f);
			colorObjects [5] = new Color (0.988f, 0.416f, 0.110f);
			colorObjects [6] = new Color (0.969f, 0.463f, 0.145f);
			colorObjects [7] = new Color (0.949f, 0.514f, 0.165f);
			
			colorObjects [8] = new Color (1.000f, 0.627f, 0.192f);
			colorObjects [9] = new Color (1.000f, 0.694f, 0.063f);
			colorObjects [10] = new Color (0.996f, 0.749f, 0.220f);
			colorObjects [11] = new Color (0.918f, 0.725f, 0.212f);
			
			colorObjects [12] = new Color (1.000f, 0.851f, 0.059f);
			colorObjects [13] = new Color (0.996f, 0.882f, 0.243f);
			colorObjects [14] = new Color (0.992f, 0.914f, 0.463f);
			colorObjects [15] = new Color (1.000f, 0.945f, 0.580f);
			
			colorObjects [16] = new Color (0.961f, 0.655f, 0.329f);
			colorObjects [17] = new Color (0.992f, 0.749f, 0.455f);
			colorObjects [18] = new Color (1.000f, 0.600f, 0.400f);
			colorObjects [19] = new Color (1.000f, 0.667f, 0.522f);
			
			colorObjects [20] = new Color (1.000f, 0.753f, 0.592f);
			colorObjects [21] = new Color (1.000f, 1.000f, 0.000f);
			colorObjects [22] = new Color (1.000f, 1.000f, 0.400f);
			colorObjects [23] = new Color (0.910f, 0.922f, 0.125f);
			
			colorObjects [24] = new Color (0.894f, 0.961f, 0.278f);
			colorObjects [25] = new Color (0.863f, 0.996f, 0.298f);
			colorObjects [26] = new Color (0.937f, 1.000f, 0.533f);
			colorObjects [27] = new Color (1.000f, 0.992f, 0.816f);
		} else {
			// Any palette outside 0 to 7 yields no color buttons.
			colorButtons = new Texture2D[0];
			colorSelButtons = new Texture2D[0];
			
			colorObjects = new Color[0];
		}
		
		for (int i = 0; i < colorButtons.Length; i++) {
			// Button names encode palette and index. For example, palette 0, button 5 gives "cb0"
			// + 105 = "cb0105", loaded from ColorButtons/1, and its selected art is "cb0105_sel".
			string strCB = "cb0" +  (100 * (selectedPalette + 1) + i);
			
			colorButtons[i] = (Texture2D)Resources.Load("ColorButtons/" + (selectedPalette + 1) + "/" + strCB);
			strCB += "_sel";
			colorSelButtons[i] = (Texture2D)Resources.Load("ColorButtons/" + (selectedPalette + 1) + "/" + strCB);
		}
		
		// Reapplies the current index so selectedColorObj and the cursor tint take the new
		// palette's value for that slot.
		selectColor(selectedColor);
	}

	/// <summary>
	/// Resources.UnloadUnusedAssets returns an AsyncOperation, which this method ignores, so the
	/// unloading may finish after the method returns.
	/// </summary>
	void UnloadUnusedAssets() {
		Resources.UnloadUnusedAssets ();
	}
}
