using UnityEngine;

/// <summary>
/// Base of the runner controllers: GameplayManager starts, ends, pauses and resets the run through
/// it, and PlayerControls hands it the arrow-key direction each frame.
/// </summary>
public abstract class AbstractRunnerController : MonoBehaviour
{
    public abstract void StartControl();
    public abstract void EndControl();
    public abstract void Move(Vector2 moveVector);
    public abstract void Pause();
    public abstract void Unpause();
    public abstract void Reset();
}
