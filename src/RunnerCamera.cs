/*
 * Makes the camera follow a target transform each frame, easing both its rotation and its position
 * toward a pose derived from values recorded in Start. Start aims the camera at the target and
 * stores a rotation correction, the world offset to the target and the starting local pose, and
 * Update reuses all of these. Each frame the rotation looks at the target, optionally pins the X
 * or Y Euler angle to its starting value, clamps both, adds a Z tilt from sideways lag and turns
 * at a capped angular rate. The position closes the gap at a speed that grows with squared
 * distance, kept within per-axis bounds. The GUILayout helpers edit the settings when called
 * during a GUI pass.
 */
using UnityEngine;

public class RunnerCamera : MonoBehaviour
{
    //Target properties
    [SerializeField]
    private Transform target;

    //Lock and restraints.
    [SerializeField]
    private float movementDuration = 1f;
    [SerializeField]
    private float minMovementSpeed = 0.15f;
    [SerializeField]
    private float maxAngleOffset = 10;
    [SerializeField]
    private Vector2 maxDistance = Vector2.one * 2;
    [SerializeField]
    private float angleStep = 10;
    [SerializeField]
    private Vector2 angleRestriction = Vector2.one * 15;

    //Offset stuff
    [SerializeField]
    private Quaternion orientationOffset;
    [SerializeField]
    private Vector3 oldEulerOrientation;

    //Locks
    [SerializeField]
    private bool lockXMovement;
    [SerializeField]
    private bool lockYMovement;
    [SerializeField]
    private bool lockYRotation;
    [SerializeField]
    private bool lockXRotation;
    [SerializeField]
    private bool lockZRotation;



    //Locked rotation orientation
    [SerializeField]
    private Vector3 positionOffset;
    [SerializeField]
    private Vector3 oldCameraPosition;

    //Camera properties
    [SerializeField]
    private Camera cameraObject;

    void Start()
    {
        oldEulerOrientation = transform.localRotation.eulerAngles;
        transform.LookAt(target.position);

        // Rotation that carries the camera's forward just after LookAt onto world forward; Update
        // multiplies every look-at rotation by it.
        orientationOffset = Quaternion.FromToRotation(transform.TransformDirection(Vector3.forward), Vector3.forward);
        // World offset from the target, captured once; Update aims the camera's position at target
        // plus this offset, so the framing follows the target.
        positionOffset = transform.position - target.position;
        // Local pose kept for Reset and, converted to world space, for the X/Y movement locks.
        oldCameraPosition = transform.localPosition;
    }

    /// <summary>
    /// Restores the local pose stored in Start. Unity also calls a method of this name in the
    /// editor when the component is added or reset, before any pose is stored; that call is
    /// ignored.
    /// </summary>
    public void Reset()
    {
        if (!Application.isPlaying) return;
        transform.localPosition = oldCameraPosition;
        transform.localRotation = Quaternion.Euler(oldEulerOrientation);
    }

    Vector2 scroll;
    void CameraProperties()
    {
        GUILayout.BeginVertical("box");
        GUILayout.Label("CameraProperties");

        positionOffset.x = SliderGUI("X-Offset", positionOffset.x, -15, 15);
        positionOffset.y = SliderGUI("Y-Offset", positionOffset.y, -15, 15);
        positionOffset.z = SliderGUI("Z-Offset", positionOffset.z, 0, -15);
        camera.fieldOfView = SliderGUI("Field of View", camera.fieldOfView, 1, 179);

        GUILayout.EndVertical();
    }
    void LockProperties()
    {
        GUILayout.BeginVertical("box");
        GUILayout.Label("Locks");
        lockXRotation = GUILayout.Toggle(lockXRotation, "Lock X Rotation");
        lockYRotation = GUILayout.Toggle(lockYRotation, "Lock Y Rotation");
        lockZRotation = GUILayout.Toggle(lockZRotation, "Lock Z Rotation");
        GUILayout.EndVertical();
    }
    void CameraLimits()
    {
        GUILayout.BeginVertical("box");
        GUILayout.Label("Camera Limits");

        movementDuration = SliderGUI("Movement Duration", movementDuration, 0.001f, 10);
        minMovementSpeed = SliderGUI("Min Delta Movement", minMovementSpeed, 0.001f, 10);
        maxAngleOffset = SliderGUI("Max Camera Tilt", maxAngleOffset, 0, 180);
        angleStep = SliderGUI("Angle Step", angleStep, 0, 360);

        GUILayout.EndVertical();
    }

    /// <summary>
    /// Draws a label, a horizontal slider and the value to four decimals, then returns the slider
    /// value so the caller can assign it back to the field.
    /// </summary>
    float SliderGUI(string name, float value, float min, float max)
    {
        GUILayout.Label(name);
        GUILayout.BeginHorizontal();
        var returnValue = GUILayout.HorizontalSlider(value, min, max);
        GUILayout.EndHorizontal();
        GUILayout.Label(returnValue.ToString("0.0000"));
        return returnValue;
    }

    void Update()
    {
        if (target == null)
            return;

        Vector3 targetPosition = target.transform.position + positionOffset;

        // moveVector drives translation toward the offset position, while cameraMoveVector points
        // at the target itself and drives the look rotation.
        Vector3 moveVector = targetPosition - transform.position;
        Vector3 cameraMoveVector = (target.position - transform.position);

        // calculate the "look-at" rotation towards the target
        Quaternion targetRotation = Quaternion.LookRotation(cameraMoveVector, Vector3.up) * orientationOffset;
        Vector3 euler = targetRotation.eulerAngles;

        if (lockYRotation || lockXRotation)
        {
            if (lockXRotation)
                euler.x = oldEulerOrientation.x;
            if (lockYRotation)
                euler.y = oldEulerOrientation.y;
        }

        // Angles above 180 count as negative, so with a restriction of 15 an angle of 350 (-10)
        // stays 350, while 300 (-60) becomes 345.
        euler.x = ClampAngle(euler.x, -angleRestriction.x, angleRestriction.x);
        euler.y = ClampAngle(euler.y, -angleRestriction.y, angleRestriction.y);

        targetRotation = Quaternion.Euler(euler);

        if (!lockZRotation)
        {
            Vector3 axis = (transform.localRotation) * Vector3.forward;
            // Tilt is 0 with no sideways gap and grows to the full maxAngleOffset as
            // |moveVector.x| reaches maxDistance.magnitude, with its sign opposing the gap. For
            // example, with maxDistance (2,2) the magnitude is about 2.83, so a gap of 1.41 gives
            // t = 0.5 and half the tilt.
            float tiltAngle = Mathf.Lerp(moveVector.x < 0 ? maxAngleOffset : -maxAngleOffset, 0, 1 - Mathf.Abs(moveVector.x) / maxDistance.magnitude);
            targetRotation = targetRotation * Quaternion.AngleAxis(tiltAngle, axis);
        }

        // Turning is capped at angleStep degrees per second; with angleStep 10 and a 0.02 s frame,
        // the camera turns at most 0.2 degrees.
        transform.localRotation = Quaternion.RotateTowards(transform.localRotation, targetRotation, angleStep * Time.deltaTime);

        // oldCameraPosition is local to the parent, so the parent places it in the world.
        Vector3 oldPosition = transform.parent == null ? oldCameraPosition : transform.parent.TransformPoint(oldCameraPosition);
        // moveVector was computed before these locks, so locking X or Y changes only the clamp
        // bounds below, not the eased step.
        if (lockXMovement)
            targetPosition.x = oldPosition.x;
        if (lockYMovement)
            targetPosition.y = oldPosition.y;

        // Keeps movementDuration positive so the reciprocal on the next line cannot divide by
        // zero.
        movementDuration = Mathf.Clamp(movementDuration, float.Epsilon, float.MaxValue);
        // Speed is squared distance divided by movementDuration, floored at minMovementSpeed, then
        // scaled by deltaTime. For example, a gap of 2 with duration 1 gives 4 units per second,
        // or 0.08 per 0.02 s frame.
        float distance = Mathf.Clamp(moveVector.sqrMagnitude * (1f / movementDuration), minMovementSpeed, float.MaxValue) * Time.deltaTime;
        float distanceToTarget = moveVector.magnitude;

        moveVector = moveVector.normalized;
        // Capping the step at the remaining distance keeps the camera from overshooting the target
        // position.
        moveVector *= Mathf.Min(distance, distanceToTarget);

        Vector3 newPosition = transform.position;
        newPosition += moveVector;
        // Whatever the eased step was, the camera ends no farther than maxDistance.x and
        // maxDistance.y from the target position on X and Y.
        newPosition.x = Mathf.Clamp(newPosition.x, targetPosition.x - maxDistance.x, targetPosition.x + maxDistance.x);
        newPosition.y = Mathf.Clamp(newPosition.y, targetPosition.y - maxDistance.y, targetPosition.y + maxDistance.y);

        transform.position = newPosition;
        
    }
    /// <summary>
    /// Maps a 0 to 360 Euler angle into the range -180 to 180, clamps it to from..to, and then
    /// returns it in 0 to 360 form.
    /// </summary>
    private float ClampAngle(float value, float from, float to)
    {
        float returnValue = value;

        if (returnValue > 180)
            returnValue -= 360;

        returnValue = Mathf.Clamp(returnValue, from, to);

        if (returnValue < 0)
            returnValue = 360 + returnValue;

        return returnValue;
    }
}
