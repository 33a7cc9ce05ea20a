using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the animation instances of each tile model for reuse; pooled instances stay inactive.
/// </summary>
public class AnimationTilesObjectPooler : MonoBehaviour
{
    private Dictionary<TileModel, List<GameObject>> m_PooledAnimations = new Dictionary<TileModel, List<GameObject>>();

    public GameObject GetPooledAnimation(TileModel model)
    {
        if (model == null || model.Animation == null)
            return null;

        List<GameObject> pool = GetPool(model);
        // Instances destroyed along with the object that held them are dropped.
        pool.RemoveAll(x => x == null);

        GameObject animation;
        if (pool.Count > 0)
        {
            animation = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        else
        {
            animation = Instantiate(model.Animation);
        }

        animation.SetActive(true);
        return animation;
    }

    /// <summary>
    /// Null models or objects are ignored, and an object already pooled is not added again.
    /// </summary>
    public void ReleasePooledObject(TileModel model, GameObject animation)
    {
        if (model == null || animation == null)
            return;

        List<GameObject> pool = GetPool(model);
        if (pool.Contains(animation))
            return;

        animation.SetActive(false);
        animation.transform.parent = transform;
        pool.Add(animation);
    }

    private List<GameObject> GetPool(TileModel model)
    {
        List<GameObject> pool;
        if (!m_PooledAnimations.TryGetValue(model, out pool))
        {
            pool = new List<GameObject>();
            m_PooledAnimations.Add(model, pool);
        }
        return pool;
    }
}
