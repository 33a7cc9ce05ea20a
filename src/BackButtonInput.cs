/*
 * Forwards Escape key presses, which Unity also reports for the Android back button, to the screen
 * navigation controller.
 */
using UnityEngine;

public class BackButtonInput : MonoBehaviour
{
    [SerializeField]
    private ScreenNavigationController m_ScreenController;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            m_ScreenController.OnBackButtonPressed();
        }
    }
}
