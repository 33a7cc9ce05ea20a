/*
 * Converts the current fill point of a UI slider into a world-space position. Canvas units are
 * scaled to screen pixels by the ratio of screen size to canvas size, and the result goes through
 * the camera's ScreenToWorldPoint. GetScoreCurrentPosition takes the height from the slider's
 * anchored position and the horizontal offset from GetPercentageTotalX.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimMoveFromBoardScore
{
    private Slider m_Slider;
    private RectTransform m_SliderRectTransform;
    private RectTransform m_Canvas;    
    private Camera m_Camera;

    public AnimMoveFromBoardScore(Slider slid, RectTransform slidRect, RectTransform canv, Camera cam)
    {
        m_Slider = slid;
        m_SliderRectTransform = slidRect;
        m_Canvas = canv;
        m_Camera = cam;
    }
    
    public Vector3 GetScoreCurrentPosition()
    {
        // The canvas is centred, so half its height is added to the anchored y before scaling: a
        // canvas 1000 high with anchored y 100 gives (500 + 100) / 1000, which is 0.6 of
        // Screen.height.
        float scorePositionY = (0.5f * m_Canvas.sizeDelta.y + m_SliderRectTransform.anchoredPosition.y)* Screen.height / m_Canvas.sizeDelta.y;       
        float percentage = m_Slider.value / m_Slider.maxValue;
            
        float percentageTotal = GetPercentageTotalX(percentage);        
        percentageTotal = percentageTotal / m_Canvas.sizeDelta.x;

        float screenX = Screen.width * percentageTotal;
        Vector3 screenScorevector = Vector3.zero;
        screenScorevector.x = screenX;
        screenScorevector.y = scorePositionY;

        return m_Camera.ScreenToWorldPoint(screenScorevector);
    }

    private float GetPercentageTotalX(float percentage)
    {
        float middleOfSlider = m_SliderRectTransform.anchoredPosition.x + m_Canvas.sizeDelta.x / 2f;
        // The offset is subtracted, so a fuller slider lands further left: value/max = 1 gives the
        // middle minus half the slider width (its left edge), and 0 gives its right edge.
        float move = (percentage - 0.5f) * m_SliderRectTransform.sizeDelta.x;
        float percentageTotal = middleOfSlider - move;
        return percentageTotal;
    }
}
