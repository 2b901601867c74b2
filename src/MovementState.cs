/// <summary>
/// Idle, walking and running, each also in a Flag form.
/// </summary>
public enum MovementState
{
    Idle,
    Walking,
    Running,
    FlagIdle,
    FlagWalking,
    FlagRunning
}
