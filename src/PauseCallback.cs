/// <summary>
/// Told the user pause and the meta pause each time either changes.
/// </summary>
public delegate void PauseCallback(bool isPaused, bool isMetaPaused);
