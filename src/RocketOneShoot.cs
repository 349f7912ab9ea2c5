using UnityEngine;

/// <summary>
/// Straight-flying rocket that explodes on the first hit or after 5 seconds.
/// </summary>
public class RocketOneShoot : MonoBehaviour
{

    [SerializeField]
    Transform _explosion = null;

    const float _speed = 50;
    private float _lifeTime = 5;

    GameObject _source;
    public GameObject Source
    {
        set { _source = value; }
        get { return _source; }
    }

    void Start()
    {

    }

    void FixedUpdate()
    {
        RaycastHit hit;
        // The ray covers exactly one step's travel, so fast movement cannot skip through thin
        // colliders.
        if (Physics.Raycast(transform.position, transform.forward, out hit, _speed * Time.fixedDeltaTime))
        {
            Transform explosion = GameObject.Instantiate(_explosion, hit.point, new Quaternion());
            explosion.GetComponent<ExplosionDamage>().Source = this.Source;
            GameObject.Destroy(explosion.gameObject, 2);
            // Destroy is deferred, so the rocket stops here and is disabled: it neither moves nor
            // ages this step, and no later step of this frame explodes it again.
            GameObject.Destroy(this.gameObject);
            enabled = false;
            return;
        }

        transform.position += transform.forward * _speed * Time.fixedDeltaTime;


        _lifeTime -= Time.fixedDeltaTime;

        if(_lifeTime < 0)
        {
            Transform explosion = GameObject.Instantiate(_explosion, transform.position, new Quaternion());
            explosion.GetComponent<ExplosionDamage>().Source = this.Source;
            GameObject.Destroy(explosion.gameObject, 2);
            GameObject.Destroy(this.gameObject);
            enabled = false;
        }
        
    }
}
