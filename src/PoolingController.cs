using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Pool of one prefab. An item ID is its index in allItems, and each ID sits in either
/// activeItemIDs or inactiveItemIDs.
/// </summary>
public class PoolingController : MonoBehaviour
{

    // item to pool
    public PoolItem ItemPrefab { get; set; }

    [Header("Fields automatically filled")]
    [SerializeField]
    private PoolItem[] allItems = new PoolItem[0];
    [SerializeField]
    private List<int> activeItemIDs = new List<int>();
    [SerializeField]
    private List<int> inactiveItemIDs = new List<int>();

    // time before release is done automatically
    private float autoReleaseTime;
    // pool size
    private int size = 10;
    // extended = true if size is exceeded
    private bool extended = true;




    /// <summary>
    /// Returns the lowest inactive index, or -1 when every item is handed out.
    /// </summary>
    private int GetAvailableIndex()
    {
        for (int i = 0; i < allItems.Length; i++)
        {
            if (inactiveItemIDs.Contains(i))
            {
                return i;
            }
        }

        return -1;
    }
    
    private void ReleaseItem(PoolItem item)
    {
        // reset item to inactive
        item.SetActive(false);

        // remove link
        item.SetRelease(null);

        // move go back to this parent
        if (item.gameObject.transform.parent != transform)
        {
            item.gameObject.transform.SetParent(transform);
        }

        // switch item between active & inactive lists
        int newID = item.GetID();
        activeItemIDs.Remove(newID);
        inactiveItemIDs.Add(newID);
    }




    /// <summary>
    /// Editor build: destroys any existing items and creates size inactive instances, but only when
    /// this object has a tag.
    /// </summary>
    public void BuildPoolInEditor()
    {
        // remove pool elements if exists
        if (allItems != null)
        {
            for (int i = 0; i < allItems.Length; i++)
            {
                if (allItems[i])
                {
                    DestroyImmediate(allItems[i].gameObject);
                }
            }
            allItems = null;
        }

        // re-create arrays, set allItems size
        allItems = new PoolItem[size];
        activeItemIDs = new List<int>();
        inactiveItemIDs = new List<int>();


        // no item prefab -> error
        if (ItemPrefab == null)
        {
            Debug.LogError("There is no item prefab associated with this PoolingController", this);
        }
        // instantiate item prefabs
        else
        {
            for (int i = 0; i < allItems.Length; i++)
            {
                if (this.gameObject.tag != "Untagged")
                {
                    // instantiate item
                    PoolItem item = Instantiate(ItemPrefab, transform);

                    // setup item
                    item.Initialize(i);
                    item.SetActive(false);

                    // add it to all available elts
                    allItems[i] = item;
                    inactiveItemIDs.Add(i);
                }
                // this controller does not belong to a defined tag
                else
                {
                    Debug.LogError("There is no tag for this PoolingController", this);
                }
            }
        }
    }


    public GameObject InstantiateItem(Action<PoolItem> setParams)
    {
        PoolItem item = null;

        int index = GetAvailableIndex();

        // run out of maximum size of the pool, we need to extend it (duplicate it, so directly duplicate allItems content)!!!
        if (index == -1 && extended)
        {
            // copy allItems
            PoolItem[] allItemsCopy = allItems;

            // new array of items
            PoolItem[] extendedItems = new PoolItem[size];

            // sum allItems & extendedItems
            PoolItem[] fusion = new PoolItem[allItemsCopy.Length + extendedItems.Length];

            allItemsCopy.CopyTo(fusion, 0);
            extendedItems.CopyTo(fusion, allItemsCopy.Length);

            // assign new allItems size
            allItems = fusion;

            // fill inactiveItems with new extenstion IDs
            for (int i = allItemsCopy.Length; i < allItems.Length; i++)
            {
                inactiveItemIDs.Add(i);
            }
        }

        // still many resources
        index = GetAvailableIndex();
        item = allItems[index];


        // Slots from an extension are empty. They are instantiated on first use with an ID equal
        // to the slot index.
        if (!item)
        {
            item = Instantiate(ItemPrefab, transform);
            item.Initialize(index);
            item.SetActive(false);

            allItems[index] = item;
        }

        // define release function for this item
        item.SetRelease(() => ReleaseItem(allItems[index]));

        // set item parameters
        if (setParams != null)
        {
            // The item is still inactive when setParams runs. This method does not activate it.
            setParams(allItems[index]);
        }

        // replace index from inactive to active list
        inactiveItemIDs.Remove(index);
        activeItemIDs.Add(index);

        return item.gameObject;
    }

}
