using System;

[Serializable]
public class WonMatch
{
    public bool Won;
}
