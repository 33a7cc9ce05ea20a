using System.IO;

using FullSerializer;

using UnityEngine;

/// <summary>
/// Saves objects as JSON files under Application.persistentDataPath.
/// </summary>
public static class SaveSystem
{
    public static fsSerializer fs = new fsSerializer();

    public static void Save<T>(T obj, string path)
    {
        string fullPath = Application.persistentDataPath + path;
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));

        fsData data;
        fs.TrySerialize(typeof(T), obj, out data).AssertSuccess();
        File.WriteAllText(fullPath, fsJsonPrinter.PrettyJson(data));
    }

    /// <summary>
    /// Returns null when there is no file or it cannot be read back as a T.
    /// </summary>
    public static object Load<T>(string path)
    {
        string fullPath = Application.persistentDataPath + path;
        if (!File.Exists(fullPath))
            return null;

        fsData data = fsJsonParser.Parse(File.ReadAllText(fullPath));
        object deserialized = null;
        if (fs.TryDeserialize(data, typeof(T), ref deserialized).Failed)
            return null;

        return deserialized;
    }
}
