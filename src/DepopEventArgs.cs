using System;

/// <summary>
/// Event data of a pool object leaving the pool: why it left.
/// </summary>
public class DepopEventArgs : EventArgs
{
    public PoolObjectDepopTypeEnum DepopType { get; private set; }

    public DepopEventArgs(PoolObjectDepopTypeEnum depopType)
    {
        DepopType = depopType;
    }
}
