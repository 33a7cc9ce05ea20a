/*
 * Copies the score bar fill's width and horizontal anchors onto its own rect whenever the score
 * changes, so it trails the fill. Whether the copy happens at once or one second later depends on
 * isBlue and on which player caused the change, opposite for the two colours.
 */
using UnityEngine;

public class SecondScoreBarView : MonoBehaviour {

	[SerializeField]
	ScoreController m_ScoreController;
	[SerializeField]
	RectTransform m_Fill;
	[SerializeField]
	RectTransform m_RectTransform;
	[SerializeField]
	FloatVariable m_TimeUntilSecondPlayer;
	[SerializeField]
	bool isBlue;



	public void Start () {
		m_ScoreController.OnScoreChange += OnScoreChange;
	}

	public void OnScoreChange(bool isActivePlayer)
	{
		if (isActivePlayer)
		{
			if (isBlue)
				Invoke("ChangeSize", 1f);
			else
				ChangeSize();
		}
		else
		{
			if (isBlue)
				ChangeSize();
			else
				Invoke("ChangeSize", 1f);
		}
	}

	public void ChangeSize()
	{
		var newVector = m_RectTransform.sizeDelta;
		newVector.x = m_Fill.sizeDelta.x;
		m_RectTransform.sizeDelta = newVector;
		newVector = m_RectTransform.anchorMax;
		newVector.x = m_Fill.anchorMax.x;
		m_RectTransform.anchorMax = newVector;
		newVector = m_RectTransform.anchorMin;
		newVector.x = m_Fill.anchorMin.x;
		m_RectTransform.anchorMin = newVector;
	}
}
