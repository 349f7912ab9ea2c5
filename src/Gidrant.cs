/*
 * Once this object has no FixedJoint, spawns fontan at its position and removes this script, so it
 * happens once.
 */
using UnityEngine;
public class Gidrant : MonoBehaviour
{
    public Transform fontan;
    void Start()
    {

    }
    void Update()
    {
        if (gameObject.GetComponent<FixedJoint>() == null)
        {
            Instantiate(fontan, transform.position, fontan.rotation);
            Destroy(this);
        }
    }
}
