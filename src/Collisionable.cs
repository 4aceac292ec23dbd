using UnityEngine;

// Marks what an actor can bump into.
public class Collisionable : MonoBehaviour {
}
