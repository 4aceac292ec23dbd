/// <summary>
/// What an actor is doing; the example prints each change.
/// </summary>
public enum ActorStatus { Idle, Walking, Talking, Taking }
