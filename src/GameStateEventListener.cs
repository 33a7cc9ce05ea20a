/*
 * Passes each raised GameState to the Response wired in the inspector while the component is
 * enabled. It joins the event's list on enable and leaves it on disable.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventGameState : UnityEvent<GameState>
{
}

public class GameStateEventListener : MonoBehaviour
{
	[Tooltip("Event to register with.")]
	public GameStateEvent Event;

	[Tooltip("Response to invoke when Event is raised.")]
	[SerializeField]
	public UnityEventGameState Response;

	public void OnEventRaised(GameState state)
	{
		this.Response.Invoke(state);
	}

	private void OnEnable()
	{
		Event.RegisterListener(this);
	}

	private void OnDisable()
	{
		Event.UnregisterListener(this);
	}
}
