/*
 * Holds the eye, body and paintable renderers of a monster and remembers where the eyes started.
 * Awake records each eye's local position and Reset puts it back, so Reset needs Awake to have run
 * first.
 */
using Spine.Unity;
using Spine;
using UnityEngine;


public class MonsterAnimationController : MonoBehaviour
{
    public Transform[] EyesTransforms;//eyes from monster
    public Vector3[] InitEyesTransforms;//eyes from monster
    public SpriteRenderer[] EyesSpriteRenderers;//eyes from monster
    public SpriteRenderer BodyRenderer;
    public SpriteRenderer[] PaintableBodyParts;

    

    public void Awake()
    {
        InitEyesTransforms = new Vector3[EyesTransforms.Length];
        for (int i = 0; i < EyesTransforms.Length; i++)
        {
            InitEyesTransforms[i]= EyesTransforms[i].localPosition;
        }
    }

    public void Reset()
    {
        for (int i = 0; i < EyesTransforms.Length; i++)
        {
            EyesTransforms[i].localPosition = InitEyesTransforms[i];
        }

    }
    void RandomizeEyeBlink(GameObject eye)
    {
        //desregula a animação dos olhos
         if (Random.Range(0f,1f) < 0.7f)
        {
             // About 70% of eyes get an Animator speed between 0.7 and 1.1, so their blinks fall
             // out of step.
             eye.GetComponent<Animator>().speed = Random.Range(.7f, 1.1f);;
        }
    }
    
}
