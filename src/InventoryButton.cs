using UnityEngine;

public class InventoryButton : MonoBehaviour {

	// Shows the item just taken.
	public virtual void take(Item item){
		(GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = Resources.Load("Items/" + item.internalID) as Sprite;
	}
}
