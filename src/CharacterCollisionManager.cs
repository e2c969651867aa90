/*
 * Forwards every physics collision on this object to the gameplay singleton's collision handler.
 */
using UnityEngine;

public class CharacterCollisionManager : MonoBehaviour
{
	void OnCollisionEnter (Collision collision)
	{
        GameplayManager.Instance.HandleCollision(collision);
	}
}
