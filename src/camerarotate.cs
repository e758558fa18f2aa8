/*
 * Turns this object each frame from Touchpad0 input. Horizontal input spins it 12 degrees per unit
 * about Y, and vertical input adds to a pitch held within ±60 degrees.
 */
using UnityEngine;

public class camerarotate : MonoBehaviour {



    private float rotation = 0.0f;

    private Transform cameraTransform;
    // Use this for initialization
    void Start()
    {
        cameraTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        float horizontal = TouchControlsKit.InputManager.GetAxis("Touchpad0", "Horizontal");
        float vertical = TouchControlsKit.InputManager.GetAxis("Touchpad0", "Vertical");
        CameraRotate(horizontal, vertical);

    }

    void CameraRotate(float horizontal, float vertical)
    {
        cameraTransform.Rotate(0.0F, horizontal * 12, 0.0F);

        rotation += vertical * 12;
        // Pitch is kept in its own field, because Euler angles read back wrap to 0–360. It is
        // negated so that positive input pitches upward.
        rotation = Mathf.Clamp(rotation, -60, 60);
        cameraTransform.localEulerAngles = new Vector3(-rotation, cameraTransform.localEulerAngles.y, 0.0f);
    }
}
