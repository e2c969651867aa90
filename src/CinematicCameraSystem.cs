/*
 * Plays a one-off camera animation, then blends the cinematic camera onto the gameplay camera and
 * hands control back. PlayCinematic disables the game camera and points SkyCamera at the cinematic
 * one. CinematicWait resets the camera container and waits out the clip. MatchToCamera blends for
 * about a second, re-enables the game camera, retargets SkyCamera and deactivates this object.
 */
using UnityEngine;
using System.Collections;

public class CinematicCameraSystem : MonoBehaviour
{
    [SerializeField]
    private RunnerCamera gameCameraContainer;
    [SerializeField]
    private Camera gameCamera;
    [SerializeField]
    private Camera cinematicCamera;

    public void PlayCinematic()
    {
        gameObject.SetActive(true);

        gameCamera.enabled = false;

        animation.Play("Cinematic");
        StartCoroutine(CinematicWait());

        SkyCamera.Instance.SetActiveCamera(cinematicCamera);
    }

    private IEnumerator CinematicWait()
    {
        gameCameraContainer.Reset();
        yield return new WaitForSeconds(animation["Cinematic"].length);

        StartCoroutine(MatchToCamera());
    }

    private IEnumerator MatchToCamera()
    {
        float duration = 1.0f;

        do
        {
            yield return null;

            duration -= Time.deltaTime;

            if (duration < 0.0f)
                duration = 0.0f;

            // The factor 1 - duration grows from near 0 to 1. Each frame therefore closes a
            // growing share of the remaining gap, and the last frame lands exactly on the game
            // camera.
            cinematicCamera.transform.position = Vector3.Lerp(cinematicCamera.transform.position, gameCamera.transform.position,  1.0f - duration);
            cinematicCamera.transform.rotation = Quaternion.Lerp(cinematicCamera.transform.rotation, gameCamera.transform.rotation, 1.0f - duration);
        } while (duration > 0.0f);

        gameCamera.enabled = true;

        SkyCamera.Instance.SetActiveCamera(gameCamera);

        gameObject.SetActive(false);
    }
}
