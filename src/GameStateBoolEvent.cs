using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Game Events/GameState-Bool", fileName = "GameStateBoolEvent", order = 1)]
public class GameStateBoolEvent : ScriptableObject
{
	private readonly List<GameStateBoolEventListener> m_EventListeners =
		new List<GameStateBoolEventListener>();

	public void Raise(GameState state, bool isActive)
	{
		for(var i = m_EventListeners.Count - 1; i >= 0; i--)
			m_EventListeners[i].OnEventRaised(state, isActive);
	}

	/// <summary>
	/// Registration is delayed by priority seconds; later arrivals sit at the end and, because
	/// Raise runs in reverse, respond first. A raise during the delay misses the listener, and a
	/// listener disabled or destroyed before the delay ends is not added.
	/// </summary>
	public void RegisterListener(float priority, GameStateBoolEventListener listener)
	{
		LeanTween.delayedCall(priority, () => 
		{
			if (listener && listener.isActiveAndEnabled && !m_EventListeners.Contains(listener))
				m_EventListeners.Add(listener);
		});
	}

	public void UnregisterListener(GameStateBoolEventListener listener)
	{
		if (m_EventListeners.Contains(listener))
			m_EventListeners.Remove(listener);
	}
}
