/*
 * Moves the camera in a continuous circle around the target at a fixed distance. Each LateUpdate
 * advances the yaw angle, eases a smoothed copy toward it, and places the camera along the
 * smoothed rotation, backed off by distance. The starting angles come from the transform's
 * rotation in Start.
 */
using UnityEngine;

public class TCS_OrbitCamera : MonoBehaviour {

    public Transform target;

    public float x = 0.0f;
    public float y = 0.0f;

    public float smoothX = 0f;
    public float smoothY = 0f;

    public float distance = 10.0f;

    public float xSpeed = 5.0f;
    public float ySpeed = 120.0f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    void Start()
    {

        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        smoothX = x;
        smoothY = y;


        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }

    void LateUpdate()
    {
        if (target)
        {
            // The yaw grows each frame whatever the input. With xSpeed 5 at 50 fps, that is 0.1
            // plus 0.4, or 0.5 degrees per frame.
            x += xSpeed * 0.02f + 20f * Time.deltaTime;
            smoothX = Mathf.Lerp(smoothX, x, Time.deltaTime * 5f);
            smoothY = Mathf.Lerp(smoothY, y, Time.deltaTime * 5f);

            y = ClampAngle(y, yMinLimit, yMaxLimit);

            Quaternion rotation = Quaternion.Euler(smoothY, smoothX, 0f);
            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            Vector3 position = rotation * negDistance + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
    }

    /// <summary>
    /// Wraps the angle by at most one turn, then clamps it. For example, 370 becomes 10 before the
    /// clamp.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
