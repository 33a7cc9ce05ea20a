/*
 * On Awake, records the device's local day of week and picks a per-day setup; only Monday has its
 * own branch, and every other day falls through with nothing done.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DailyMonetizationScreenController : MonoBehaviour {

    [SerializeField]
    DayOfWeek m_Today;
    [SerializeField]
    TileModel[] m_AllModels;
    [SerializeField]
    GameConfiguration m_GameConfiguration;

    private void Awake()
    {
        // Uses local time, so the chosen day follows the device clock and time zone.
        m_Today = DateTime.Now.DayOfWeek;

        switch (m_Today)
        {
            case DayOfWeek.Sunday:
                break;
            case DayOfWeek.Monday:
                SetDailyMonday();
                break;
            default:
                break;
        }
    }

    void SetDailyMonday()
    {

    }

    public void PressButtonPlayElite()
    {
    }

    public void PressButtonPlayDaily()
    {
    }
}
