/*
 * A pickup that removes itself 20 seconds after spawning; when the player touches it, it adds
 * _money to the player's money, plays a sound, spawns particles that last one second, and then
 * destroys itself.
 */
using UnityEngine;

public class MoneyPachka : MonoBehaviour 
{
	[SerializeField]
	private GameObject _prefabParticles;

	[SerializeField]
	private AudioClip _pickUpSound;

	[SerializeField]
	private int _money = 100;

	void Start()
	{
		Destroy(gameObject, 20);
	}

	void OnTriggerEnter(Collider collider)
	{
		// The touch counts only if the object has both the Player tag and this control component.
		if(collider.gameObject.CompareTag("Player") && collider.gameObject.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonUserControl>() != null)
		{
			CharParameters_Kostil.inst.Money += _money;
			SoundPlayer.Instance.Play(_pickUpSound);

			if(_prefabParticles != null)
			{
				GameObject currPrefabParticle = Instantiate(_prefabParticles, transform.position, transform.rotation);
				Destroy(currPrefabParticle, 1);
			}

			Destroy(gameObject);
		}
	}
}
