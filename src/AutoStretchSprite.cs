using UnityEngine;

/// <summary>
/// Scales a sprite so it covers the whole orthographic main camera view.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class AutoStretchSprite : MonoBehaviour {

    public bool KeepAspectRatio = true;
    public bool ExecuteOnUpdate = true;

	// Use this for initialization
	void Start () {
        Resize(KeepAspectRatio);
    }
	
	/// <summary>
	/// Runs on the physics tick, so it resizes at the fixed step rate and not every frame.
	/// </summary>
	void FixedUpdate () {
        if (ExecuteOnUpdate)
        {
            Resize(KeepAspectRatio);
        }
    }



    private void Resize(bool keepAspect = false)
    {
        var renderer = GetComponent<SpriteRenderer>();
        //scale must be set to 1 in order to work correctly
        this.transform.localScale = new Vector3(1, 1, 1);         
        //calculate sprite's world size
        float width;
        width = renderer.sprite.bounds.size.x;
        float height = renderer.sprite.bounds.size.y;
        //calculate screen's world size
        var totalheight = Camera.main.orthographicSize * 2;
        var totalwidth = totalheight / Screen.height * Screen.width;
        //apply new scale
        var scale = Mathf.Max(totalwidth / width, totalheight / height);
        this.transform.localScale = keepAspect ? Vector3.one * scale : new Vector3(totalwidth / width, totalheight / height, 1);
    }
}
