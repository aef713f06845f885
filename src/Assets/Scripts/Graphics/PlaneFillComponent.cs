/*
 * Runs a radial reveal on the PlaneFill mesh. doErase or setFillTexture loads a texture and mask
 * centre into the fill material, then Update grows the shader's _MaskRadius each frame until it
 * passes maxRadius. The growth per frame depends on an average frame rate that Update measures
 * once while idle. When the reveal ends, the matching sound callback fires, and after a short
 * Invoke delay onAnimationFinished notifies the background and reloads a fresh fill material.
 */
using UnityEngine;

public class PlaneFillComponent : MonoBehaviour {

	private GameObject planeFill;
	private MeshRenderer planeFillMesh;
	private SoundsController soundsContr;
	private float currentMaskRadius;
	private float maxRadius;
	private bool doRadialAnimation;
	/// <summary>
	/// True from the start of a fill or erase until onAnimationFinished clears it.
	/// </summary>
	public bool isProcessingFill;
	public bool isErasing;
	
	private float timeA;
	int frames_counter = 0;
	private float average_fps = 0;
	int frames_skip = 5;
	float fps_checkingtime = 1.0f;
	
	// Use this for initialization
	void Start () {
		planeFill = GameObject.Find ("PlaneFill");
		planeFillMesh = planeFill.GetComponent<MeshRenderer>();
		GameObject objSoundsController = GameObject.Find("cbook_sound");
		soundsContr = objSoundsController.GetComponent<SoundsController>();
	}
	
	// Update is called once per frame
	void Update () {
		if (doRadialAnimation) {
			float animationDuration = 0f;
			if (Settings.isDevicesPlatform ()) {
				if (isErasing) {
					animationDuration = 2.5f;
				} else {
					animationDuration = 3.5f;
				}
			} else {
				if (isErasing) {
					animationDuration = 2.5f;
				} else {
					animationDuration = 3.5f;
				}
			}
			// The step makes the radius grow by 1 every animationDuration seconds: at 60 fps and
			// 3.5 s, each frame adds about 0.0048. If average_fps is still 0, the step is infinite
			// and the animation ends on its first frame.
			currentMaskRadius += 1f / (average_fps * animationDuration);
			planeFillMesh.material.SetFloat("_MaskRadius", currentMaskRadius);

			if (currentMaskRadius > maxRadius) {
				doRadialAnimation = false;
				if (isErasing) {
					soundsContr.onClearEnded ();
				} else {
					soundsContr.onFloodFillEnded ();
				}
				Invoke ("onAnimationFinished", 0.05f);
			}
		} else {
			//  FPS
			if( average_fps <= 0 )
			{
				// Skips the first five idle frames, then counts frames over fps_checkingtime
				// seconds. Once average_fps is positive, this block never runs again.
				if( frames_skip > 0 )
				{
					--frames_skip;
				}
				else
				{
					if( timeA == 0 )
					{
						timeA = Time.realtimeSinceStartup;
					}
					else
					{
						if( Time.realtimeSinceStartup - timeA <= fps_checkingtime )
						{
							frames_counter++;
						}
						else
						{
							average_fps = frames_counter / fps_checkingtime;
						}
					}
				}
			}
		}
	}

	public void doErase (Texture2D emptyTexture) {
		Debug.Log ("Started erasing...");
		isProcessingFill = true;
		isErasing = true;

		float maskCenterX = 0.5f;
		// Scales the centre's Y by the page aspect so that maxRadius reaches the corner: a
		// 1024x768 page gives Y 0.375 and maxRadius 0.625.
		float maskCenterY = maskCenterX * ((float)Settings.pageHeight / (float)Settings.pageWidth);
		maxRadius = Mathf.Sqrt( Mathf.Pow(maskCenterX, 2) + Mathf.Pow(maskCenterY, 2) );
		currentMaskRadius = 0f;

		planeFillMesh.material.mainTexture = emptyTexture;
		planeFillMesh.material.SetColor("_MainTexAreaColor", Color.white);
		planeFillMesh.material.SetColor("_FillColor", Color.white);
		planeFillMesh.material.SetFloat("_MaskX", maskCenterX);
		planeFillMesh.material.SetFloat("_MaskY", maskCenterY);
		planeFillMesh.material.SetFloat("_MaskRadius", currentMaskRadius);
		doRadialAnimation = true;
		soundsContr.onClearStarted ();
	}

	public void setFillTexture (Texture2D filledTexture, Color filledTextureAreaColor, Color fillColor,
	                            float maskX, float maskY, float maxMaskRadius) {
		isProcessingFill = true;

		maxRadius = maxMaskRadius;
		currentMaskRadius = 0f;

		planeFillMesh.material.mainTexture = filledTexture;
		planeFillMesh.material.SetFloat("_MainTexWidth", filledTexture.width);
		planeFillMesh.material.SetFloat("_MainTexHeight", filledTexture.height);
		planeFillMesh.material.SetColor("_MainTexAreaColor", filledTextureAreaColor);
		planeFillMesh.material.SetColor("_FillColor", fillColor);
		planeFillMesh.material.SetFloat("_MaskX", maskX);
		planeFillMesh.material.SetFloat("_MaskY", maskY);
		planeFillMesh.material.SetFloat("_MaskRadius", currentMaskRadius);
		doRadialAnimation = true;
		soundsContr.onFloodFillStarted ();
	}

	private void onAnimationFinished () {
		Debug.Log ("Radial animation done");
		GameObject planeBackground				= GameObject.Find("PlaneBackground");
		BackgroundComponent backgroundComponent	= planeBackground.GetComponent<BackgroundComponent>();
		// Passes isErasing before the flag is cleared below, so the background learns which kind
		// of animation ended.
		backgroundComponent.onFillAnimationFinished(isErasing);

		// Reloading the material from Resources drops every mask and colour value set for this
		// run.
		planeFillMesh.material	= Resources.Load<Material>("Materials/FillMaterial");
		planeFillMesh.material.SetFloat("_MaskRadius", 0f);
		Texture2D empty = Resources.Load<Texture2D>("Pages/empty");
		planeFillMesh.material.mainTexture = empty;
		isProcessingFill = false;
		isErasing = false;
	}
}
