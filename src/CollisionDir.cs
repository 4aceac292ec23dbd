/// <summary>
/// Answer of Actor.checkCollision: no contact, or contact on the right.
/// </summary>
public enum CollisionDir { No, Right }
