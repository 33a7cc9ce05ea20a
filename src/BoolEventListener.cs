/*
 * Relays a GameEventBool to handlers set in the inspector. Enabling the component registers it
 * with Event, disabling unregisters it, and each raise passes its bool on to Response.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventBool : UnityEvent<bool>
{
}

public class BoolEventListener : MonoBehaviour
{
    [Tooltip("Event to register with.")]
    public GameEventBool Event;

    [SerializeField]
    [Tooltip("Response to invoke when Event is raised.")]
    public UnityEventBool Response;

    public void OnEventRaised(bool isActive)
    {
	    Response.Invoke(isActive);
    }

    private void OnEnable()
    {
	    // Event must be assigned before the component is enabled.
	    Event.RegisterListener(this);
    }

    private void OnDisable()
    {
	    Event.UnregisterListener(this);
    }
}
