/*
 * Every frame, this moves the object's position and rotation part of the way toward a target
 * transform.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour
{
    [SerializeField] private Transform camTarget;
    [SerializeField] private float speed = 5f;

    void Update()
    {
        if (camTarget == null)
            return;

        // The blend factor is speed times deltaTime: 5 × 0.02 = 0.1 closes a tenth of the
        // remaining gap each frame.
        transform.SetPositionAndRotation(Vector3.Lerp(transform.position, camTarget.position, speed * Time.deltaTime), Quaternion.Lerp(transform.rotation, camTarget.rotation, speed * Time.deltaTime));
    }
}
