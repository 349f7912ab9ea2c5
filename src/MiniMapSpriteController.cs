/*
 * Renders one top-down snapshot of the level into a render texture shown on a RawImage. Each frame
 * it then rolls and re-pivots that image so the main camera's position sits at its center. Start
 * publishes the instance through inst, which markers read for the image scale.
 */
using UnityEngine;
using UnityEngine.UI;
public class MiniMapSpriteController : MonoBehaviour
{
	private RenderTexture miniMapTexture;


    public Color backColor = new Color(0, 0.5f, 0, 1f);
    
	private Transform mainCamTransform;

	private RectTransform imageRect;

	private float miniMapSize = 500f;
    public Vector3 snapshotOffset=Vector3.zero;
    // Texture quality 0 - 128, 1 - 256, 2 - 512, 3 - 1024
	[Range(0, 3)]
	public int textureQuality = 1;

	public static MiniMapSpriteController inst;

	public RectTransform ImageRect{

		get{
			return imageRect;
		}
	}
	private void Start(){
		if (Camera.main)
		{

			mainCamTransform = Camera.main.transform;

		}
		imageRect = GetComponent<RectTransform>();
		GameObject miniMapCamGo =  new GameObject("camMiniMap");

		Camera cam = miniMapCamGo.AddComponent<Camera>();
		cam.backgroundColor = backColor;
		cam.clearFlags = CameraClearFlags.SolidColor;
		// Stays at 512 only if textureQuality is outside 0 to 3.
		int size = 512;
		switch (textureQuality)
		{

			case 0:
				size = 128;
				break;
			case 1:
				size = 256;
				break;
			case 2:
				size = 512;
				break;
			case 3:
				size = 1024;
				break;

		}

		miniMapTexture = new RenderTexture(size, size, 1);
		// The snapshot camera sits 200 units above the offset, looking straight down.
		miniMapCamGo.transform.position = Vector3.up*200+snapshotOffset;
		miniMapCamGo.transform.forward = Vector3.down;

		GetComponent<RawImage>().texture = miniMapTexture;

		// Set camera's ortho size to be the same as the minimap's image.
		// This is needed so that the camera can fit the whole level in its orthographic view.
		cam.orthographic = true;
		cam.orthographicSize = imageRect.rect.width / 2;
		cam.targetTexture = miniMapTexture;
		cam.Render();
	 

		// After one manual Render the camera is disabled, so the texture stays a static snapshot.
		miniMapCamGo.SetActive(false);

		// Store minimap's size inside a variable. This will be needed when resizing the image overlay
		// along the X or Z axis (only one of the image dimensions can be modified directly, the other one scales accordingly).
		miniMapSize = cam.orthographicSize * 2;
		// Set last, so markers see inst only after imageRect is assigned.
		inst=this;
	}

	void LateUpdate()
	{

		// rotate minimap with camera

		if (mainCamTransform == null)
		{

			if (Camera.main)
			{

				mainCamTransform = Camera.main.transform;

			}
			else
			{

				return;

			}

		}

		if (mainCamTransform == null)
		{

			return;

		}
		// The pivot then shifts by position over miniMapSize: a camera 100 units east of the
		// offset on a 500-wide map moves the pivot's x to 0.7.
		imageRect.eulerAngles = new Vector3(0, 0, mainCamTransform.eulerAngles.y);

		// Offset minimap image so it matches with center of camera.
		imageRect.pivot = new Vector2(0.5f + (mainCamTransform.position.x-snapshotOffset.x) / miniMapSize, 0.5f + (mainCamTransform.position.z-snapshotOffset.z) / miniMapSize);
	
    }
}
