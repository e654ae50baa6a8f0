using UnityEngine;
using System;

/// <summary>
/// Pooled object. Its release callback is set by the owning pool while the item is handed out and
/// cleared on release.
/// </summary>
public class PoolItem : MonoBehaviour
{


    [SerializeField]
    public Action release;
    [SerializeField]
    private float autoReleaseTime;
    private float releaseCounter;
    [SerializeField]
    private int itemID = -1;




    private void OnDestroy()
    {
        release = null;
    }




    public void SetAutoReleaseTime(float time)
    {
        autoReleaseTime = time;
    }

    public void SetRelease(Action release)
    {
        this.release = release;
    }

    public void ReleaseItem()
    {
        if (release != null)
        {
            release();
        }
        else
        {
            Debug.LogWarning("Method release is null for item", this);
        }
    }


    public int GetID()
    {
        return (itemID);
    }


    public void Update()
    {
        if (gameObject.activeSelf)
        {
            // count time before auto release
            if (autoReleaseTime != 0.0f)
            {
                // elapsed time since last update is used to count the global release counter time
                releaseCounter += Time.deltaTime;

                // we can't release a prefab
                if (releaseCounter >= autoReleaseTime && release != null)
                {
                    release();
                }
            }
        }
    }


    public void Initialize(int id)
    {
        itemID = id;
    }


    public void SetActive(bool active)
    {
        // work with object itself and all its hierarchy
        gameObject.SetActive(active);

        // Reset on every activation change, so auto-release timing restarts with each use.
        releaseCounter = 0.0f;

        // inform activation to all scripts
        if (active)
        {
            // Sent to every component on this object. A receiver is optional.
            SendMessage("OnActivated", null, SendMessageOptions.DontRequireReceiver);
        }
    }

}
