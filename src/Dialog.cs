/*
 * Base class for turn-related text dialogs. Start calls PopulateDictionary, which subclasses
 * override to fill m_AllTurnTextDialogs with localized strings. The turn hooks then look up texts
 * by key. Bounce and ResetScale animate the scale of the GameObject with LeanTween.
 */
using UnityEngine;
using TMPro;

public class Dialog : MonoBehaviour
{
    [SerializeField] Vector3 BounceScale;
    [SerializeField] float timeForBounce;
    [SerializeField] float delayForBounce;

	[SerializeField] protected TextMeshPro m_TextDialog;
	[SerializeField] protected RectTransform m_RectTransform;
	[SerializeField] protected SerializableDictionaryStringString m_AllTurnTextDialogs = new SerializableDictionaryStringString();

    protected virtual void Start ()
    {
		PopulateDictionary ();
    }

	public virtual void OnInitializeGame () {
	}

    public virtual void OnBeganTurn (GameState state, bool isActive)
    {
    }

	public virtual void OnEndedTurn (GameState state, bool isActive)
	{
	}

	public void Reset ()
	{
		m_TextDialog.text = string.Empty;
	}

	protected void ResetScale ()
	{
		// Cancelling first stops a running ping-pong bounce from rescaling the object after the
		// scale is reset.
		LeanTween.cancel (this.gameObject);
		m_RectTransform.localScale = Vector3.one;
	}

	protected virtual LTDescr Bounce () {
		// The tween runs for half of timeForBounce, so one out-and-back cycle of a ping-pong loop
		// takes the full time.
		return LeanTween.scale (this.gameObject, BounceScale, timeForBounce / 2).setDelay(delayForBounce);
	}

	protected virtual void PopulateDictionary ()
	{
		
	}
}

/// <summary>
/// A closed, non-generic subclass, so the dictionary field can be serialized in the inspector.
/// </summary>
[System.Serializable]
public class SerializableDictionaryStringString : SerializableDictionary<string, string>
{
}
