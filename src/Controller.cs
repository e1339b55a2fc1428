/*
 * Moves the attached object in its local space from the movement axes, and turns it with the mouse
 * while the right button is held.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
    #region Variables

    [SerializeField]
    float MovementSpeed;

    [SerializeField]
    float MovementSpeedRate;

    [SerializeField]
    float RotationSpeed;

    [SerializeField]
    float RotationSpeedRateX;

    [SerializeField]
    float RotationSpeedRateY;

    #endregion

    #region Callbacks
    private void Update()
    {
        float side = Input.GetAxis("Horizontal") * MovementSpeed;
        float forward = Input.GetAxis("Vertical") * MovementSpeed;

        // Movement applies only while W, S, D or A is held, and the offset is per frame rather
        // than scaled by frame time.
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                forward *= MovementSpeedRate;
                side *= MovementSpeedRate;
            }

            transform.Translate(side, 0f, forward);
        }

        // Rotates only while the right mouse button is held; negating Mouse Y makes an upward
        // mouse move pitch the view up.
        if (Input.GetMouseButton(1))
        {
            float yaw = Input.GetAxis("Mouse X") * RotationSpeed * RotationSpeedRateX;
            float pitch = -Input.GetAxis("Mouse Y") * RotationSpeed * RotationSpeedRateY;

            transform.eulerAngles += new Vector3(pitch, yaw, 0f);
        }
    }
    #endregion
}
