/*
 * Fades a collected pickup out on a transparent material copy, emits a particle, then returns the
 * object to the POWER_UPS store. The original shared material is cached on the first pickup, and
 * OnEnable restores it, so a reused object reappears opaque.
 */
using UnityEngine;
using System.Collections;

public class MedalionPickup : MonoBehaviour
{
    [SerializeField]
    private Material transparentMaterial;
    [SerializeField]
    private Renderer medalionRenderer;

    private Material instancedCurrentMaterial;
    private Material instancedCurrentTransparentMaterial;

    void OnEnable()
    {
        if(instancedCurrentMaterial != null)
        {
            medalionRenderer.sharedMaterial = instancedCurrentMaterial;
        }
    }

    public void Pickup()
    {
        if(instancedCurrentMaterial == null)
        {
            instancedCurrentMaterial = medalionRenderer.sharedMaterial;
        }

        if(instancedCurrentTransparentMaterial == null)
        {
            instancedCurrentTransparentMaterial = Instantiate(transparentMaterial) as Material;
        }

        medalionRenderer.material = instancedCurrentTransparentMaterial;

        StartCoroutine(PickupCoroutine());
    }

    private IEnumerator PickupCoroutine()
    {
        float time = 0.125f;
        Color currentColor = Color.white;
        ObjectInstanceManager.Instance.EmitParticle("RedPulseParticle", transform.position);

        do
        {
            time -= Time.deltaTime;

            yield return null;

            // Alpha is time / 0.125 after this frame's decrement. With 0.05 s frames it goes 0.6,
            // 0.2, then 0 once Lerp clamps the negative time.
            currentColor.a = Mathf.Lerp(0.0f, 1.0f, time / 0.125f);
            instancedCurrentTransparentMaterial.color = currentColor;
        } while (time > 0.0f);

        ObjectInstanceManager.Instance.StoreObject("POWER_UPS", this.gameObject);
    }
}
