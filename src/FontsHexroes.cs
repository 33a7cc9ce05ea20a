/*
 * An asset that only holds a list of TextMesh Pro fonts.
 */
using UnityEngine;

[CreateAssetMenu]
public class FontsHexroes : ScriptableObject
{
    public TMPro.TMP_FontAsset[] m_FontAssets;
}
