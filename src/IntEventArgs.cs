using System;

/// <summary>
/// Event data carrying one integer.
/// </summary>
public class IntEventArgs : EventArgs
{
    public int Value { get; private set; }

    public IntEventArgs(int value)
    {
        Value = value;
    }
}
