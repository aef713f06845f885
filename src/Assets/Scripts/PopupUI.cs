/*
 * Draws and drives a set of modal popups: a title screen, about, help, info menu, music/SFX
 * options, an are-you-sure dialog and a save-complete notice. Each popup is a full texture with
 * buttons drawn through immediate-mode GUI. updateGUIPos scales every layout from the
 * Settings.appWidth x appHeight reference space into the on-screen app rectangle, so it has to run
 * before drawGUI; until then all rects are zero. drawGUI, which uses GUI.DrawTexture and so
 * belongs in an OnGUI pass, shows only the highest-priority visible popup. Across calls it tracks
 * press, drag-off and release through selectedUIButton and selectedUIButtonMouseOver, and runs the
 * button's action on release. Saving is started through SavePageImage, and a success event from it
 * or from ScreenshotManager replaces the info menu with the save-complete notice.
 */
using UnityEngine;

public class PopupUI : MonoBehaviour
{	
	private Texture2D titleScreenTexture;
	private Rect titleScreenRect;
	/// <summary>
	/// Starts true, so the title screen is the first popup drawn and hides every other popup until
	/// its start button is released.
	/// </summary>
	private bool titleScreenVisible = true;

	private bool aboutDialogVisible;
	private Texture2D aboutDialogTexture;
	private Rect aboutDialogRect;


	private bool helpDialogVisible;
	private Texture2D helpDialogTexture;
	private Rect helpDialogRect;

	private bool infoDialogVisible;
	private Texture2D infoDialogTexture;
	private Rect infoDialogRect;

	private bool musicDialogVisible;
	private Texture2D musicDialogTexture;
	private Rect musicDialogRect;

	private bool quitDialogVisible;
	private Texture2D quitDialogTexture;
	private Rect quitDialogRect;

	private bool savedDialogVisible;
	private Texture2D savedDialogTexture_mobile;
	private Texture2D savedDialogTexture_desktop;
	private Rect savedDialogRect;

	/// <summary>
	/// Normal and pressed textures, 8 slots each; the slots do not line up with button ids: buttons
	/// 9, 10, 11 and 12 borrow slots 1, 5, 6 and 7, and buttons 5 to 8 use no slot.
	/// </summary>
	private Texture2D[] uiButtons;
	private Texture2D[] uiSelButtons;
	/// <summary>
	/// Screen rects for the 13 button ids, built by updateGUIPos; the index is the same id stored
	/// in selectedUIButton.
	/// </summary>
	public Rect[] uiButtonsPosition;
	/// <summary>
	/// When set, the drawing loop shows each button in its normal texture without hit-testing; the
	/// release branch clears it.
	/// </summary>
	private bool skipUIButtonSelection;

	/// <summary>
	/// -1 means no button has captured the current touch; otherwise it holds the id of the button
	/// the touch grabbed.
	/// </summary>
	public int selectedUIButton;
	/// <summary>
	/// Whether the pointer is still over the captured button; the release action runs only while
	/// this is true, so dragging off a button cancels it.
	/// </summary>
	private bool selectedUIButtonMouseOver = true;

	private BackgroundComponent bgComponent;
	private PlaneFillComponent planeFillComponent;

	/// <summary>
	/// Stored in Options.dat through PlayerPrefsToFile and defaulting to on when unset; every read
	/// goes to that store, and drawGUI reads it for each toggle on each call.
	/// </summary>
	private bool MusicOn
	{
		get
		{
			return PlayerPrefsToFile.GetBool("MusicOn", true, "Options.dat");
		}
		set
		{
			PlayerPrefsToFile.SetBool("MusicOn", value, "Options.dat");
		}
	}

	private bool SFXOn
	{
		get
		{
			return PlayerPrefsToFile.GetBool("SFXOn", true, "Options.dat");
		}
		set
		{
			PlayerPrefsToFile.SetBool("SFXOn", value, "Options.dat");
		}
	}

	//------------------------------------------------------------------\\

	public bool isPopupVisible()
	{
		// True while any popup flag is set, the title screen included.
		return titleScreenVisible ||
			   aboutDialogVisible ||
			   helpDialogVisible ||
			   infoDialogVisible ||
			   musicDialogVisible ||
			   quitDialogVisible ||
			   savedDialogVisible;
	}

	public void showAboutPopup()
	{
		aboutDialogVisible = true;
	}

	public void showHelpPopup()
	{
		helpDialogVisible = true;
	}

	public void showInfoPopup()
	{
		infoDialogVisible = true;
	}

	public void showAreYouSureDialog()
	{
		quitDialogVisible = true;
	}

	public void showSavedPopup()
	{
		// drawGUI checks info before saved, so info has to be cleared or the save-complete notice
		// would never be the popup drawn.
		infoDialogVisible = false;
		savedDialogVisible = true;
	}

	//--------------------------------------------------------------------\\

	// Use this for initialization
	void Start()
	{	
		// Textures are loaded by Resources path; with the `as` cast, a missing asset leaves the
		// field null.
		titleScreenTexture = Resources.Load("Popups/Title Screen") as Texture2D;
		aboutDialogTexture = Resources.Load("Popups/About_dialog") as Texture2D;
		helpDialogTexture = Resources.Load("Popups/Help_dialog") as Texture2D;
		infoDialogTexture = Resources.Load("Popups/Info_dialog") as Texture2D;
		musicDialogTexture = Resources.Load("Popups/Music_dialog") as Texture2D;
		quitDialogTexture = Resources.Load("Popups/AreYouSure_dialog") as Texture2D;
		savedDialogTexture_mobile = Resources.Load("Popups/SaveComplete_mobile_dialog") as Texture2D;
		savedDialogTexture_desktop = Resources.Load("Popups/SaveComplete_PC_dialog") as Texture2D;

		uiButtons = new Texture2D[8];
		uiButtons[0] = Resources.Load("PopupsButtons/ok_up") as Texture2D;
		uiButtons[1] = Resources.Load("PopupsButtons/ok_up_about") as Texture2D;
		uiButtons[2] = Resources.Load("PopupsButtons/about_up") as Texture2D;
		uiButtons[3] = Resources.Load("PopupsButtons/music_up") as Texture2D;
		uiButtons[4] = Resources.Load("PopupsButtons/save_up") as Texture2D;
		uiButtons[5] = Resources.Load("PopupsButtons/yes_up") as Texture2D;
		uiButtons[6] = Resources.Load("PopupsButtons/no_up") as Texture2D;
		// Slot 7 loads the same texture as slot 1; button 9 uses slot 1 and button 12 uses slot 7.
		uiButtons[7] = Resources.Load("PopupsButtons/ok_up_about") as Texture2D;

		uiSelButtons = new Texture2D[8];
		uiSelButtons[0] = Resources.Load("PopupsButtons/ok_dn") as Texture2D;
		uiSelButtons[1] = Resources.Load("PopupsButtons/ok_dn_about") as Texture2D;
		uiSelButtons[2] = Resources.Load("PopupsButtons/about_dn") as Texture2D;
		uiSelButtons[3] = Resources.Load("PopupsButtons/music_dn") as Texture2D;
		uiSelButtons[4] = Resources.Load("PopupsButtons/save_dn") as Texture2D;
		uiSelButtons[5] = Resources.Load("PopupsButtons/yes_dn") as Texture2D;
		uiSelButtons[6] = Resources.Load("PopupsButtons/no_dn") as Texture2D;
		uiSelButtons[7] = Resources.Load("PopupsButtons/ok_dn_about") as Texture2D;

		// One rect per button id, all zero until updateGUIPos fills them.
		uiButtonsPosition = new Rect[13];

		//defaul values, handled in drawGUI
		selectedUIButton = -1;
		selectedUIButtonMouseOver = true;

		// Both objects are looked up by name, so the scene must contain PlaneBackground and
		// PlaneFill; otherwise GetComponent is called on null and Start throws.
		var backGroundPlane = GameObject.Find("PlaneBackground");
		bgComponent = backGroundPlane.GetComponent<BackgroundComponent>();

		var planeFillObject = GameObject.Find("PlaneFill");
		planeFillComponent = planeFillObject.GetComponent<PlaneFillComponent>();
	}

	void OnEnable()
	{
		// Both save paths report success here; OnDisable removes the same two handlers so a
		// disabled instance no longer opens the notice.
		ScreenshotManager.onSuccess += OnImageSavingSuccess;
		SavePageImage.onSuccess += OnImageSavingSuccess;

	}

	void OnDisable()
	{
		ScreenshotManager.onSuccess -= OnImageSavingSuccess;
		SavePageImage.onSuccess -= OnImageSavingSuccess;

	}


	void OnImageSavingError(string err)
	{
		Debug.Log(string.Format("ERROR {0}", err));
	}

	void OnImageSavingSuccess(string msg)
	{
		Debug.Log(string.Format("Success {0}", msg));

		// Hides the info menu and shows the save-complete notice.
		showSavedPopup();
	}

	public void updateGUIPos(Rect appRect)
	{
		//title screen
		   titleScreenRect = new Rect();
		   // The title screen fills the whole app rectangle; the dialogs below start in reference
		   // coordinates and are scaled afterwards.
		   titleScreenRect.x = appRect.x;
		   titleScreenRect.y = appRect.y;
		   titleScreenRect.width = appRect.width;
		   titleScreenRect.height = appRect.height;
		 
		   //about dialog
		   aboutDialogRect = new Rect();
		   aboutDialogRect.x = 256;
		   aboutDialogRect.y = 128;
		   aboutDialogRect.width = 512;
		   aboutDialogRect.height = 512;
		 
		   //help dialog
		   helpDialogRect = new Rect();
		   helpDialogRect.x = 256;
		   helpDialogRect.y = 128;
		   helpDialogRect.width = 512;
		   helpDialogRect.height = 512;
		 
		   //info dialog
		   infoDialogRect = new Rect();
		   infoDialogRect.x = 256;
		   infoDialogRect.y = 128;
		   infoDialogRect.width = 512;
		   infoDialogRect.height = 512;

		   //music dialog
		   musicDialogRect = new Rect();
		   musicDialogRect.x = 256;
		   musicDialogRect.y = 128;
		   musicDialogRect.width = 512;
		   musicDialogRect.height = 512;

		   //quit dialog
		   quitDialogRect = new Rect();
		   quitDialogRect.x = 256;
		   // The quit and saved dialogs are shorter, at y 221 with height 326 in reference space,
		   // instead of the 128/512 used by the others.
		   quitDialogRect.y = 221;
		   quitDialogRect.width = 512;
		   quitDialogRect.height = 326;

		   //saved dialog
		   savedDialogRect = new Rect();
		   savedDialogRect.x = 256;
		   savedDialogRect.y = 221;
		   savedDialogRect.width = 512;
		   savedDialogRect.height = 326;
		 
		   //####################################
		   //update ui positions
		   aboutDialogRect.x = appRect.x + (aboutDialogRect.x / Settings.appWidth) * appRect.width;
		   aboutDialogRect.y = appRect.y + (aboutDialogRect.y / Settings.appHeight) * appRect.height;
		   aboutDialogRect.width = (aboutDialogRect.width / Settings.appWidth) * appRect.width;
		   aboutDialogRect.height = (aboutDialogRect.height / Settings.appHeight) * appRect.height;
		 
		   helpDialogRect.x = appRect.x + (helpDialogRect.x / Settings.appWidth) * appRect.width;
		   helpDialogRect.y = appRect.y + (helpDialogRect.y / Settings.appHeight) * appRect.height;
		   helpDialogRect.width = (helpDialogRect.width / Settings.appWidth) * appRect.width;
		   helpDialogRect.height = (helpDialogRect.height / Settings.appHeight) * appRect.height;
		 
		   infoDialogRect.x = appRect.x + (infoDialogRect.x / Settings.appWidth) * appRect.width;
		   infoDialogRect.y = appRect.y + (infoDialogRect.y / Settings.appHeight) * appRect.height;
		   infoDialogRect.width = (infoDialogRect.width / Settings.appWidth) * appRect.width;
		   infoDialogRect.height = (infoDialogRect.height / Settings.appHeight) * appRect.height;

		   musicDialogRect.x = appRect.x + (musicDialogRect.x / Settings.appWidth) * appRect.width;
		   musicDialogRect.y = appRect.y + (musicDialogRect.y / Settings.appHeight) * appRect.height;
		   musicDialogRect.width = (musicDialogRect.width / Settings.appWidth) * appRect.width;
		   musicDialogRect.height = (musicDialogRect.height / Settings.appHeight) * appRect.height;
		 
		   quitDialogRect.x = appRect.x + (quitDialogRect.x / Settings.appWidth) * appRect.width;
		   quitDialogRect.y = appRect.y + (quitDialogRect.y / Settings.appHeight) * appRect.height;
		   quitDialogRect.width = (quitDialogRect.width / Settings.appWidth) * appRect.width;
		   quitDialogRect.height = (quitDialogRect.height / Settings.appHeight) * appRect.height;
		 
		   //saved dialog
		   savedDialogRect.x = appRect.x + (savedDialogRect.x / Settings.appWidth) * appRect.width;
		   savedDialogRect.y = appRect.y + (savedDialogRect.y / Settings.appHeight) * appRect.height;
		   savedDialogRect.width = (savedDialogRect.width / Settings.appWidth) * appRect.width;
		   savedDialogRect.height = (savedDialogRect.height / Settings.appHeight) * appRect.height;
		 
		   //####################################
		   //update buttons
		   uiButtonsPosition[0] = getButtonPosition(appRect, 450, 665, 123, 70); //start
		   uiButtonsPosition[1] = getButtonPosition(appRect, 450, 543, 128, 70); //ok
		 
		   uiButtonsPosition[2] = getButtonPosition(appRect, 384, 224, 256, 70); //info->about
		   uiButtonsPosition[3] = getButtonPosition(appRect, 384, 313, 256, 70); //info->music
		   uiButtonsPosition[4] = getButtonPosition(appRect, 384, 404, 256, 70); //info->save

		   uiButtonsPosition[5] = getButtonPosition(appRect, 381, 274, 39, 39); //music on
		   uiButtonsPosition[6] = getButtonPosition(appRect, 431, 274, 39, 39); //music off
		   uiButtonsPosition[7] = getButtonPosition(appRect, 381, 325, 39, 39); //sfx on
		   uiButtonsPosition[8] = getButtonPosition(appRect, 431, 325, 39, 39); //sfx off

		   uiButtonsPosition[9] = getButtonPosition(appRect, 450, 543, 128, 70); //about ok 
		   uiButtonsPosition[10] = getButtonPosition(appRect, 381, 458, 128, 70); //quit - yes     
		   uiButtonsPosition[11] = getButtonPosition(appRect, 511, 458, 128, 70); //quit - no     
		   uiButtonsPosition[12] = getButtonPosition(appRect, 450, 442, 128, 70); //save - OK
	}

	/// <summary>
	/// Applies the same reference-to-appRect mapping as the dialog rects. The ints are stored into
	/// float fields before dividing, so for (450,665,123,70) with appRect (100,0,2048,1536) the
	/// result is (1000,1330,246,140).
	/// </summary>
	private Rect getButtonPosition(Rect appRect, int x, int y, int width, int height)
	{
		Rect rect;

		rect = new Rect();
		rect.x = x;
		rect.y = y;
		rect.width = width;
		rect.height = height;

		rect.x = appRect.x + (rect.x / Settings.appWidth) * appRect.width;
		rect.y = appRect.y + (rect.y / Settings.appHeight) * appRect.height;
		rect.width = (rect.width / Settings.appWidth) * appRect.width;
		rect.height = (rect.height / Settings.appHeight) * appRect.height;
		
		   return rect;
   	}

	//------------------------------------------------------------------
	
	public void drawGUI()
	{
		// -1 means no popup is visible; the keyboard shortcut and the button loop are then
		// skipped.
		int uiButtonIterStart = -1;
		int uiButtonIterEnd = -1;
		
		// Priority order is title, about, help, info, music, quit, saved; only the first visible
		// popup is drawn and given buttons on each call.
		if(titleScreenVisible)
		{
		  GUI.DrawTexture(titleScreenRect, titleScreenTexture);

		  uiButtonIterStart = 0;
		  uiButtonIterEnd = 0;
		}

		else if(aboutDialogVisible)
		{
		   GUI.DrawTexture(aboutDialogRect, aboutDialogTexture);

		   uiButtonIterStart = 1;
		   uiButtonIterEnd = 1;
		}

		else if(helpDialogVisible)
		{
		   GUI.DrawTexture(helpDialogRect, helpDialogTexture);

		   uiButtonIterStart = 1;
		   uiButtonIterEnd = 1;
		}

		else if(infoDialogVisible)
		{
		   GUI.DrawTexture(infoDialogRect, infoDialogTexture);

		   // The info range 1 to 4 includes the shared OK button 1 ahead of the three menu
		   // entries.
		   uiButtonIterStart = 1;
		   uiButtonIterEnd = 4;
		}

		else if(musicDialogVisible)
		{
		   GUI.DrawTexture(musicDialogRect, musicDialogTexture);

		   // The music range 5 to 9 ends with button 9, that dialog's OK.
		   uiButtonIterStart = 5;
		   uiButtonIterEnd = 9;
		}

		else if(quitDialogVisible)
		{
		   GUI.DrawTexture(quitDialogRect, quitDialogTexture);

		   uiButtonIterStart = 10;
		   uiButtonIterEnd = 11;
		}

		else if(savedDialogVisible)
		{
			// Android and iPhone get the mobile notice texture; every other platform gets the
			// desktop one.
			if( Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer )
			{	
				GUI.DrawTexture(savedDialogRect, savedDialogTexture_mobile);
			}
			else
			{
				GUI.DrawTexture(savedDialogRect, savedDialogTexture_desktop);
			}

			uiButtonIterStart = 12;
			uiButtonIterEnd = 12;
		}

		Vector2 touchPos = UtilsUI.getTouchPos(null);

        // GUI rects measure y down from the top, while the touch position is flipped from the
        // input convention; with Screen.height 768, a touch y of 100 becomes 668.
        touchPos.y = Screen.height - touchPos.y;

		if(uiButtonIterStart != -1)
		{
			//it's shortcut
			if(Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Space))
			{
				// While Return or Space is held, the touch is placed 3 pixels inside the first
				// button of the range, so that button is captured and fires through the release
				// branch once touchPos.x reads -1. That first button is 0 on the title screen, 1
				// on about, help and info, 5 (music on) on the music dialog, 10 (yes) on quit and
				// 12 on saved.
				touchPos.x = uiButtonsPosition[uiButtonIterStart].x + 3;
				touchPos.y = uiButtonsPosition[uiButtonIterStart].y + 3;
			}
		}

		// An x of -1 is handled as the release state: the captured button's action runs only if
		// the pointer was still over it, and the capture state is then reset.
		if(touchPos.x == -1) //should we check for mouse up
		{
			if(selectedUIButtonMouseOver)
			{
				if(selectedUIButton == 0)
				{
					titleScreenVisible = false;
				}
				//ok
				else if(selectedUIButton == 1 || selectedUIButton == 9 || selectedUIButton == 12)
		        {
		           // Any OK button closes every popup except the title screen and the quit dialog.
		           aboutDialogVisible = false; //ok from about
		           helpDialogVisible = false;
		           infoDialogVisible = false;
		           musicDialogVisible = false;
		           savedDialogVisible = false;
		        }

		        //about
		        else if(selectedUIButton == 2)
		        {
		          // The about and music entries replace the info menu with their own dialog.
		          infoDialogVisible = false;
		          aboutDialogVisible = true;
		        }

		        //music
		        else if(selectedUIButton == 3)
		        {
		          infoDialogVisible = false;
		          musicDialogVisible = true;
		        }

		        //save
		        else if(selectedUIButton == 4)
		        {
		        	// isSaving keeps button 4 drawn pressed until SavePageImage clears it. The
		        	// info menu stays up until the success event swaps in the saved notice.
		        	SavePageImage.Instance.isSaving = true;
		        	CursorController.Instance.lastInputOnTouch = Input.mousePosition;
		        	SavePageImage.Instance.SaveLevelImage();
		        	
		        }

		        //toggle music
		        else if(selectedUIButton == 5)
		        {
		        	// Buttons 5/6 and 7/8 work as radio pairs, setting the stored flag on or off
		        	// rather than toggling it.
		        	MusicOn = true;
		        }

		        //toggle music
		        else if(selectedUIButton == 6)
		        {
		        	MusicOn = false;
		        }

		        //toggle sfx
		        else if(selectedUIButton == 7)
		        {
		        	SFXOn = true;
		        }

		        //toggle sfx
		        else if(selectedUIButton == 8)
		        {
		        	SFXOn = false;
		        }

		        //yes - quit dialog
		        else if(selectedUIButton == 10)
		        {
		          // Yes closes the dialog and, only when page data exists, deletes the background
		          // history and erases the fill with the Pages/empty texture; nothing here ends
		          // the application.
		          quitDialogVisible = false;
		          
		          if(bgComponent.pageDataExists())
		          {
		          	bgComponent.DeleteHistory();
		        
			        Texture2D emptyTexture = Resources.Load("Pages/empty") as Texture2D;
			        planeFillComponent.doErase(emptyTexture);
		          }
		        }
		        //no - quit dialog
		        else if(selectedUIButton == 11)
		        {
		          quitDialogVisible = false;
		        }
			}

			// This reset runs on every release-state call, including ones where no button was
			// captured.
			selectedUIButton = -1;
			selectedUIButtonMouseOver = false;
			skipUIButtonSelection = false;
		}
		
		// Declared outside the loop; each branch below assigns it before the draw at the end of
		// the iteration.
		Texture2D textureCurrentButtonMouseDown = null;

		if(uiButtonIterStart != -1)
		{
			for(int i=uiButtonIterStart; i<=uiButtonIterEnd; ++i)
			{
				if(skipUIButtonSelection)
				{
					textureCurrentButtonMouseDown = uiButtons[i];
				}
				else if(selectedUIButton == -1 || selectedUIButton == i)
			    {
			    	// With nothing captured, any button in the range can take the touch, including
			    	// one the touch slides onto later. Once a button is captured, the others only
			    	// draw their normal texture until release.
			    	if(uiButtonsPosition[i].Contains(touchPos))
			    	{
			    		// Buttons 5 to 8 get no texture here; the toggle section below assigns
			    		// theirs.
			    		if(i < 5 || i == 9 || i == 10 || i == 11 || i == 12) //x buttons doesnt have texture
			    		{
			    			// Ids 9 to 12 map to texture slots 1, 5, 6 and 7; ids 0 to 4 use their
			    			// own slot.
			    			if(i == 9) //ok from about screen
			    			{
			    				textureCurrentButtonMouseDown = uiSelButtons[1];
			    			}
			    			else if(i == 10) //quit->yes
			    			{
			    				textureCurrentButtonMouseDown = uiSelButtons[5];
			    			}
			    			else if(i == 11) //quit->no
			    			{
			    				textureCurrentButtonMouseDown = uiSelButtons[6];
			    			}
			    			else if(i == 12) //ok from saved screen
			    			{
			    				textureCurrentButtonMouseDown = uiSelButtons[7];
			    			}
			    			else
			    			{
			    				textureCurrentButtonMouseDown = uiSelButtons[i];
			    			}
			    		}

			    		// Captures the button, or re-marks the pointer as over it after a drag
			    		// back on.
			    		selectedUIButton = i;
			    		selectedUIButtonMouseOver = true;
			    	}
			    	else
			    	{
			    		//move to the next state (mouse up), but for ones if the cursor is still over it then skip move to mousedn
			    		//this is reset after mouse up
			    	
				    	if(i < 5 || i == 9 || i == 10 || i == 11 || i == 12) //x buttons doesnt have texture
				    	{
				    		if(i == 9) //ok from about screen
			    			{
			    				textureCurrentButtonMouseDown = uiButtons[1];
			    			}
			    			else if(i == 10) //quit->yes
			    			{
			    				textureCurrentButtonMouseDown = uiButtons[5];
			    			}
			    			else if(i == 11) //quit->no
			    			{
			    				textureCurrentButtonMouseDown = uiButtons[6];
			    			}
			    			else if(i == 12) //ok from saved screen
			    			{
			    				textureCurrentButtonMouseDown = uiButtons[7];
			    			}
			    			else
			    			{
			    				textureCurrentButtonMouseDown = uiButtons[i];
			    			}	
				    	}

				    	// Dragging off the captured button clears the over flag so release does
				    	// nothing; moving back onto it sets the flag again through the branch
				    	// above.
				    	if(selectedUIButton == i)
				    	{
				    		selectedUIButtonMouseOver = false;
				    	}
			    	}
			    } 
			    else
				{
			    	// Another button holds the capture, so this one draws unpressed whatever the
			    	// touch position.
			    	if(i < 5 || i == 9 || i == 10 || i == 11 || i == 12) //x buttons doesnt have texture
			    	{
			    		if(i == 9) //ok from about screen
		    			{
		    				textureCurrentButtonMouseDown = uiButtons[1];
		    			}
		    			else if(i == 10) //quit->yes
		    			{
		    				textureCurrentButtonMouseDown = uiButtons[5];
		    			}
		    			else if(i == 11) //quit->no
		    			{
		    				textureCurrentButtonMouseDown = uiButtons[6];
		    			}
		    			else if(i == 12) //ok from saved screen
		    			{
		    				textureCurrentButtonMouseDown = uiButtons[7];
		    			}
		    			else
		    			{
		    				textureCurrentButtonMouseDown = uiButtons[i];
		    			}	
			    	}
			    }

			    //show state for toggle buttons
			    if(i == 4)
				{
					// For the whole time isSaving is true, the save entry's texture follows the
					// flag rather than the hit test.
					if(SavePageImage.Instance.isSaving)
					{
						textureCurrentButtonMouseDown = uiSelButtons[4];
					}
				    else
				    {
				    	textureCurrentButtonMouseDown = uiButtons[4]; 
				    }		
				}
				//Music toggle
				else if(i == 5)
				{
					// Button 5 shows music_dot2 when music is on, and button 6 shows it when music
					// is off, so the dot marks the current choice. Both textures are loaded on
					// every call.
					if(MusicOn){
						textureCurrentButtonMouseDown = Resources.Load("PopupsButtons/music_dot2") as Texture2D;
					}
					else{
						textureCurrentButtonMouseDown = Resources.Load("PopupsButtons/music_!dot2") as Texture2D;
					}			
				}

				else if(i == 6)
				{
					if(MusicOn){
						textureCurrentButtonMouseDown = Resources.Load("PopupsButtons/music_!dot2") as Texture2D;
					}
					else{
						textureCurrentButtonMouseDown = Resources.Load("PopupsButtons/music_dot2") as Texture2D;
					}			
				}

				//sfx toggle
				else if(i == 7)
				{
					// SFX buttons 7 and 8 use the same two textures under the same rule, driven by
					// SFXOn.
					if(SFXOn){
						textureCurrentButtonMouseDown = Resources.Load("PopupsButtons/music_dot2") as Texture2D;
					}
					else{
						textureCurrentButtonMouseDown = Resources.Load("PopupsButtons/music_!dot2") as Texture2D;
					}			
				}

				else if(i == 8)
				{
					if(SFXOn){
						textureCurrentButtonMouseDown = Resources.Load("PopupsButtons/music_!dot2") as Texture2D;
					}
					else{
						textureCurrentButtonMouseDown = Resources.Load("PopupsButtons/music_dot2") as Texture2D;
					}			
				}

				//show the button
				GUI.DrawTexture(uiButtonsPosition[i], textureCurrentButtonMouseDown);
			}
		}
	}
}
