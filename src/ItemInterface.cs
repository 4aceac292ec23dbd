using UnityEngine;

// On a scene object that can be picked up.
public class ItemInterface : MonoBehaviour {

	public string internalID;

	Item item;

	public virtual Item getItem(){
		if(this.item == null)
			this.item = new Item(this.internalID);
		return this.item;
	}
}
