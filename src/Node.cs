using UnityEngine;

/// <summary>
/// A cell of the grid: its column, row and world position.
/// </summary>
public class Node
{
    private int x;
    private int y;
    private Vector3 pos;

    public Node(int x, int y, Vector3 pos)
    {
        this.x = x;
        this.y = y;
        this.pos = pos;
    }

    public int GetX()
    {
        return x;
    }

    public int GetY()
    {
        return y;
    }

    public Vector3 GetPos()
    {
        return pos;
    }

    public override string ToString()
    {
        return x + ":" + y;
    }
}
