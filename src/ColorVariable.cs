/*
 * Holds one shared Color as an asset that components can set or add to. Sums are not clamped, so
 * channels can go above 1.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Color")]
public class ColorVariable : ScriptableObject
{
    public Color Value;

    public void SetValue(Color value)
    {
        Value = value;
    }

    public void SetValue(ColorVariable value)
    {
        Value = value.Value;
    }

    public void ApplyChange(Color amount)
    {
        Value += amount;
    }

    public void ApplyChange(ColorVariable amount)
    {
        Value += amount.Value;
    }
}
