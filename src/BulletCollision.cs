/*
 * Bullet hit box on a child object: any trigger contact deactivates the parent bullet. It also
 * kills the player when the player is touched, or hides a Destroyable by disabling its box
 * collider and mesh renderer.
 */
using UnityEngine;

public class BulletCollision : MonoBehaviour
{
	private GameObject _parentObj;

	private void Awake()
	{
		_parentObj = transform.parent.gameObject;
	}

	private void OnTriggerEnter(Collider other)
	{
		_parentObj.SetActive(false);
		
		if (other.gameObject.CompareTag("Player"))
		{
			LevelManagement.Instance.GetKilled();
		}
		else if (other.gameObject.CompareTag("Destroyable"))
		{
			other.gameObject.GetComponent<BoxCollider>().enabled = false;
			other.gameObject.GetComponent<MeshRenderer>().enabled = false;
		}
	}
}
