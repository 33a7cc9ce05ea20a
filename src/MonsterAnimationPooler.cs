/*
 * Spawns a monster prefab by index under a parent, at the parent's local origin. It returns the
 * first MonsterAnimationController found on the new object or its children, or null if there is
 * none.
 */
using UnityEngine;

public class MonsterAnimationPooler : MonoBehaviour {

    public GameObject[] monstersPrefabs;
    public MonsterAnimationController CreateMonster(int index, Transform parent)
    {
        var go = GameObject.Instantiate(monstersPrefabs[index]);
        Transform transform = go.transform;
        transform.parent = parent;
        transform.localPosition = Vector3.zero;

        MonsterAnimationController monsterAnimationController = go.GetComponentInChildren<MonsterAnimationController>();
        return monsterAnimationController;
    }
}
