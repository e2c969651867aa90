/*
 * Takes a web fluid object from the shared pool on enable and places it at this object's origin as
 * a child. On disable it goes back to the pool, but only if it is still parented here.
 */
using UnityEngine;

public class WebFluidSpawner : MonoBehaviour {

    GameObject webFluidInstance;

    void OnEnable()
    {
        webFluidInstance = ObjectInstanceManager.Instance.GetObject("POWER_UPS", "WebFluid");

        webFluidInstance.transform.parent = transform;
        webFluidInstance.transform.localPosition = Vector3.zero;
        webFluidInstance.transform.localRotation = Quaternion.identity;
    }

    void OnDisable()
    {
        if (ObjectInstanceManager.Instance != null && webFluidInstance != null && 
            webFluidInstance.transform.parent == transform)
        {
            ObjectInstanceManager.Instance.StoreObject("POWER_UPS", webFluidInstance);
        }

        // Cleared in every case, so a later disable cannot return the same object twice.
        webFluidInstance = null;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, .5f);
    }
}
