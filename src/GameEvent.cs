/*
 * Holds the listeners of a parameterless event asset; Raise calls them newest first.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Events/Void", fileName = "VoidEvent")]
public class GameEvent : ScriptableObject
{
	private readonly List<GameEventListener> m_EventListeners =
		new List<GameEventListener>();

	public void Raise()
	{
		// Walking backwards lets a listener unregister itself during its response without a later
		// listener being skipped.
		for(var i = m_EventListeners.Count - 1; i >= 0; i--)
			m_EventListeners[i].OnEventRaised();
	}

	public void RegisterListener(GameEventListener listener)
	{
		if (!m_EventListeners.Contains(listener))
			m_EventListeners.Add(listener);
	}

	public void UnregisterListener(GameEventListener listener)
	{
		if (m_EventListeners.Contains(listener))
			m_EventListeners.Remove(listener);
	}
}
