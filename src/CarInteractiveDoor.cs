/*
 * Swings a car door between the local rotation it starts with and one turned 90 degrees about the
 * vehicle's up axis. Setting IsOpened either snaps an inactive door or starts a coroutine that
 * eases it over fixed steps.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class CarInteractiveDoor : MonoBehaviour
{
  private bool _isOpened = false;
  private Quaternion _closedRot = new Quaternion();
  private Quaternion _openedRot = new Quaternion();

  public bool IsOpened
  {
    get
    {
      return _isOpened;
    }
    set
    {
      if (_isOpened != value)
      {
        if (value == true)
        {
          // Coroutines can't run on an inactive object, so the door jumps to the end pose.
          if (!gameObject.activeInHierarchy)
            transform.localRotation = _openedRot;
          else
            StartCoroutine(OpenDoor());
        }
        else
        {
          if (!gameObject.activeInHierarchy)
            transform.localRotation = _closedRot;
          else
            StartCoroutine(CloseDoor());
        }
      }      
      _isOpened = value;
    }
  }

  // Use this for initialization
  private void Start()
  {
    _closedRot = transform.localRotation;

    // The sign comes from the door's x in the root's local space, so doors on opposite sides of
    // the root turn opposite ways.
    if (transform.root.InverseTransformPoint(transform.position).x < 0)
      _openedRot = transform.localRotation * Quaternion.AngleAxis(90.0f, transform.InverseTransformVector(transform.root.up));
    else
      _openedRot = transform.localRotation * Quaternion.AngleAxis(-90.0f, transform.InverseTransformVector(transform.root.up));    
  }

  private IEnumerator OpenDoor()
  {
    float lerpVol = 0;

    while (lerpVol < 1.0f)
    {
      // With fixedDeltaTime 0.02 this adds 0.06 per step, so the swing finishes in 17 steps, about
      // a third of a second.
      lerpVol += Time.fixedDeltaTime * 3.0f;
      transform.localRotation = Quaternion.Lerp(_closedRot, _openedRot, lerpVol);
      yield return new WaitForFixedUpdate();
    }

    transform.localRotation = _openedRot;
  }

  private IEnumerator CloseDoor()
  {
    float lerpVol = 0;

    while (lerpVol < 1.0f)
    {
      lerpVol += Time.fixedDeltaTime * 3.0f;
      transform.localRotation = Quaternion.Lerp(_openedRot, _closedRot, lerpVol);
      yield return new WaitForFixedUpdate();
    }

    transform.localRotation = _closedRot;
  }

}
