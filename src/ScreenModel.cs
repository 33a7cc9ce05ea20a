/*
 * Base asset for a navigable screen: holds the navigation controller and the list of screens it
 * may move to, with overridable enter, leave and back hooks.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenModel : ScriptableObject
{
    public ScreenNavigationController m_ScreenController;

    public string Name;

    public List<ScreenModel> ReachableScreens = new List<ScreenModel>();

    public virtual void OnEnterScreen(ScreenModel cameFrom)
    {
    }

    public virtual void OnLeaveScreen(ScreenModel goingTo)
    {
    }

    public bool CanReach(ScreenModel screen)
    {
        return ReachableScreens.Contains(screen);
    }

    public virtual void OnBackButtonAction()
    {
    }
}
