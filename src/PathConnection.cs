/*
 * A rail segment between two nodes; Equals treats A-B and B-A as the same segment.
 */
using System;

[Serializable]
public struct PathConnection
{
    public RailNode Start;
    public RailNode End;

    public bool Equals(PathConnection other)
    {
        return (Start == other.Start && End == other.End) || (End == other.Start && Start == other.End);
    }
}
