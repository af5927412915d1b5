using System;

/// <summary>
/// Event data carrying one boolean.
/// </summary>
public class BoolEventArgs : EventArgs
{
    public bool Value { get; private set; }

    public BoolEventArgs(bool value)
    {
        Value = value;
    }
}
