/*
 * Keeps a reusable set of bullet objects, each mapped to its BulletScript so reuse needs no
 * component lookup. Start creates pooledAmount inactive copies. GetPooledObjectDic hands out the
 * first inactive one it finds, adds a new copy when all are busy and willGrow is set, and
 * otherwise returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletPoolerScript : MonoBehaviour
{
	public GameObject pooledObject;
	public int pooledAmount = 20;
	public bool willGrow = true;

	public static BulletPoolerScript Instance;

	/// <summary>
	/// Pair GameObject => BulletScript used for improving performance.
	/// </summary>
	private Dictionary<GameObject, BulletScript> pooledObjects;

	private void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		pooledObjects = new Dictionary<GameObject, BulletScript>();
		for (int i = 0; i < pooledAmount; i++)
		{
			GameObject obj = Instantiate(pooledObject);
            BulletScript bulletScript = obj.GetComponent<BulletScript>();
			obj.SetActive(false);
			pooledObjects.Add(obj, bulletScript);
		}
	}

	public GameObject GetPooledObjectDic(float speed, float lifetime)
	{
		foreach (var obj in pooledObjects)
		{
			if (!obj.Key.activeInHierarchy)
			{
				// Values are set before SetActive because BulletScript's OnEnable schedules the
				// bullet's end using the lifetime stored at that moment.
				obj.Value.SetValues(speed, lifetime);
				obj.Key.SetActive(true);
				return obj.Key;
			}
		}

		if (willGrow)
		{
			GameObject obj = Instantiate(pooledObject);
            BulletScript bulletScript = obj.GetComponent<BulletScript>();
			bulletScript.SetValues(speed, lifetime);
			pooledObjects.Add(obj, bulletScript);
			return obj;
		}
		
		return null;
	}
}
