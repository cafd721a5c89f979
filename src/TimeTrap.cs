/*
 * Drives a spike trap through an endless cycle: after a start delay it sinks, stays hidden, rises,
 * stays shown and repeats, with each phase coroutine starting the next. Each change animates the
 * height scale and local y together and plays its own sound. While the box collider is enabled,
 * touching it kills anything tagged Player.
 */
using System.Collections;
using UnityEngine;

public class TimeTrap : MonoBehaviour
{
	public float startAfterTime;
	public float showTime;
	public float hideTime;

	private Vector3 _startingScale;
	private Transform _thisTrans;
	
	private BoxCollider _thisBoxCollider;
	private float _startingY;

	public AudioClip showSpikes;
	public AudioClip hideSpikes;
	private AudioSource _audioSource;

	/// <summary>
	/// Multiplies elapsed seconds into lerp progress, so each rise or sink lasts 1/6 s, about 0.17
	/// s.
	/// </summary>
	private float changeSpeed = 6;

	void Awake()
	{
		_thisTrans = transform;
		_thisBoxCollider = GetComponent<BoxCollider>();
		// Captured once as the fully raised pose that every animation lerps to or from.
		_startingScale = _thisTrans.localScale;
		_startingY = _thisTrans.localPosition.y;
		_audioSource = GetComponent<AudioSource>();
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			LevelManagement.Instance.GetKilled();
		}	
	}
	
	IEnumerator WaitBeforeStart () 
	{
		yield return new WaitForSeconds(startAfterTime);
		// The cycle begins with hiding, so the trap stays raised at full scale until
		// startAfterTime has passed.
		StartCoroutine(HideTrap());
	}
	
	IEnumerator ShowTrap()
	{
		_thisBoxCollider.enabled = true;
		float elapsedSinceStart = 0.0f;
		var startTime = Time.time;
		_audioSource.clip = showSpikes;
		_audioSource.Play();
		while (elapsedSinceStart < 1) 
		{
			yield return null;
			elapsedSinceStart = (Time.time - startTime) * changeSpeed;
			// Lerp clamps progress above 1, so the last frame lands exactly on the raised pose;
			// local x and z are held at 0.
			_thisTrans.localScale = Vector3.Lerp(new Vector3(_startingScale.x, 0, _startingScale.z), _startingScale, elapsedSinceStart);
			_thisTrans.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0, _startingY, 0), elapsedSinceStart);
		}
		yield return new WaitForSeconds(showTime);
		StartCoroutine(HideTrap());
	}
	
	IEnumerator HideTrap()
	{
		_audioSource.clip = hideSpikes;
		_audioSource.Play();
		float elapsedSinceStart = 0.0f;
		var startTime = Time.time;
		while (elapsedSinceStart < 1) 
		{
			yield return null;
			elapsedSinceStart = (Time.time - startTime) * changeSpeed;
			_thisTrans.localScale = Vector3.Lerp(_startingScale, new Vector3(_startingScale.x, 0, _startingScale.z), elapsedSinceStart);
			_thisTrans.localPosition = Vector3.Lerp(new Vector3(0, _startingY, 0), Vector3.zero, elapsedSinceStart);
		}

		// The collider stays on through the whole sinking animation and is turned off only once
		// fully sunk.
		_thisBoxCollider.enabled = false;
		yield return new WaitForSeconds(hideTime);
		StartCoroutine(ShowTrap());
	}

	void OnEnable()
	{
		StartCoroutine(WaitBeforeStart());
	}

	


	
}
