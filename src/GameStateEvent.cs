/*
 * Broadcasts a GameState to registered listeners, calling the most recently registered first.
 * Registration ignores duplicates, and removing an absent listener does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Game Events/Game State", fileName = "GameStateEvent", order = 1)]
public class GameStateEvent : ScriptableObject
{
	private readonly List<GameStateEventListener> m_EventListeners =
		new List<GameStateEventListener>();

	public void Raise(GameState state)
	{
		// Iterating backwards means a listener that unregisters itself does not shift the
		// remaining ones past the loop.
		for(var i = m_EventListeners.Count - 1; i >= 0; i--)
			m_EventListeners[i].OnEventRaised(state);
	}

	public void RegisterListener(GameStateEventListener listener)
	{
		if (!m_EventListeners.Contains(listener))
			m_EventListeners.Add(listener);
	}

	public void UnregisterListener(GameStateEventListener listener)
	{
		if (m_EventListeners.Contains(listener))
			m_EventListeners.Remove(listener);
	}
}
