using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the backslash key and the context menu work without playing.
/// </summary>
[ExecuteInEditMode]
public class TakeScreenshot : MonoBehaviour
{

	/// <summary>
	/// The index restarts at zero each session, so earlier files with the same name get
	/// overwritten.
	/// </summary>
	int screenshotIndex = 0;
	public int supersize=4;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

		if (Input.GetKeyDown(KeyCode.Backslash))
		{
			Take();
		}
	}

	[ContextMenu("Take screenshot")]
	public void Take()
	{
		// supersize multiplies resolution: 4 turns a 1920x1080 screen into 7680x4320.
		Application.CaptureScreenshot("Screenshot_" + screenshotIndex++ +".png",supersize);
		Debug.Log("Screenshot saved: Screenshot_" + (screenshotIndex - 1));
	}

}
