/// <summary>
/// Told of an entity that joins or leaves a target set.
/// </summary>
public delegate void TargetingCallback(RTSEntity target);

/// <summary>
/// A thing on the field that can be targeted.
/// </summary>
public class RTSEntity : AttributedBehaviour
{
}
