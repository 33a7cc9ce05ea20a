using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// A lazy singleton. The lock makes sure only one instance is created, even when threads race on
/// the first access.
/// </summary>
public class AnalyticsEventSender
{
    private static readonly object padlock = new object();

    private AnalyticsEventSender()
    {
    }

    private static AnalyticsEventSender m_Instance;
    private float DelayForFollowingFrame = 0.2f;//using this to prevent many framdrop when sendongm any event to analytics(unity)

    public static AnalyticsEventSender Instance
    {
        get
        {
            lock (padlock)
            {
                if (m_Instance == null)
                {
                    m_Instance = new AnalyticsEventSender();
                }

                return m_Instance;
            }
        }
    }

    /// <summary>
    /// In a build the event is sent 0.2 s later through LeanTween, not inside the calling frame.
    /// </summary>
    public void TriggerEvent(string eventName)
    {
        if (!Application.isEditor)       //editor dont have analytics connection -> record analytics sender error, so i dont want to send anything when playing in editor
        {
            Action action =()=>{
                Analytics.CustomEvent(eventName);
            };
            LeanTween.delayedCall(DelayForFollowingFrame,action);
        }
    }

    /// <summary>
    /// eventData is captured by reference, so changes made to it during the 0.2 s delay are sent
    /// too.
    /// </summary>
    public void TriggerEvent(string eventName, Dictionary<string, object> eventData)
    {
        if (!Application.isEditor)       //editor dont have analytics connection -> record analytics sender error, so i dont want to send anything when playing in editor
        {
            Action action =()=>{
                Analytics.CustomEvent(eventName, eventData);
            };
            LeanTween.delayedCall(DelayForFollowingFrame,action);
        }
    }
}
