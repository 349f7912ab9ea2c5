/*
 * Fires a hitscan shot every half second while the root Animator's KickHand bool is true. Each
 * shot restarts the audio, shows the muzzle object for 0.1 s, and casts a 100-unit ray along
 * -right. A hit on a rigidbody whose root has a CharLife deals 50 damage and shows blood, any
 * rigidbody hit is pushed, and sparks appear when no blood was shown.
 */
using UnityEngine;

public class EnemyPistol : MonoBehaviour
{
	public Transform fire;
	public Transform sparks;
	public Transform blood;
	private float shotTimer, intr=0.5f;
	private AudioSource aud;
	private Animator antr;
	private bool is_on;

	// Use this for initialization
	void Start ()
	{
		antr = transform.root.GetComponent<Animator>();
		aud = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		Switch(antr.GetBool("KickHand"));
		// The timer keeps counting while the pistol is off, so the first shot after switching on
		// fires at once if more than 0.5 s have passed.
		shotTimer += Time.deltaTime;
		if(!is_on)
		{
			return;
		}
		if (shotTimer > intr)
		{
			shotTimer = 0;
			aud.Stop();
			aud.Play();
			fire.gameObject.SetActive(true);
			Invoke("FireOff",0.1f);
			
			Transform hitEffect=null;
			RaycastHit hit;
			Vector3 rayStart = transform.position;
			if(transform.root.GetComponent<Rigidbody>())
			{
				// Shifts the ray start along -right by 1 plus speed/5; for example, a speed of 10
				// moves it 3 units.
				rayStart -= transform.right + transform.right * transform.root.GetComponent<Rigidbody>().velocity.magnitude/5.0f;
			}
			
			Debug.DrawRay(rayStart, -transform.right*100.0f);
			
			if (Physics.Raycast(rayStart, -transform.right, out hit, 100f))//точка выхода и направление на точку
			{
				if (hit.rigidbody!=null)
				{
					if(hit.rigidbody.transform.root.GetComponent<CharLife>())
					{
						hit.rigidbody.transform.root.GetComponent<CharLife>().TakeDamage(50f);
						hitEffect = Instantiate(blood, hit.point, default(Quaternion));
						Destroy(hitEffect.gameObject, 0.5f);
					}
					
					if (hit.rigidbody!=null)
					{
						hit.rigidbody.AddForce(-transform.right.normalized*1f*10000);
					}
					print("Udar");
				}
				if (hitEffect==null)
				{
					hitEffect = Instantiate(sparks, hit.point, default(Quaternion));
					Destroy(hitEffect.gameObject, 0.3f);
				}
			}
		}
	}
	
	void FireOff()
	{
		fire.gameObject.SetActive(false);
	}
	
	void Switch(bool on)
	{
		if (on == is_on)
		{
			return;
		}
		if (on)
		{
			On();
		}
		else
		{
			Off();
		}
	}
	
	void On()
	{
		is_on = true;
	}
	
	void Off()
	{
		is_on = false;
	}
}
