using UnityEngine;

namespace Quest.Racing
{
    /// <summary>
    /// Stops a rival car that has reached the finish.
    /// </summary>
    public class CarStop : MonoBehaviour
    {
        void FixedUpdate()
        {
            RCC_AICarController ai = GetComponent<RCC_AICarController>();
            if (ai)
                ai.enabled = false;
            Rigidbody body = GetComponent<Rigidbody>();
            if (body)
                body.velocity = Vector3.zero;
        }
    }
}
