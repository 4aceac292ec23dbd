using UnityEngine;

// On "closeUpFirst": the portraits of a close-up, one for each side.
public class closeupInterface : MonoBehaviour {

	/// <summary>
	/// Actor.sayOff shows left for the "left" side, right for "right".
	/// </summary>
	public Sprite left;

	public Sprite right;
}
