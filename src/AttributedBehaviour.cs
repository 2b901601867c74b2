using UnityEngine;

/// <summary>
/// The attributes a behaviour can carry.
/// </summary>
public enum Attr
{
    MovementRate
}

/// <summary>
/// A behaviour's attribute values, indexed by Attr.
/// </summary>
[System.Serializable]
public class Attributes
{
    public float[] values;

    public float ValueAsFloat(Attr a)
    {
        return (values != null && (int)a < values.Length) ? values[(int)a] : 0f;
    }
}

/// <summary>
/// A MonoBehaviour that carries attributes.
/// </summary>
public class AttributedBehaviour : MonoBehaviour
{
    public Attributes attributes;
}
