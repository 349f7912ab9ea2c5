/*
 * Does no work; its Start and Update methods are empty.
 */
using UnityEngine;

public class KnifeController : MonoBehaviour
{
    void Start()
    {
    }
    void Update()
    {
    }
}
