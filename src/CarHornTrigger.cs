using UnityEngine;

public class CarHornTrigger : MonoBehaviour
{
	[SerializeField]
	AudioSource carHorn;

	float duration;

	// Use this for initialization
	void Awake ()
	{
		// Honks at a random interval of 12 to 30 seconds.
		duration = Random.Range (12f, 30f);
	}

	// Update is called once per frame
	void Update ()
	{
		duration -= Time.deltaTime;

		if(duration <= 0)
		{
			carHorn.Play();
			duration = Random.Range(12f, 30f);
		}
	}
}
