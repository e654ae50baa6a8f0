using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one pool per prefab, each created on first request as a child object.
/// </summary>
public class PoolManager : MonoBehaviour
{

    private Dictionary<GameObject, PoolingController> pools = new Dictionary<GameObject, PoolingController>();




    public static PoolManager Get()
    {
        PoolManager poolManager = null;

        // Found by object name. Logs and returns null when the object or the component is missing.
        GameObject poolManagerObj = GameObject.Find("PoolManager");

        if (poolManagerObj == null)
        {
            Debug.Log("Missing PoolManager game object");
        }
        else
        {
            poolManager = poolManagerObj.GetComponent<PoolManager>();
            if (poolManager == null)
            {
                Debug.Log("Missing component PoolManager on game object PoolManager");
            }
        }

        return poolManager;
    }




    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }




    public GameObject InstantiateItem(GameObject prefab, System.Action<PoolItem> setParams)
    {
        PoolingController pool;

        // return false if prefab key does not exist, pass pool as parameter, not creating new object
        pools.TryGetValue(prefab, out pool);

        // initial pooling for this prefab, create new pool
        if (pool == null)
        {
            // create "Pool" gameobject
            GameObject poolObject = new GameObject("Pool of " + prefab.name);
            poolObject.transform.parent = transform;

            // create pool component
            pool = poolObject.AddComponent<PoolingController>();

            // associate a prefab to a pool
            PoolItem poolItem = prefab.GetComponent<PoolItem>();
            if (poolItem == null)
            {
                // Throws before the pool is registered, so the next call for this prefab tries
                // again.
                Destroy(poolObject);
                throw new UnityException("Using the pool manager with a prefab lacking a ItemPool component : " + prefab);
            }

            pool.ItemPrefab = poolItem;

            pools.Add(prefab, pool);
        }

        // A pool created here starts with no items, so its first request extends it by size slots,
        // e.g. 0 to 10.
        return pool.InstantiateItem(setParams);
    }

}
