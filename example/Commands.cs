/*
 * Runs one typed command line against the live scene. The first word picks the action and the
 * trimmed rest is its argument. click, hover and leave first resolve the argument to an on-screen
 * object and then imitate input on it, key and wait hand over to Host, stop goes to NetworkMatch,
 * and show gathers a text picture of the screen. Every command except quit and a blank line ends
 * with one Host frame, so its effects are visible to the next command. Bad input surfaces as
 * exceptions for the caller to report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns typed commands into what a player's finger would do, and `show` into what the screen
/// would draw.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Runs one command line and returns what it prints; false for quit.
    /// </summary>
    public static bool Run(string line, out string output)
    {
        output = string.Empty;
        // Splitting into at most two parts keeps spaces in the argument, so "click Play Button"
        // gives the verb "click" and the argument "Play Button".
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and runs no frame.
        if (words.Length == 0)
            return true;
        string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "click":
                Click(Find(argument));
                break;
            case "hover":
                Pointer(Find(argument), "OnMouseOverObject", true);
                break;
            case "leave":
                Pointer(Find(argument), "OnMouseExitObject", false);
                break;
            case "key":
                // Enum.Parse matches KeyCode names with exact case, so "Space" works and "space"
                // throws.
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                break;
            case "wait":
                // The invariant culture makes "0.5" mean half a second whatever the machine's
                // locale.
                Host.RunSeconds(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "show":
                output = Show();
                break;
            case "stop":
                // The number counts players from 1, since NetworkMatch.Stop subtracts one before
                // indexing.
                NetworkMatch.Stop(int.Parse(argument));
                break;
            case "quit":
                return false;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
        // The frame lets listeners and animations react before the result is read, and a quit
        // requested during it turns into false.
        Host.RunFrame();
        return !Host.QuitRequested;
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            throw new ArgumentException("no object named " + name);
        // Objects parked beyond x = -5000 count as hidden; Show uses the same threshold on local
        // positions.
        if (go.transform.position.x < -5000)
            throw new ArgumentException(name + " is not on screen");
        return go;
    }

    static void Click(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        if (button != null)
        {
            AnimationButtonPressText press = go.GetComponent<AnimationButtonPressText>();
            press?.DownAnimation();
            // The press animation plays even on a button that is not interactable, but its click
            // listeners then do not run.
            if (button.interactable)
                button.onClick.Invoke();
            if (press)
                press.UpAnimation();
        }
        else if (toggle != null)
        {
            // Flipping isOn lets the toggle raise its own value-changed event.
            toggle.isOn = !toggle.isOn;
        }
        else
        {
            // Anything that is neither a button nor a toggle gets the same click message a mouse
            // would send, found by name through reflection.
            CallOnComponents(go, "OnMouseClickObject");
        }
    }

    static void Pointer(GameObject go, string message, bool enter)
    {
        // The message reaches components in children too, while the pointer interfaces are only
        // called on the object's own components.
        CallOnComponents(go, message);
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
        {
            if (enter && behaviour is IPointerEnterHandler enterHandler)
                enterHandler.OnPointerEnter(new PointerEventData());
            if (!enter && behaviour is IPointerExitHandler exitHandler)
                exitHandler.OnPointerExit(new PointerEventData());
        }
    }

    static void CallOnComponents(GameObject go, string message)
    {
        foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>())
        {
            // Public and private instance methods both match, and components without the method
            // are skipped.
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, null);
        }
    }

    /// <summary>
    /// The renderer's stand-in: every active text, then in the game the board cells on screen,
    /// the pool slots and the score bar.
    /// </summary>
    public static string Show()
    {
        var lines = new List<string>();
        // Texts inside tile views and pool buttons are left out here because the tile and slot
        // lines below report them. Newlines become " / " so each object stays on one line.
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            if (!string.IsNullOrEmpty(text.text) && text.GetComponentInParent<TileView>() == null && text.GetComponentInParent<PoolTileButton>() == null)
                lines.Add(text.name + ": " + text.text.Replace("\n", " / "));

        BoardClientController board = UnityEngine.Object.FindObjectOfType<BoardClientController>();
        if (board != null)
        {
            // The implicit bool test drops destroyed views, and views moved beyond x = -5000 are
            // off the board.
            foreach (TileView view in board.TileViews.Where(v => v && v.transform.localPosition.x > -5000 && v.RuntimeTile != null))
                lines.Add($"{view.name}: {view.RuntimeTile.TileModel.name} power {view.PowerText} colour {Colour(view.ColorBackground)}");
            foreach (PoolTileButton button in UnityEngine.Object.FindObjectsOfType<PoolTileButton>())
                lines.Add($"{button.name}: {(button.TileModel != null ? button.TileModel.name : "empty")}");
        }
        Slider slider = UnityEngine.Object.FindObjectOfType<Slider>();
        if (slider != null)
            lines.Add($"ScoreBar: {slider.value:0.#} of {slider.maxValue:0.#}");
        return string.Join(Environment.NewLine, lines);
    }

    static string Colour(Color c)
    {
        // Alpha is dropped, so opaque red reads "#FF0000".
        return "#" + ColorUtility.ToHtmlStringRGB(c);
    }
}
