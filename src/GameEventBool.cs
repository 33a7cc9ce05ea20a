/*
 * Keeps the same kind of listener list as the parameterless event, with a bool passed to each
 * response. Duplicates are ignored on registration.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Events/Bool", fileName = "BoolEvent", order = 1)]
public class GameEventBool : ScriptableObject
{
	private readonly List<BoolEventListener> m_EventListeners =
		new List<BoolEventListener>();

	public void Raise(bool isActive)
	{
		// Listeners are called in reverse order, newest first, so a listener that removes itself
		// mid-raise makes no other listener be skipped.
		for(var i = m_EventListeners.Count - 1; i >= 0; i--)
			m_EventListeners[i].OnEventRaised(isActive);
	}

	public void RegisterListener(BoolEventListener listener)
	{
		if (!m_EventListeners.Contains(listener))
			m_EventListeners.Add(listener);
	}

	public void UnregisterListener(BoolEventListener listener)
	{
		if (m_EventListeners.Contains(listener))
			m_EventListeners.Remove(listener);
	}
}
