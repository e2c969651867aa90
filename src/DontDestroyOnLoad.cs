/*
 * Keeps the GameObject it sits on alive across scene loads.
 */
using UnityEngine;

    public class DontDestroyOnLoad : MonoBehaviour
    {
	void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
	}
}
