/// <summary>
/// Explicit numbers keep stored values stable if the members are reordered.
/// </summary>
public enum EffectTriggerType
{
    OnEnteredBoard = 0,
    OnClick = 1,
    OnDie = 2
}
