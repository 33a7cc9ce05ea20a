/*
 * Removes its GameObject at startup unless the running platform appears in TargetPlatforms. An
 * empty list means the object is always destroyed.
 */
using UnityEngine;
using Unity;

public class DestroyNonTargetsPlat : MonoBehaviour {
    [SerializeField]private RuntimePlatform[] TargetPlatforms;

    // Use this for initialization
    void Start () {
        bool isNonTarget = true;
        foreach (var plat in TargetPlatforms)
        {
           if(Application.platform == plat)
            {
                isNonTarget = false;
            } 
        }
        if(isNonTarget)
        {
            Destroy(this.gameObject);
        }
    }
	
    
}
