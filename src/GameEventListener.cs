/*
 * Forwards a GameEvent to handlers set in the inspector while the component is enabled. Event must
 * be assigned before enabling.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEventListener : MonoBehaviour
{
	[Tooltip("Event to register with.")]
	public GameEvent Event;

	[Tooltip("Response to invoke when Event is raised.")]
	[SerializeField]
	public UnityEvent Response;

	private void OnEnable()
	{
		Event.RegisterListener(this);
	}

	private void OnDisable()
	{
		Event.UnregisterListener(this);
	}

	public void OnEventRaised()
	{
		this.Response.Invoke();
	}
}
