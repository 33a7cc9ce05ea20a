/*
 * Asset describing a highlighted keyword: a localized value plus colour and style flags, turned
 * into TextMeshPro rich-text markup on demand. Localize must run to fill Value from the
 * localization table before Replacement is read. The one builder is reused across reads and
 * cleared before each use.
 */
using System.Text;
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/KeyWord")]
public class KeyWordText : ScriptableObject
{
    public string Value;
    public LocalizationIds m_Value;
    public Color KeyWordColor;
    public bool Italic;
    public bool Bold;
    public bool Recolored;

    StringBuilder builder = new StringBuilder();

    string ItalicOpen = "<i>";
    string ItalicClose = "</i>";

    string[] ColoredTextComposition = { "<#", ">", "</color>" };

    public string Replacement
    {
        // Italic, when set, wraps the coloured form or the plain value; with neither flag the
        // result is empty.
        get {
            var result = string.Empty;
            if (Recolored)
            {
                builder.Length = 0;
                builder.Append(ColoredTextComposition[0]);
                // ToHtmlStringRGB gives six hex digits without alpha, so pure red yields
                // <#FF0000>keyword</color>.
                builder.Append(ColorUtility.ToHtmlStringRGB(KeyWordColor));
                builder.Append(ColoredTextComposition[1]);
                builder.Append(Value);
                builder.Append(ColoredTextComposition[2]);
                result = builder.ToString();
            }
            if (Italic)
            {
                builder.Length = 0;
                builder.Append(ItalicOpen);
                builder.Append(Recolored ? result : Value);
                builder.Append(ItalicClose);
                result = builder.ToString();
            }
            return result;
        }
    }

    public void Localize()
    {
        Value = Localization.Instance.Get(m_Value);
    }
}
