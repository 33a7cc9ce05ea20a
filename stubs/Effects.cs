// Stand-in for the pixel-effects renderer (ca.HenrySoftware.Effects) and its effect asset
// (ca.NorsaVik.ModelEffectAnimation): nothing is drawn, the last trigger is recorded. Also gives
// the animation namespaces the scripts import (Spine, Spine.Unity, SmartTransaction) a
// placeholder each, since nothing of them is called.
using UnityEngine;

namespace ca.HenrySoftware
{
    public class Effects : MonoBehaviour
    {
        public ca.NorsaVik.ModelEffectAnimation LastAnimation { get; private set; }
        public Vector3 LastPosition { get; private set; }
        public int TriggerCount { get; private set; }

        public void Trigger(ca.NorsaVik.ModelEffectAnimation animation, Vector3 position)
        {
            LastAnimation = animation;
            LastPosition = position;
            TriggerCount++;
        }
    }
}

namespace ca.NorsaVik
{
    public class ModelEffectAnimation : ScriptableObject
    {
    }
}

namespace Spine
{
    internal class SpinePlaceholder
    {
    }
}

namespace Spine.Unity
{
    internal class SpineUnityPlaceholder
    {
    }
}

namespace SmartTransaction
{
    internal class SmartTransactionPlaceholder
    {
    }
}
