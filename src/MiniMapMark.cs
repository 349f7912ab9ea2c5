/*
 * Each frame, places a marker on the minimap at the tracked object's offset from the main camera,
 * clamps it to the map's radius, and turns it against the camera's yaw. When migaet is set, it
 * alternates between full and half alpha. Init must run before Target is set or LateUpdate runs,
 * because both use img. Once the target is gone, the marker destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class MiniMapMark : MonoBehaviour
{
	[SerializeField]
	private Transform target;
	private RectTransform imageRect;
	private Transform mainCamTransform;
	private Image img;
	private float radius;
	/// <summary>
	/// A negative value means not read yet. It is filled once from the controller's image scale on
	/// the first frame that has a target.
	/// </summary>
	private float scaleMiniMap=-1;
	public bool migaet;

	float mig_interval=0.3f,time_mig;
	Color def_color,new_color;
	int faza;
	public Transform Target {
		
		get{
			return target;
		}
		 set {

			SetColor(Color.green);

			SetScale(Vector3.one);

			target = value;

		}
	}

	public void Init(){ 

		img = GetComponent<Image>();

		imageRect = GetComponent<RectTransform>();

		if (Camera.main)
		{

			mainCamTransform = Camera.main.transform;

		}

		// Parent width minus own width, halved: a 200-wide map and a 20-wide marker give 90, so
		// the marker stays inside the parent.
		radius = transform.parent.GetComponent<RectTransform>().rect.width / 2 - imageRect.rect.width / 2;

		time_mig=Time.time;
		def_color=img.color;
		def_color.a=1f;

		new_color=img.color;
		new_color.a=.5f;
		
	}

	public void SetColor(Color newColor){
		def_color=newColor;

		new_color=newColor;new_color.a=new_color.a*.5f;
		img.color=def_color;
	}
	public void SetScale(Vector3 scale){
		transform.localScale=scale;
	}

	// Update is called once per frame
	void LateUpdate()
	{

		if (mainCamTransform == null && Camera.main)
		{

			mainCamTransform = Camera.main.transform;

		}

		if (mainCamTransform == null)
		{

			return;

		}

		if (target)
		{

			if (!img.enabled)
			{

				img.enabled = true;

			}

			if (scaleMiniMap < 0f && MiniMapSpriteController.inst != null)
			{

				scaleMiniMap = MiniMapSpriteController.inst.ImageRect.localScale.x;

			}

			Vector3 directionToTarget = (target.position - mainCamTransform.position) * scaleMiniMap;

			if (directionToTarget.magnitude > radius)
			{

				directionToTarget = directionToTarget.normalized * radius;

			}

			// Undoes the camera's yaw so the offset lines up with the map image, which is rolled
			// by that same yaw.
			directionToTarget = Quaternion.Euler(0f, -mainCamTransform.eulerAngles.y, 0) * directionToTarget;

			imageRect.anchoredPosition = new Vector2(directionToTarget.x, directionToTarget.z);

			if(migaet){
				if(Time.time>time_mig+mig_interval){
					time_mig=Time.time;
					// switch faza
					if(faza==0){
						img.color=def_color;
						faza=1;
					}else{
						img.color=new_color;
						faza=0;
					}
				}
			}

		}
		else
		{

			if (img.enabled)
			{

				img.enabled = false;

			}

			Destroy(gameObject);

		}

	}

}
