/*
 * A trigger that, when any collider belonging to a car enters it, raises one static event shared
 * by all checkpoints. The event passes the checkpoint itself, the car's CarLife object and the
 * checkpoint's own mesh renderer.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Quest.Racing
{
    /// <summary>
    /// Race checkpoint: reports every car entering its trigger to the race.
    /// </summary>
    public class GetCheckPoint : MonoBehaviour
    {
        [Serializable]
        public class CheckPointEvent : UnityEvent<GetCheckPoint, GameObject, MeshRenderer> { }

        /// <summary>
        /// Static, so every checkpoint reports through this one event and a listener subscribes
        /// once for all of them.
        /// </summary>
        public static CheckPointEvent OnEvenetTriggerEnter = new CheckPointEvent();

        public bool isFinishPoint;

        void OnTriggerEnter(Collider other)
        {
            // Searches upward from the entering collider, so a hit by any child collider of a car
            // counts and other objects are ignored; a car with several colliders can raise the
            // event once per collider.
            CarLife car = other.GetComponentInParent<CarLife>();
            if (car == null)
                return;
            // Passing true includes inactive children, so a hidden mesh is still found.
            OnEvenetTriggerEnter.Invoke(this, car.gameObject, GetComponentInChildren<MeshRenderer>(true));
        }
    }
}
