/*
 * Scrolls a layer horizontally at the player's horizontal speed and, when looping, recycles its
 * child sprites into an endless background. Start collects the children that have a Renderer and
 * orders them by x. It scales the leftmost MSprite to cover MApplication's world view area, gives
 * every part that scale, and lines the parts up edge to edge. Update moves the layer, and the
 * BackCamera if linked, on each frame. It also moves any part that has left that camera's view to
 * the right of the last part, rotating the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScrollingScript : MonoBehaviour
{
    public Vector2 speed = new Vector2(10, 10);
    public Vector2 direction = new Vector2(0, 1);
    public bool isLinkedToCamera = false;
    public bool isLooping = false;

    private List<Transform> backgroundPart;

    // Use this for initialization
    public virtual void Start()
    {
        if (isLooping)
        {
            // Only children with a Renderer take part, and they are sorted left to right so index
            // 0 is the leftmost tile.
            backgroundPart = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.GetComponent<Renderer> () != null)
                {
                    backgroundPart.Add(child);
                }
            }
            backgroundPart = backgroundPart.OrderBy(t => t.position.x).ToList();
            
			#region Background
			// Requires at least one child with a Renderer, and that child must carry an MSprite.
			var firstBackground = backgroundPart [0].GetComponent<MSprite> ();
			// scaled by X and Y to prevent size override
			firstBackground.scaleY = firstBackground.scaleX = 1f;
			// scaled to match World View Area
			var bgScale = Mathf.Max (MApplication.instance.worldViewArea.width / firstBackground.width, MApplication.instance.worldViewArea.height / firstBackground.height);
			// The larger of the two ratios makes the sprite cover the whole area in both
			// directions; e.g. an area of 20x10 and a sprite of 10x10 give scale 2, so the sprite
			// becomes 20x20.
			firstBackground.scaleY = firstBackground.scaleX = bgScale;
			// centered position
			firstBackground.x = MApplication.instance.worldViewArea.x + MApplication.instance.worldViewArea.width * 0.5f;
			firstBackground.y = MApplication.instance.worldViewArea.y + MApplication.instance.worldViewArea.height * 0.5f;
			firstBackground.alpha = 1f;

			for (int i = 0; i < backgroundPart.Count; i++) {
				var partSprite = backgroundPart[i].GetComponent<MSprite>();
				var bgScl = backgroundPart[0].GetComponent<MSprite>().scaleX;
				backgroundPart[i].GetComponent<MSprite>().scaleY = bgScl;
				partSprite.scaleX = bgScl;
			}
			#endregion Background

			// Each tile goes at the previous tile's x plus its rendered width and takes the first
			// tile's z, so the tiles meet without gaps.
			for (int i = 0; i < backgroundPart.Count - 1; i++)
            {
                var prevChild = backgroundPart[i];
                var prevPosition = prevChild.transform.position;
                Vector3 prevChildSize = new Vector3();
                prevChildSize = prevChild.GetComponent<Renderer>().bounds.max - prevChild.GetComponent<Renderer>().bounds.min;

                backgroundPart[i+1].position = new Vector3(prevPosition.x + prevChildSize.x,
                                                                          prevPosition.y + 0,
                                                                          backgroundPart[0].position.z);
            }
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Speed is replaced on each frame by the absolute horizontal velocity of the object tagged
        // Player, so the inspector value is not used at runtime; direction still sets the sign and
        // axis.
        this.speed = new Vector2(Mathf.Abs(GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>().velocity.x), 0);
        // Movement
        var movement = new Vector3(
			               speed.x * direction.x,
			               speed.y * direction.y,
			               0);

        // Scaling by Time.deltaTime makes movement frame-rate independent and stops it while
        // paused.
        movement *= Time.deltaTime;
        transform.Translate(movement);

		// Move the camera
		if (isLinkedToCamera)
		{
            GameObject.Find("BackCamera").GetComponent<Camera>().transform.Translate(movement);
        }

		// Loop
		if (isLooping)
		{
			// The list stays ordered left to right: a tile that leaves the camera view moves
			// behind the last tile and goes to the end of the list, so the next check tests the
			// new leftmost tile.
			Transform firstChild = backgroundPart.FirstOrDefault ();

			if (firstChild != null)
			{
                if (!firstChild.GetComponent<Renderer>().IsVisibleFrom(GameObject.Find("BackCamera").GetComponent<Camera>()))
				{
                    Transform lastChild = backgroundPart.LastOrDefault();
                    Vector3 lastPosition = lastChild.transform.position;
                    Vector3 lastSize = new Vector3();
                    lastSize = lastChild.GetComponent<Renderer>().bounds.max - lastChild.GetComponent<Renderer>().bounds.min;	
					firstChild.position = new Vector3 (lastPosition.x + lastSize.x,
                                                                            firstChild.position.y,
													                        firstChild.position.z);	

					backgroundPart.Remove (firstChild);
					backgroundPart.Add (firstChild);
				}
			}
        }
    }
}
