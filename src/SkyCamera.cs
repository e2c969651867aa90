/*
 * Each frame, copies the active camera's rotation and field of view onto this object's camera,
 * leaving its position unchanged. Nothing happens until SetActiveCamera supplies a camera.
 */
using UnityEngine;

public class SkyCamera : MonoBehaviour
{
    private static SkyCamera _instance;
    private Camera activeCamera;

    public static SkyCamera Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public void SetActiveCamera(Camera camera)
    {
        activeCamera = camera;
    }

    void Update()
    {
        if (activeCamera != null)
        {
            transform.rotation = activeCamera.transform.rotation;
            camera.fieldOfView = activeCamera.fieldOfView;
        }
    }
}
