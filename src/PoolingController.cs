/*
 * Keeps pools of inactive copies of projectiles, hit effects and dropped power-ups, each keyed by
 * an enum. Awake makes this object the static current and instantiates amount copies of each
 * prefab as inactive children. The getters hand out the first inactive copy of the requested type;
 * the caller positions and activates it, and deactivating it returns it to the pool. No copies are
 * made after Awake, so once all copies of a type are active, the getter returns null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool entry: amount inactive copies of prefab, handed out by type.
/// </summary>
[System.Serializable]
public class PoolEntry<T>
{
    [SerializeField]
    internal T type;
    [SerializeField]
    internal GameObject prefab;
    [SerializeField]
    internal int amount;
    internal List<GameObject> objects = new List<GameObject>();
}

public class PoolingController : MonoBehaviour
{
    public static PoolingController current;

    [SerializeField]
    private PoolEntry<ProjectileType>[] projectiles;
    [SerializeField]
    private PoolEntry<ProjectileEffectsOnHit>[] effectsOnHit;
    [SerializeField]
    private PoolEntry<PowerUps>[] powerUps;

    private void Awake()
    {
        current = this;
        Fill(projectiles);
        Fill(effectsOnHit);
        Fill(powerUps);
    }

    private void Fill<T>(PoolEntry<T>[] pools)
    {
        foreach (PoolEntry<T> pool in pools)
        {
            for (int i = 0; i < pool.amount; i++)
            {
                GameObject pooled = Instantiate(pool.prefab);
                pooled.SetActive(false);
                pooled.transform.SetParent(transform);
                pool.objects.Add(pooled);
            }
        }
    }

    /// <summary>
    /// An inactive copy of that type, or null when every copy is in use.
    /// </summary>
    private GameObject Get<T>(PoolEntry<T>[] pools, T type)
    {
        foreach (PoolEntry<T> pool in pools)
        {
            // EqualityComparer is needed because == is not defined for a generic T. Entries
            // sharing a type are searched in array order.
            if (!EqualityComparer<T>.Default.Equals(pool.type, type))
                continue;
            foreach (GameObject pooled in pool.objects)
            {
                if (!pooled.activeSelf)
                    return pooled;
            }
        }
        return null;
    }

    public GameObject GetProjectileObject(ProjectileType type)
    {
        return Get(projectiles, type);
    }

    public GameObject GetEffectObject(ProjectileEffectsOnHit type)
    {
        return Get(effectsOnHit, type);
    }

    public GameObject GetPowerUpObject(PowerUps type)
    {
        return Get(powerUps, type);
    }
}
