using UnityEngine;
using System.Collections;

public class CarSwerving : MonoBehaviour
{
	[SerializeField]
	string swervingLeftAnimation;
	[SerializeField]
	string swervingRightAnimation;

	[SerializeField]
	Animation carAnimation;
	
	bool isSwerving = true;
	
	void OnEnable()
	{
		// Decided once per enable, so a reused car may or may not swerve each time.
		isSwerving = Random.value < .5f && (GameplayManager.Instance.PlayTime > 1f); // only 50% perform swerving && must play for at least 1 second (extreme case)
		StartCoroutine(RewindAnimation());
	}

	IEnumerator RewindAnimation()
	{
		// extra yielding due to the initialization of player in the first 2 frames appear to be not correct.
		yield return null;
		yield return null;
		
		// Speed 0 holds the clip at its current frame rather than playing it.
		carAnimation[carAnimation.clip.name].speed = 0;
		carAnimation.Play();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && isSwerving)
		{
			Vector3 directionToPlayer = other.transform.position - transform.position;
			directionToPlayer = directionToPlayer.normalized;
			
			// Angle of the player in the X/Z plane; about -90 means the player is directly behind
			// along -Z.
			float angleToPlayer = Mathf.Atan2(directionToPlayer.z, directionToPlayer.x) * Mathf.Rad2Deg;
			// The band between -92 and -88 swerves neither way, so a player dead behind causes no
			// swerve.
			if (angleToPlayer > -88 && angleToPlayer < 0)
			{
				carAnimation.clip = carAnimation[swervingRightAnimation].clip;
				carAnimation[swervingRightAnimation].speed = 1f;
				carAnimation.Play();
			}
			else if (angleToPlayer < -92)
			{
				carAnimation.clip = carAnimation[swervingLeftAnimation].clip;
				carAnimation[swervingLeftAnimation].speed = 1f;
				carAnimation.Play();
			}
			// Swerves at most once per enable.
			isSwerving = false;
		}
	}
}
