/*
 * Base asset for one kind of tile. Its name, type and flavour text are looked up through
 * Localization on every read. It also carries an effect, visuals, sound, power, lifetime and spawn
 * animation. Subclasses can override Type and DefaultPowerText.
 */
using ca.NorsaVik;
using UnityEngine;

public abstract class TileModel : ScriptableObject
{
    public LocalizationIds NameLocalized;
    public string NameTile => Localization.Instance.Get(NameLocalized);

    public LocalizationIds m_Type;
    public virtual string Type => Localization.Instance.Get(m_Type);

    public LocalizationIds m_Flavor;
    public string FlavorText => Localization.Instance.Get(m_Flavor);

    public EffectModel Effect;

    public GameObject Animation;
    public ColorVariable BackgroundColorOnPool;
    public Sprite Background;
    public int Id;
    public int DefaultPower;
    public virtual string DefaultPowerText => DefaultPower.ToString();
    public AudioClip SoundOnPlay;

    public TemporalType TimeUntilToDie;

    public ModelEffectAnimation SpawnModelAnimation;
}
