/*
 * Plays a short camera move while the player picks something up. On enable it finds the player by
 * tag, reads the object and PickUpDelay from the character's pickup controller, and turns off
 * CameraFollowChar. The coroutine then drifts the camera for PickUpDelay plus half a second while
 * it keeps looking at the player, and then disables this component, which turns following back on.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class PickingUpObjectCamera : MonoBehaviour
{
    private Transform _character;
    private Transform _pickedObject;
    private float _time;

    private void OnEnable()
    {
        _character = GameObject.FindGameObjectWithTag("Player").transform;
        _pickedObject = _character.GetComponent<GTAThirdPersonCharacter>().PickUpObjectController.CurrentObject.transform;
        _time = _character.GetComponent<GTAThirdPersonCharacter>().PickUpObjectController.PickUpDelay + 0.5f;
        GetComponent<CameraFollowChar>().enabled = false;
        // Doubling the camera-to-object vector puts the camera as far beyond the object as it was
        // before it; the camera's height is kept.
        Vector3 positionFuture = transform.position + (_pickedObject.position - transform.position) * 2f;
        transform.position = new Vector3(positionFuture.x, transform.position.y, positionFuture.z);
        transform.LookAt(_character.position);
        StartCoroutine(Animation());

    }
    private void OnDisable()
    {
        GetComponent<CameraFollowChar>().enabled = true;
    }

    private IEnumerator Animation()
    {
        for (float t=_time; t>0; t-=Time.fixedDeltaTime)
        {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            // Each step adds (up + right/4) scaled by step/_time, so over the whole run the camera
            // rises about one unit and shifts a quarter unit right in world space.
            transform.position += (Vector3.up + Vector3.right/4f) * Time.fixedDeltaTime / _time;
            transform.LookAt(_character.position);
        }
        enabled = false;
    }
}
