/*
 * Each frame, turns arrow keys into a direction and passes it to the assigned runner controller,
 * including a zero vector when no key is held.
 */
using UnityEngine;

public class PlayerControls : MonoBehaviour
{
    [SerializeField]
    private AbstractRunnerController swingRunnerController;

    private Vector2 moveDirection;
	
	void Update ()
    {
        moveDirection = Vector2.zero;

        if (Input.GetKey(KeyCode.UpArrow))
        {
            moveDirection += Vector2.up;
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            moveDirection -= Vector2.up;
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            moveDirection += Vector2.right;
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            moveDirection -= Vector2.right;
        }

        // Opposite keys cancel out, and diagonals are not normalized: up plus right gives (1, 1).
        swingRunnerController.Move(moveDirection);
    }
}
