// Neighbours around the compass are neighbours in value: Actor.turnTo steps one way or the other, modulo 8.
public enum ActorDirection { Down, DownRight, Right, UpRight, Up, UpLeft, Left, DownLeft }
