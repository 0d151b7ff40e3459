/*
 * Hands out pooled Unity components in batches. StartBatch rewinds a cursor. Each Get returns the
 * next stored instance, reactivated, or instantiates the prefab and stores it. EndBatch
 * deactivates every stored instance past the cursor. Instances are never destroyed, and
 * ActiveCount is how many were handed out since the last StartBatch.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BatchPoo<T>
    where T:Component
{

    [SerializeField]
    protected T prefab;
    private List<T> instances = new List<T>();
    /// <summary>
    /// Index of the next instance Get will return; everything below it is in use for the current
    /// batch.
    /// </summary>
    protected int next;

    public T this[int index]
    {
        get { return instances[index]; }
    }

    public int ActiveCount
    {
        get { return next; }
    }

    public T Get()
    {
        T instance = null;

        if (next < instances.Count)
        {
            instance = instances[next];
            ReuseInstasnce(instance);
        } else
        {
            instance = CreateInstance();
            instances.Add(instance);
        }

        next++;
        return instance;
    }

    protected virtual T CreateInstance()
    {
        return Object.Instantiate(prefab);
    }

    /// <summary>
    /// EndBatch may have deactivated this instance, so it is switched back on before reuse.
    /// </summary>
    protected virtual void ReuseInstasnce(T instance)
    {
        instance.gameObject.SetActive(true);
    }

    public void StartBatch()
    {
        next = 0;
    }

    public void EndBatch()
    {
        for (int i = next; i < instances.Count; i++)
        {
            instances[i].gameObject.SetActive(false);
        }
    }
}
