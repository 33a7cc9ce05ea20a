using UnityEngine;

/// <summary>
/// Resources paths of the assets that are loaded by path.
/// </summary>
[CreateAssetMenu(menuName = "Variables/GamePaths")]
public class GamePaths : ScriptableObject
{
    public string PathTileAbomination;
    public string PathGameConfiguration;
}
