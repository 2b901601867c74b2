using UnityEngine;

/// <summary>
/// Something that happened to a GameObject, broadcast as OnGameEvent.
/// </summary>
public class GameEvent
{
    public GameObject source;
    public string name;
    public object value;
    public float rate;

    public GameEvent(GameObject source, string name, object value, float rate)
    {
        this.source = source;
        this.name = name;
        this.value = value;
        this.rate = rate;
    }
}
