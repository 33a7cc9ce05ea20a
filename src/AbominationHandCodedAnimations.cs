/*
 * Pulses an object in a loop. ScaleUpCountAnimation grows the object and tints it red, and its
 * completion starts ScaleDownCountAnimation. That method shrinks it and returns it to white, then
 * restarts the first. The loop runs until Stop cancels the tweens, and each phase lasts
 * (int)(TimeDelayToDie + 1) × 0.3 seconds.
 */
using UnityEngine;

public class AbominationHandCodedAnimations
{
    public float TimeDelayToDie;
    public GameObject AnimatedObject;

    Vector3 AnimationCountDownScaledUp = new Vector3(1.08f, 1.08f, 1f);
    Vector3 AnimationCountDownScaledDown = new Vector3(0.95f, 0.95f, 1f);

    public void ScaleUpCountAnimation()
    {
        // The fraction is dropped after adding one, so TimeDelayToDie 2.7 gives (int)3.7 = 3 and a
        // 0.9 s phase; larger countdowns pulse more slowly.
        float TimeModifiedWithDelay = (int)(TimeDelayToDie + 1) * 0.3f;

        LeanTween.scale(AnimatedObject, AnimationCountDownScaledUp, TimeModifiedWithDelay).
                                                        setOnComplete(ScaleDownCountAnimation);
        LeanTween.color(AnimatedObject, Color.red, TimeModifiedWithDelay);
    }

    void ScaleDownCountAnimation()
    {
        float TimeModifiedWithDelay = (int)(TimeDelayToDie + 1) * 0.3f;

        LeanTween.scale(AnimatedObject, AnimationCountDownScaledDown, TimeModifiedWithDelay).
                                                        setOnComplete(ScaleUpCountAnimation);
        LeanTween.color(AnimatedObject, Color.white, TimeModifiedWithDelay);
    }

    public void Stop()
    {
        if (AnimatedObject != null)
        {
            // Cancelling the tweens also drops their pending completion callbacks, which ends the
            // loop; clearing the reference afterwards makes a second call do nothing.
            LeanTween.cancel(AnimatedObject);
            LeanTween.color(AnimatedObject, Color.white, 0f);
            AnimatedObject = null;
        }
    }
}
