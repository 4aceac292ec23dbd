/// <summary>
/// Whether a walk is under way or has stopped.
/// </summary>
public enum WalkStatus { Stopped, Walking }
