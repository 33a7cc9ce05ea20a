/*
 * Cycles through tips in a loop. StartCountingTime puts the object at StartPosition and waits
 * WaitTime. Move then sets the current tip and tweens the object to EndPosition, and the tween's
 * completion restarts the wait. m_AllTips must not be empty.
 */
using UnityEngine;
using TMPro;

public class DialogTipsSystem : MonoBehaviour
{
	[SerializeField] Vector3 StartPosition;
	[SerializeField] Vector3 EndPosition;
	[SerializeField] float TimeMoviment;
	[SerializeField] TextMeshPro m_Text;
	[SerializeField] float WaitTime;
	[SerializeField] string[] m_AllTips;
	[SerializeField] int index;

	public void OnInitializeGame ()
	{
		StartCountingTime ();
	}

	void Move ()
	{
		m_Text.text = m_AllTips [index];
		LeanTween.move (this.gameObject, EndPosition, TimeMoviment).setOnComplete (StartCountingTime);
		index++;
		// Wraps around. Example: with 3 tips, index goes 0, 1, 2, then back to 0.
		if (index > m_AllTips.Length - 1) {
			index = 0;
		}
	}

	void StartCountingTime ()
	{
		transform.position = StartPosition;
		LeanTween.delayedCall (WaitTime, Move);
	}
}
