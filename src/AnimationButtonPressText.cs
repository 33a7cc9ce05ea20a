/*
 * Gives a UI button a pressed look by shifting the text in its first child down and back, and
 * tints the button image while the pointer is over it. Start caches both text positions and both
 * colors, so DownAnimation and UpAnimation rely on Start having run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnimationButtonPressText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
   
    [SerializeField]private Transform m_TransformText;
    Vector3 PositionUp;
    Vector3 PositionDown = new Vector3();
    Button m_Button;
    [SerializeField] Color m_ColorHovered;
    [SerializeField] Color m_ColorNormal;


    void Start()
    {
        m_TransformText = transform.GetChild(0).GetComponent<RectTransform>();
        m_Button = GetComponent<Button>();
        PositionUp = m_TransformText.localPosition;
        // The pressed position sits 20 local units below the resting one.
        PositionDown = PositionUp - new Vector3(0,20,0);
        m_ColorNormal = m_Button.image.color;
        // A three-value Color has alpha 1, so the hovered alpha is the normal alpha plus 1.
        m_ColorHovered = m_ColorNormal + new Color(0.1f,0.1f,0.1f);
    }

    public void DownAnimation()
    {
        if(m_Button.interactable)
        m_TransformText.localPosition = PositionDown;
    }
    public void UpAnimation()
    {
        if(m_Button.interactable)
        m_TransformText.localPosition = PositionUp;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        m_Button.image.color = m_ColorHovered;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_Button.image.color = m_ColorNormal;
    }
}
