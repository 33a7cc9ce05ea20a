/*
 * An int-to-string dictionary marked serializable, used for the localized string table.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionaryIntString : Dictionary<int, string>
{
}
