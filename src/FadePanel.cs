/*
 * Fades a full-screen panel. Fading out tweens alpha to 0 over one second and then parks the panel
 * far off to the side. Fading in moves the panel back before raising its alpha.
 */
using UnityEngine;
using Unity;

public class FadePanel : MonoBehaviour {

    [SerializeField]private RectTransform m_RectTransform;
    [Range(0,1)]
    [SerializeField]float AlphaFade;
    [SerializeField,Range(0,1)]float TimeFade;

    // Use this for initialization
    void Start () {
        m_RectTransform.localPosition = Vector3.zero;
        FadeOutAnimation();
        
    }

    public void FadeOutAnimation()
    {
        // Vector3.left times -10000 is (10000, 0, 0).
        LeanTween.alpha(m_RectTransform,0,1).setOnComplete(()=>{ m_RectTransform.localPosition= Vector3.left *-10000;});
    
    }

    public void FadeInAnimation()
    {
        m_RectTransform.localPosition= Vector3.zero;
        LeanTween.alpha(m_RectTransform,AlphaFade,TimeFade);
    }
	
 
}
