/*
 * Fires pooled bullets from the barrel every fireTime seconds, playing a random shot sound each
 * time. Firing begins startAfter seconds after each enable.
 */
using UnityEngine;
using System.Collections;

public class CannonHandler : MonoBehaviour
{
	public Transform barrel;
	public float fireTime = 1f;
	public float speed;
	public float lifeTime;
	public float startAfter = 0.1f;
	public AudioSource audioSource;

	private void Awake()
	{
		// Replaces any source assigned in the Inspector with this object's own AudioSource.
		audioSource = GetComponent<AudioSource>();
	}
	IEnumerator FireCoroutine()
	{
		yield return new WaitForSeconds(startAfter);
		while (true)
		{
			audioSource.clip = AudioManager.Instance.GetOneOfCannonShotClip();
			audioSource.Play();
			var obj = BulletPoolerScript.Instance.GetPooledObjectDic(speed, lifeTime);
			obj.transform.position = barrel.position;
			obj.transform.rotation = barrel.rotation;
			yield return new WaitForSeconds(fireTime);
		}

	}

	void OnEnable()
	{
		StartCoroutine(FireCoroutine());
	}
}
