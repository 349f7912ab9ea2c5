/*
 * Projectile that starts moving when Throw is called and destroys itself once lifeTime has passed,
 * counting from when it spawned, not from the throw. After the throw, a trigger contact with
 * anything outside the thrower's root damages any CharLife on that object's root, disables the
 * collider, swaps the sphere visuals for the explosion object, and destroys the ball five seconds
 * later.
 */
using UnityEngine;

public class MagicBall : MonoBehaviour {


    [SerializeField] private GameObject goExplosion;
    [SerializeField] private GameObject[] gosSheres;
    bool isThrow;

    [SerializeField] private float _damage = 10;
    [SerializeField] private Vector3 _direction = Vector3.forward;
    [SerializeField] private float _speed = 1;

    Transform _self;

    float timeDestroy = 10;
    float lastTime = 0;

    /// <summary>
    /// Stays false until Throw, so a ball still held in the hands ignores contacts.
    /// </summary>
    bool _isAccessTrigger;

    private void StateGos(bool state) {

        foreach (var go in gosSheres) {
            go.SetActive(false);
        }
    }

    private void Update() {
        if (isThrow) {
            // Translate moves in the ball's own local space by default.
            transform.Translate(_direction * Time.deltaTime * _speed);
        }

        // lastTime is never reset in Throw, so time spent held counts toward the lifetime.
        lastTime += Time.deltaTime;
        if (lastTime >= timeDestroy) {
            Destroy(this.gameObject);
        }
    }


    public void Throw(Vector3 direction, float speed, Transform self, float lifeTime) {
        _direction = direction;
        _speed = speed;
        isThrow = true;
        timeDestroy = lifeTime;
        _self = self;
        _isAccessTrigger = true;

    }

    private void OnTriggerEnter(Collider collision) {
        if (collision.transform.root != _self && _isAccessTrigger) {
			CharLife charlife = collision.transform.root.GetComponent<CharLife>();
			if (charlife) {
				charlife.TakeDamage(_damage, _self.gameObject, 0.3f);
			}
            Explosion();
            Destroy(this.gameObject, 5);
        }
    }

    void Explosion() {
        GetComponent<SphereCollider>().enabled = false;
        StateGos(false);
        goExplosion.SetActive(true);
    }
}
