using UnityEngine;


public class LineRunner : MonoBehaviour
{
    [SerializeField]
    private LinePathAgent linePathAgent;
    [SerializeField]
    private float speed = 1;

    /// <summary>
    /// Gives the agent the serialized speed before the first Move.
    /// </summary>
    void Awake()
    {
        linePathAgent.SetSpeed(speed);
    }
    void Update()
    {
        // Using deltaTime as t closes about that fraction of the remaining angle each frame.
        Quaternion targetRotation = Quaternion.Lerp(transform.rotation, linePathAgent.Orientation, Time.deltaTime);
        transform.rotation = targetRotation;
        linePathAgent.Move();
    }

    /// <summary>
    /// Wrapper function for linePathAgent.
    /// </summary>
    public void SetSpeed(float speed)
    {
        linePathAgent.SetSpeed(speed);
        // The stored speed is what UnpauseMovement restores, so calling this while paused also
        // resumes movement.
        this.speed = speed;
    }
    
    /// <summary>
    /// Sets a new LinePath in linePathAgent and update the position. 
    /// </summary>
    /// <param name="linePath"></param>
    public void SetLinePath(LinePath linePath)
    {
        // Appends to the agent's existing entries and does not replace them.
        linePathAgent.AddLinePath(linePath);
        linePathAgent.UpdatePosition();
        transform.rotation = linePathAgent.Orientation;
    }

    /// <summary>
    /// wrapper function for AddLinePath.
    /// </summary>
    /// <param name="linePath"></param>
    public void AddLinePath(LinePath linePath)
    {
        linePathAgent.AddLinePath(linePath);
    }

    /// <summary>
    /// wrapper function for RemoveLinePath.
    /// </summary>
    /// <param name="linePath"></param>
    public void RemoveLinePath(LinePath linePath)
    {
        linePathAgent.RemoveLinePath(linePath);
    }

    /// <summary>
    /// wrapper function for ClearPath.
    /// </summary>
    public void ClearPath()
    {
        linePathAgent.ClearPath();
    }

    /// <summary>
    /// Wrapper function for Index from linePathAgent. Is used to get the amount of segments passed. 
    /// </summary>
    /// <returns>Returns total amount of segments past</returns>
    public int GetPassedSegments()
    {
        // Counts line segments in the agent's current list, not level segments. It drops when
        // passed paths are removed.
        return linePathAgent.Index;
    }

    /// <summary>
    /// Get total distance travelled from linePathAgent 
    /// </summary>
    /// <returns>returns distance travelled in meters</returns>
    public int GetTotalDistanceTravelled()
    {
        // Rounded up, so 0.1 travelled reports 1.
        return Mathf.CeilToInt(linePathAgent.TotalDistanceTravelled);
    }

    /// <summary>
    /// returns current speed
    /// </summary>
    /// <returns>current speed i meters/second</returns>
    public float GetCurrentSpeed()
    {
        return speed;
    }


    /// <summary>
    /// Pauses movement
    /// </summary>
    public void PauseMovement()
    {
        // Only the agent is set to zero. speed is kept for UnpauseMovement.
        linePathAgent.SetSpeed(0);
    }

    /// <summary>
    /// Unpauses movement     
    /// </summary>
    public void UnpauseMovement()
    {
        linePathAgent.SetSpeed(speed);
    }
}
