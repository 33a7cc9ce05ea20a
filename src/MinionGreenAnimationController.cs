/*
 * Adds eye and body color helpers to the base monster animation controller. Eye moves are
 * relative: each down call subtracts offSetYEyesUpDown and each up call adds it back. Calls must
 * pair up or the eyes drift, though the base Reset restores the cached positions.
 */
using Spine.Unity;
using Spine;
using UnityEngine;

public class MinionGreenAnimationController : MonsterAnimationController
{
    public Vector3 offSetYEyesUpDown;
    public void GoDownEyesAnimation()
    {
         for (int i = 0; i < this.EyesTransforms.Length; i++)
        {
            this.EyesTransforms[i].localPosition = this.EyesTransforms[i].localPosition - offSetYEyesUpDown; 
        }
    }
   

    public void GoUpEyesAnimation()
    {
         for (int i = 0; i < this.EyesTransforms.Length; i++)
        {
            this.EyesTransforms[i].localPosition = this.EyesTransforms[i].localPosition + offSetYEyesUpDown;
        }
    }
    public void SetEyesColor(Color color)
    {
        
        for (int i = 0; i < this.EyesSpriteRenderers.Length; i++)
        {
           this.EyesSpriteRenderers[i].color=color;
        }
    }
    public void SetBodyColor(Color color)
    {
        this.BodyRenderer.color = color;
    }
}
