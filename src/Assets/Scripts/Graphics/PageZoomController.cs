/*
 * Moves and scales the main orthographic camera over a page on touch devices. A two-finger pinch
 * zooms around the pinch midpoint, a one-finger drag pans, and an on-screen button starts an
 * animated zoom to the world origin. Callers drive handleEvents, drawGUI and updateGUIPos, and
 * Update advances the animation each frame; every camera position written here first passes
 * through checkCameraPosition. Pinch and drag are skipped while a popup is visible or an animation
 * runs. Start must run first on devices, because the other methods use the components and textures
 * it fetches.
 */
using UnityEngine;

public class PageZoomController : MonoBehaviour {

	// Component references
	private AppUI appUIComp;
	private PopupUI popupUIComp;
	private GameObject backgroundObj;

	// Zoom button state
	private bool zoomInButton; // zooms IN when true, zooms OUT when false.
	/// <summary>
	/// Index 0 is the normal icon and index 1 the pressed icon, as drawGUI picks them.
	/// </summary>
	private Texture2D[] zoomInButtons;
	private Texture2D[] zoomOutButtons;
	private Rect zoomButtonPosition;
	/// <summary>
	/// Set when a press lands on the button; a release only triggers the zoom while both this and
	/// the mouse-over flag are still true.
	/// </summary>
	private bool selectedUIButton;
	private bool selectedUIButtonMouseOver;
	/// <summary>
	/// Set when a press begins off the button, so sliding onto it cannot select it before the
	/// release clears this flag.
	/// </summary>
	private bool skipUIButtonSelection;

	// Zoom animation
	private bool doZoomAnimation;
	/// <summary>
	/// Uses realtimeSinceStartup, so the animation ignores Time.timeScale.
	/// </summary>
	private float zoomAnimStartTime;
	private Vector3 zoomAnimCameraStartPos;
	private float zoomAnimCameraStartOSize;
	private Vector3 zoomAnimCameraEndPos;
	private float zoomAnimCameraEndOSize;

	// Zoom and page scroll in/out events
	private Vector2 zoomStartPosition = Vector2.zero;
	/// <summary>
	/// True from the first frame with two touches until no touches remain, so the pinch anchor
	/// below is captured only once per gesture.
	/// </summary>
	private bool zoomMode;
	private float zoomTouchesStartDistance;
	private Vector3 cameraStartPosition;
	private float cameraStartOrthographicSize;
	/// <summary>
	/// World point under the pinch midpoint when the gesture began.
	/// </summary>
	private Vector2 zoomTarget;
	/// <summary>
	/// Fraction of the view width from the camera center to zoomTarget; keeping it fixed as the
	/// view resizes keeps the target under the same screen point.
	/// </summary>
	private float zoomXValue;
	private float zoomYValue;

	// Page scrolling (moving)
	private bool pageScrollMode;
	private Vector2 psTouchStartPosition;
	private Vector3 psCameraStartPosition;
	/// <summary>
	/// Anchors the drag at the first Moved phase, not at touch-down.
	/// </summary>
	private bool psTouchMoved;

	// Use this for initialization
	private void Start () {

		// On other platforms nothing is loaded, and the device-only methods below do nothing.
		if (Settings.isDevicesPlatform ()) {
			appUIComp		= GetComponent<AppUI>();
			popupUIComp		= GetComponent<PopupUI>();

			backgroundObj	= GameObject.Find("PlaneBackground");
			zoomInButton	= true;
			zoomInButtons		= new Texture2D[2];
			zoomInButtons[0]	= Resources.Load<Texture2D>("OtherButtons/zoom/Zoom_In_UP");
			zoomInButtons[1]	= Resources.Load<Texture2D>("OtherButtons/zoom/Zoom_In_DOWN");
			zoomOutButtons		= new Texture2D[2];
			zoomOutButtons[0]	= Resources.Load<Texture2D>("OtherButtons/zoom/Zoom_Out_UP");
			zoomOutButtons[1]	= Resources.Load<Texture2D>("OtherButtons/zoom/Zoom_Out_DOWN");
			zoomButtonPosition = new Rect();
		}
	}

	// This function is used to update UI GUI elements positions.
	public void updateGUIPos ()
	{
		if (Settings.isDevicesPlatform ()) {
			// drawGUI both draws and hit-tests with this rect; until this runs it is an empty
			// Rect, which contains no point.
			zoomButtonPosition		= appUIComp.getButtonPosition(447, 15, "print_zoom", 0, 0);
		}
	}

	// Update is called once per frame
	private void Update () {

		if (doZoomAnimation) {
			// Eased progress with a fast start and slow finish: at half the duration
			// atan(1.115)/1.15 is about 0.73, and at the full duration atan(2.23)/1.15 is about
			// 0.9993.
			float progress = Mathf.Atan( (Time.realtimeSinceStartup - zoomAnimStartTime) / Settings.zoomAnimDuration * 2.23f );
			progress /= 1.15f;
			// Snaps to exactly 1 so the animation ends on the target size and position.
			if (progress > 0.999)
				progress = 1f;

			Vector3 camPos = new Vector3();
			camPos.x = Mathf.Lerp(zoomAnimCameraStartPos.x, zoomAnimCameraEndPos.x, progress);
			camPos.y = Mathf.Lerp(zoomAnimCameraStartPos.y, zoomAnimCameraEndPos.y, progress);
			camPos.z = zoomAnimCameraStartPos.z;
			float camOSize = Mathf.Lerp(zoomAnimCameraStartOSize, zoomAnimCameraEndOSize, progress);

			// Clamped every frame because the allowed positions change as the size changes.
			camPos = checkCameraPosition(camPos, camOSize);
			Camera.main.transform.position = camPos;
			Camera.main.orthographicSize = camOSize;

			// The frame that passes the duration has already applied progress 1, so stopping here
			// leaves the camera on its end values.
			if (Time.realtimeSinceStartup > zoomAnimStartTime + Settings.zoomAnimDuration) {
				doZoomAnimation = false;
			}
		}
	}

	// This function is used to draw GUI elements related to zoom.
	public void drawGUI (Vector2 touchPos)
	{
		if (Settings.isDevicesPlatform ()) {
			Texture2D zoomButton;
			Texture2D[] zoomButtons;
			if (zoomInButton) {
				zoomButtons = zoomInButtons;
			} else {
				zoomButtons = zoomOutButtons;
			}

			// An x of -1 is how the caller reports a release.
			if (touchPos.x == -1) {
				// User released the mouse/finger
				if (selectedUIButton && selectedUIButtonMouseOver) {
					if (zoomInButton) {
						doZoomIn();
					} else {
						doZoomOut();
					}
					// After zooming in, the button offers zoom out, and the reverse.
					zoomInButton = !zoomInButton;
				}
				selectedUIButton = false;
				selectedUIButtonMouseOver = false;
				skipUIButtonSelection = false;
			}
			// While disabled, or while a press that began off the button is held, only the normal
			// icon is shown and nothing is selected.
			if (appUIComp.mainButtonsDisabled () || skipUIButtonSelection) {
				zoomButton = zoomButtons[0];
			} else if (zoomButtonPosition.Contains(touchPos)) {
				zoomButton = zoomButtons[1];
				selectedUIButton = true;
				selectedUIButtonMouseOver = true;
			} else {
				zoomButton = zoomButtons[0];
				// Sliding off keeps the selection but clears mouse-over, so releasing outside
				// cancels the zoom.
				selectedUIButtonMouseOver = false;
			}

			if (UtilsUI.getTouchState() == "down" && selectedUIButton == false) {
				skipUIButtonSelection = true;
			}

			GUI.DrawTexture(zoomButtonPosition, zoomButton);
		}
	}

	// If a zoom animation is being done, this function returns true.
	public bool isDoingZoomAnimation ()
	{
		return doZoomAnimation;
	}

	// Returns true if the Zoom or Page Scroll function is being used.
	public bool isWorking ()
	{
		return (doZoomAnimation || zoomMode || pageScrollMode);
	}

	// Sets variables to do a manual zoom in.
	private void doZoomIn ()
	{
		zoomAnimStartTime			= Time.realtimeSinceStartup;
		zoomAnimCameraStartPos		= Camera.main.transform.position;
		zoomAnimCameraStartOSize	= Camera.main.orthographicSize;
		// The end position is the origin; Update clamps it against the page limits while
		// animating.
		zoomAnimCameraEndPos		= new Vector3(0f, 0f, zoomAnimCameraStartPos.z);
		// A quarter of the maximum, floored at the minimum: a maximum of 8 gives 2, or the minimum
		// if that is larger.
		zoomAnimCameraEndOSize		= appUIComp.getCameraMaxOrthographicSize() / 4f;
		if (zoomAnimCameraEndOSize < Settings.cameraMinOrthographicSize)
			zoomAnimCameraEndOSize = Settings.cameraMinOrthographicSize;
		doZoomAnimation			= true;
	}
	
	// Sets variables to do a manual zoom out.
	private void doZoomOut ()
	{
		zoomAnimStartTime			= Time.realtimeSinceStartup;
		zoomAnimCameraStartPos		= Camera.main.transform.position;
		zoomAnimCameraStartOSize	= Camera.main.orthographicSize;
		zoomAnimCameraEndPos		= new Vector3(0f, 0f, zoomAnimCameraStartPos.z);
		zoomAnimCameraEndOSize		= appUIComp.getCameraMaxOrthographicSize();
		doZoomAnimation			= true;
	}

	// Called externally, this function is used to detect touch events used in Zoom or Page Scroll functions.
	public void handleEvents ()
	{
		// Pinch needs exactly two touches and scroll exactly one, so at most one of them moves the
		// camera in a frame.
		processPinchZoomEvent();
		processPageScrollEvent();
	}

	// This function checks if the specified camera transform position is out of the page limits, and returns
	// a vector with the valid position inside the page limits.
	private Vector3 checkCameraPosition (Vector3 cameraPosition, float cameraOrthographicSize)
	{
		Rect pageRect = appUIComp.getPageRect();
		float viewHeight = cameraOrthographicSize * 2f;
		float viewWidth = viewHeight * ((float)Screen.width / (float)Screen.height);

		// Converts the pixel margins between the page rect and each screen edge into world units,
		// reading pageRect.y as the distance from the top. A screen 1000 px high with y = 100 and
		// viewHeight 10 gives viewTop 1.
		float viewTop			= (pageRect.y)									/ Screen.height * viewHeight;
		float viewBottom		= (Screen.height - pageRect.y - pageRect.height)	/ Screen.height * viewHeight;
		float viewRight			= (Screen.width - pageRect.x - pageRect.width)	/ Screen.width * viewWidth;
		float viewLeft			= (pageRect.x)									/ Screen.width * viewWidth;
		
		// Unity's default plane mesh is 10 units across, so half its width is 5 times the scale;
		// localScale.z gives the vertical extent.
		float backgroundRight	= backgroundObj.transform.localScale.x * 5f;
		float backgroundTop		= backgroundObj.transform.localScale.z * 5f;
		float backgroundLeft	= -backgroundObj.transform.localScale.x * 5f;
		float backgroundBottom	= -backgroundObj.transform.localScale.z * 5f;
		
		// Each check shifts the camera so the page edge, not the screen edge, meets the background
		// edge. If the view is taller than the background, the bottom check runs last and wins.
		if (cameraPosition.y + (viewHeight / 2f) - viewTop > backgroundTop) {
			cameraPosition.y = backgroundTop - ( (viewHeight / 2f) - viewTop );
		}
		if (cameraPosition.y - (viewHeight / 2f) + viewBottom < backgroundBottom) {
			cameraPosition.y = backgroundBottom - ( (-viewHeight / 2f) + viewBottom );
		}
		if (cameraPosition.x + (viewWidth / 2f) - viewRight > backgroundRight) {
			cameraPosition.x = backgroundRight - ( (viewWidth / 2f) - viewRight );
		}
		if (cameraPosition.x - (viewWidth / 2f) + viewLeft < backgroundLeft) {
			cameraPosition.x = backgroundLeft - ( (-viewWidth / 2f) + viewLeft );
		}
		return cameraPosition;
	}

	// Checks if an Zoom In/Out event is being done, and zooms in/out the camera accordingly.
	private void processPinchZoomEvent ()
	{
		if (Settings.isDevicesPlatform ()) {
			if (popupUIComp.isPopupVisible () || doZoomAnimation)
				return;

			// Any touch count other than two leaves the camera untouched here.
			if (Input.touches.Length == 2 && appUIComp.touchesAreInsideThePage()) {
				float viewHeight, viewWidth;
				if (zoomMode == false) {
					zoomMode			= true;
					zoomStartPosition	= (Input.touches[0].position + Input.touches[1].position) / 2f;

					viewHeight	= Camera.main.orthographicSize * 2f;
					viewWidth		= viewHeight * ((float)Screen.width / (float)Screen.height);
					zoomTarget			= new Vector2();
					// Maps the midpoint from pixels to world units relative to the camera center.
					zoomTarget.x		= Camera.main.transform.position.x + ((zoomStartPosition.x / Screen.width - 0.5f) * viewWidth);
					zoomTarget.y		= Camera.main.transform.position.y + ((zoomStartPosition.y / Screen.height - 0.5f) * viewHeight);
					zoomXValue			= (zoomTarget.x - Camera.main.transform.position.x) / viewWidth;
					zoomYValue			= (zoomTarget.y - Camera.main.transform.position.y) / viewHeight;

					zoomTouchesStartDistance	= Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
					cameraStartPosition			= Camera.main.transform.position;
					cameraStartOrthographicSize	= Camera.main.orthographicSize;
				}

				float maxZoomOSize			= appUIComp.getCameraMaxOrthographicSize();
				float currentDistance		= Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				// Size scales inversely with finger spread: a start size of 5 with fingers going
				// from 200 to 400 px apart gives 2.5 before clamping.
				float newCameraOSize		= cameraStartOrthographicSize * (zoomTouchesStartDistance / currentDistance);
				if (newCameraOSize > maxZoomOSize) {
					newCameraOSize = maxZoomOSize;
				} else if (newCameraOSize < Settings.cameraMinOrthographicSize) {
					newCameraOSize = Settings.cameraMinOrthographicSize;
				}

				viewHeight			= newCameraOSize * 2f;
				viewWidth				= viewHeight * ((float)Screen.width / (float)Screen.height);
				Vector2 centerPosition		= (Input.touches[0].position + Input.touches[1].position) / 2f;
				// Negated so the content follows the fingers as the midpoint moves.
				float dragXOffset			= -(centerPosition.x - zoomStartPosition.x);
				float worldXOffset			= dragXOffset / Screen.width * viewWidth;
				float dragYOffset			= -(centerPosition.y - zoomStartPosition.y);
				float worldYOffset			= dragYOffset / Screen.height * viewHeight;

				Vector3 camPos = new Vector3();
				// Re-centers so zoomTarget keeps the same fractional offset in the new, smaller or
				// larger view.
				camPos.x = zoomTarget.x - zoomXValue * viewWidth;
				camPos.y = zoomTarget.y - zoomYValue * viewHeight;
				camPos.z = cameraStartPosition.z;
				camPos.x += worldXOffset;
				camPos.y += worldYOffset;
				camPos = checkCameraPosition(camPos, newCameraOSize);

				Camera.main.transform.position = camPos;
				Camera.main.orthographicSize = newCameraOSize;

				// At the maximum size the button offers zoom in; at any smaller size it offers
				// zoom out.
				if (newCameraOSize >= appUIComp.getCameraMaxOrthographicSize()) {
					zoomInButton = true;
				} else {
					zoomInButton = false;
				}
			}
			// Lifting one of two fingers keeps zoomMode true; it resets only when all touches end.
			if (Input.touches.Length == 0) {
				zoomMode = false;
			}
		}
	}

	// Checks if the user is moving his finger/mouse the page, and moves the page accordingly.
	private void processPageScrollEvent ()
	{
		if (Settings.isDevicesPlatform ()) {
			if (popupUIComp.isPopupVisible () || doZoomAnimation)
				return;

			if (Input.touches.Length == 1 && appUIComp.touchesAreInsideThePage()) {
				// The start point and camera position are taken at the first movement of this
				// touch.
				if (Input.touches[0].phase == TouchPhase.Moved && psTouchMoved == false) {
					psTouchMoved		= true;
					psTouchStartPosition= Input.touches[0].position;
					psCameraStartPosition = Camera.main.transform.position;
				}
				Vector2 touchPosition		= Input.touches[0].position;
				// Movement of up to 6 pixels from the start does not pan, so taps do not shift the
				// page.
				if (Input.touches[0].phase == TouchPhase.Moved &&
				    Vector2.Distance(touchPosition, psTouchStartPosition) > 6f) {
					pageScrollMode = true;
					float viewHeight	= Camera.main.orthographicSize * 2f;
					float viewWidth		= viewHeight * ((float)Screen.width / (float)Screen.height);
					Vector2 newPosition	= Input.touches[0].position;
					float dragXOffset	= -(newPosition.x - psTouchStartPosition.x);
					float dragYOffset	= -(newPosition.y - psTouchStartPosition.y);
					// Pixels to world units: on a 1000 px wide screen with viewWidth 10, a 100 px
					// drag to the right moves the camera 1 unit left.
					float worldXOffset	= dragXOffset / Screen.width * viewWidth;
					float worldYOffset	= dragYOffset / Screen.height * viewHeight;

					Vector3 camPos = new Vector3(psCameraStartPosition.x, psCameraStartPosition.y, psCameraStartPosition.z);
					camPos.x += worldXOffset;
					camPos.y += worldYOffset;
					camPos = checkCameraPosition(camPos, Camera.main.orthographicSize);
					Camera.main.transform.position = camPos;
				}
			}
			// Clears the drag state only once no finger remains, ready for the next gesture.
			if (Input.touches.Length == 0) {
				pageScrollMode	= false;
				psTouchMoved	= false;
			}
		}
	}
}
