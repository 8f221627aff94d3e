/*
 * Pools GameObjects instantiated from Resources by path. Spawn hands out the first free, live
 * instance for a path or instantiates a new one, and Despawn marks an instance free and parents it
 * under the pool. Each prefab is loaded once per path and then cached. Instance is set in Awake
 * and cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnableObject
{
	public GameObject gameObject = null;
	public bool inUse = false;
}

public class ResourcePool : MonoBehaviour
{
	private Dictionary<string, List<SpawnableObject>> pool = null;

	Dictionary<string, GameObject> m_CachedObjects = new Dictionary<string, GameObject>();
	private static ResourcePool instance = null;
	public static ResourcePool Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}
        
    public GameObject Spawn(string path) 
    {
    	List<SpawnableObject> spawnableList = null;

    	if (pool == null)
    	{
			pool = new Dictionary<string, List<SpawnableObject>>();
    	}

		if (!pool.ContainsKey(path))
		{
			pool.Add(path, new List<SpawnableObject>());
			return CreateNewSpawnObject(path, pool[path]);
		}

		spawnableList = pool[path];

		for (int i = 0; i < spawnableList.Count; i++)
		{
			
			// A destroyed instance compares false in Unity, so it is skipped and left in the list.
			if (spawnableList[i].gameObject && spawnableList[i].inUse == false)
			{
				spawnableList[i].inUse = true;
				return spawnableList[i].gameObject;
			}
		}
		
        return CreateNewSpawnObject(path, spawnableList);
    }
    
    public void Despawn(GameObject gameObject)
    {
		if (gameObject == null)
		{
			return;
		}

    	if (pool == null)
    	{
    		return;
    	}
    	
    	// Only the parent and the free flag change; active state and transform values stay as the
    	// caller left them. An object that is not in the pool is still reparented, but no entry
    	// changes.
    	gameObject.transform.SetParent(transform, false);
    	
        foreach (KeyValuePair<string, List<SpawnableObject>> kvp in pool)
        {
			List<SpawnableObject> spawnableList = kvp.Value;
			for (int i = 0; i < spawnableList.Count; i++)
        	{                
                // Linear search across every path's list; it stops at the first match.
                if (spawnableList[i].gameObject == gameObject)
                {
                    spawnableList[i].inUse = false;
					return;
                }
            }           
        }
    }
		
    private GameObject CreateNewSpawnObject(string path, List<SpawnableObject> spawnList)
    {
		SpawnableObject spawnableObject = new SpawnableObject();
		spawnableObject.inUse = true;
		spawnableObject.gameObject = Load(path);
		spawnableObject.gameObject.name = path;
        spawnList.Add(spawnableObject);
		return spawnableObject.gameObject;
    }

    GameObject Load(string path)
    {
        // The first request for a path loads the prefab and caches it; later requests instantiate
        // from the cached prefab.
        if (!m_CachedObjects.ContainsKey(path))
        {
            GameObject obj = Resources.Load(path) as GameObject;
            m_CachedObjects.Add(path, obj);
            return GameObject.Instantiate(obj);
        }
        else
            return GameObject.Instantiate(m_CachedObjects[path]);
    }
}
