using UnityEngine;
using Unity;

public class DestroyNonTargetsPlat : MonoBehaviour {
    [SerializeField]private RuntimePlatform[] TargetPlatforms;

    // Use this for initialization
    void Start () {
        // The object is kept only on the listed platforms. An empty list destroys it on every
        // platform.
        bool isTarget = true;
        foreach (var plat in TargetPlatforms)
        {
           if(Application.platform == plat)
            {
                isTarget = false;
            } 
        }
        if(isTarget)
        {
            Destroy(this.gameObject);
        }
    }
	
    
}
