/*
 * Moves a pooled bullet along its forward axis while active and retires it on a hit or when its
 * lifetime ends. Retiring stops the movement, spawns an explosion effect, hides the bullet and
 * plays its sound. A second later the bullet is deactivated, and its renderer and collider are
 * restored for the next use.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
	private Transform _transform;
	private Renderer _renderer;
	private Collider _collider;
	private AudioSource _audioSource;

	private float _speed = 1f;
	private float _lifetime = 2f;
	private bool updating = false;

	private void Awake()
	{
		_transform = transform;
		_renderer = GetComponent<MeshRenderer>();
		_collider = GetComponent<Collider>();
		_audioSource = GetComponent<AudioSource>();
	}

	public void SetValues(float s, float l)
	{
		_speed = s;
		_lifetime = l;
	}

	void Update()
	{
		if (updating)
		{
            _transform.position += _transform.rotation * new Vector3(0,0,1) * Time.deltaTime * _speed; 
		}
	}

	private void OnEnable()
	{
		updating = true;
		// Ends the flight after _lifetime seconds unless a hit calls Destroy first; the
		// CancelInvoke there drops this pending call.
		Invoke("Destroy", _lifetime);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
        {
			LevelManagement.Instance.GetKilled();
        }
        else if (other.gameObject.CompareTag("Destroyable"))
        {
			other.gameObject.GetComponent<BoxCollider>().enabled = false;
			other.gameObject.GetComponent<MeshRenderer>().enabled = false;
		}
		Destroy();
	}

	private void Destroy()
	{
		updating = false;
		CancelInvoke();

		var effect = Instantiate(LevelManagement.Instance.BulletExplosionEffect, _transform.position, Quaternion.identity);
		// With two arguments this resolves to Unity's Object.Destroy, not the private method, and
		// removes the effect after 2 seconds.
		Destroy(effect, 2f);
		
		_renderer.enabled = false;
		_collider.enabled = false;
		_audioSource.Play();
		Invoke("Disable", 1f);
	}

	private void Disable()
	{
		gameObject.SetActive(false);
		_renderer.enabled = true;
		_collider.enabled = true;
	}

	private void OnDisable()
	{
		CancelInvoke();
	}
}
