/*
 * Recolours a clicked area of the page: every pixel whose colour exactly matches the clicked
 * pixel's colour is set to the fill colour in the background component's picture array, after undo
 * data is recorded. During the scan it finds the matching pixel farthest from the click. It then
 * scales both points to page-width units and passes the old colour, fill colour, click position
 * and that distance to the PlaneFill component. Start must run first, because it caches that
 * component.
 */
using System;
using UnityEngine;

public struct Point
{
  public short x;
  public short y;

  public Point(short aX, short aY)
  {
    x = aX;
    y = aY;
  }

  /// <summary>
  /// The int values are cast to short, so coordinates outside -32768..32767 wrap around.
  /// </summary>
  public Point(int aX, int aY) : this((short)aX, (short)aY) { }
}

public class TextureFloodFill : MonoBehaviour {
  private PlaneFillComponent planeFillComponent;

  void Start () {
    GameObject objPlaneFill = GameObject.Find("PlaneFill");
    planeFillComponent = objPlaneFill.GetComponent<PlaneFillComponent>();
  }

  public bool isAllowedFill(Texture2D antiAliasedTexture, int mouseX, int mouseY) {
    // Fill is refused where the anti-aliased texture is nearly opaque (alpha above 0.9). Any lower
    // alpha allows it.
    if (antiAliasedTexture.GetPixel(mouseX, mouseY).a > 0.9) {
      return false;
    }
    return true;
  }

  public void doFloodFillFromPoint(Texture2D sourceTex, Texture2D filledTexture, Color[] filledTextureColors, int mouseX, int mouseY, Color fillColor ) {
    float time = Time.realtimeSinceStartup;

    // background image
    GameObject objPlaneBackground = GameObject.Find("PlaneBackground");
    BackgroundComponent bc = objPlaneBackground.GetComponent<BackgroundComponent>();
    // This is called before pictureColors is changed below.
    bc.AddUndoData();

    // Colours are stored row by row: index = x + y * pageWidth. For example, (3, 2) on a 100-wide
    // page is index 203.
    Color oldColor = filledTextureColors[mouseX + (mouseY * Settings.pageWidth)];

    Vector2 refPoint = new Vector2(mouseX, mouseY);

    Vector2 maximumDistancePoint = new Vector2(mouseX, mouseY);

    float maximumDistance = 0; // To find the most distant point to the color origin
    Vector2 actualPoint = new Vector2(mouseX, mouseY);
    float actualDistance = 0;
	  // The scan covers the whole page, not only the connected area, so separate regions with
	  // exactly the same RGBA are recoloured too.
	  for (int i=0; i<Settings.pageHeight; ++i) {
      int rowStart = i*Settings.pageWidth;

      actualPoint.y = i;

      for (int j=0; j<Settings.pageWidth; ++j) {
        Color col = filledTextureColors[j + rowStart];
        if (col.r == oldColor.r && col.g == oldColor.g && col.b == oldColor.b && col.a == oldColor.a) {
          actualPoint.x = j;

          // Mathf.Abs gives a cheap distance estimate so Vector2.Distance is only computed when needed
          if ((Mathf.Abs(actualPoint.x - refPoint.x) + Mathf.Abs(actualPoint.y - refPoint.y)) > maximumDistance) { 
            // The skip above is exact because Manhattan distance is never below Euclidean
            // distance, so a skipped pixel could not exceed the maximum.
            actualDistance = Vector2.Distance(actualPoint, refPoint);
            if (actualDistance > maximumDistance) {
              maximumDistance = actualDistance;
              maximumDistancePoint = actualPoint;
            }
          }

          bc.pictureColors[j + rowStart] = fillColor;
        }
      }
    }

    float mouseXFormatted = (float)mouseX / (float)Settings.pageWidth;
    // Both axes end up divided by pageWidth (y/height*height/width = y/width), which keeps the
    // aspect ratio. For example, on a 200x100 page, (100, 50) becomes (0.5, 0.25).
    float mouseYFormatted = (float)mouseY / (float)Settings.pageHeight * ((float)Settings.pageHeight / (float)Settings.pageWidth);
    Vector2 mouseVec = new Vector2( mouseXFormatted, mouseYFormatted );
    float maximumDistanceXFormatted = maximumDistancePoint.x / Settings.pageWidth;
    float maximumDistanceYFormatted = maximumDistancePoint.y / Settings.pageHeight * ((float)Settings.pageHeight / (float)Settings.pageWidth);
    Vector2 maximumDistanceVec = new Vector2( maximumDistanceXFormatted, maximumDistanceYFormatted );
    float dist = Vector2.Distance(mouseVec, maximumDistanceVec);

    planeFillComponent.setFillTexture(filledTexture, oldColor, fillColor, mouseXFormatted, mouseYFormatted, dist);

    float time2 = Time.realtimeSinceStartup;
    float fillTime = time2 - time;
    Debug.Log("Fill time: " + fillTime);
  }

  private int getXFromString(ref string str) {
    int index = str.IndexOf("_");
    // For "12_34" this returns 12. Without an underscore, IndexOf gives -1 and Substring throws.
    return int.Parse(str.Substring(0, index));
  }

  private int getYFromString(ref string str) {
    int index = str.IndexOf("_");
    // For "12_34" this returns 34.
    return int.Parse(str.Substring(index + 1));
  }

  private string coordsToString(int x, int y) {
    return x + "_" + y;
  }

  private void divideTextureFillAreas(Texture2D sourceTex) {
  }
}
