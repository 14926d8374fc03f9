/*
 * Holds the capture texture array that the video manager replaces per batch; the context menu
 * fills it with maxScreensShots textures of the set size and format.
 */
using UnityEngine;


public class ScrrensShotsHolder : MonoBehaviour {


	[HideInInspector]
	public Texture2D[] screenshots;
	public TextureFormat txtrFormat    = TextureFormat.RGB24;
	public int resWidth         = 1920;
	public int resHeight        = 1080;
	public int maxScreensShots  = 300;

	[ContextMenu ("Prepare ScreenShots array ")]

	void PrepareScreenShots() {
		screenshots = new Texture2D[maxScreensShots];
		for (int i = 0; i < maxScreensShots; i++) {
			screenshots[i] = new Texture2D(resWidth, resHeight, txtrFormat, false);
		}
	}
}
