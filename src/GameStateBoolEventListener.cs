/*
 * Forwards a GameStateBoolEvent's state and flag to Response while enabled, registering with a
 * delay set by Priority.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventGameStateBool : UnityEvent<GameState, bool>
{
}

public class GameStateBoolEventListener : MonoBehaviour
{
    [Tooltip("Event to register with.")]
    public GameStateBoolEvent Event;

    [Tooltip("Response to invoke when Event is raised.")]
    public UnityEventGameStateBool Response;

    [SerializeField]
    [Range(0.0f, 1.0f)]
    [Tooltip("Bigger numbers trigger first.")]
    float Priority;

    public void OnEventRaised(GameState state, bool isActive)
    {
	    Response.Invoke(state, isActive);
    }

    private void OnEnable()
    {
	    // Priority is passed as the registration delay in seconds, so raises within that time
	    // after enabling are missed.
	    Event.RegisterListener(Priority, this);
    }

    private void OnDisable()
    {
	    Event.UnregisterListener(this);
    }
}
