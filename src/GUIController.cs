/*
 * Keeps the inventory panel, registers itself as AppObject.gui in Awake, and rebuilds the panel's
 * children from the hero's items.
 */
using UnityEngine;

public class GUIController : MonoBehaviour {

	public GameObject inventoryPanel;

	public virtual void Awake(){
		AppObject.gui = this;
	}

	public virtual bool isInventoryOpen(){
		return this.inventoryPanel.activeSelf;
	}

	public virtual void hideInventory(){
		this.inventoryPanel.SetActive(false);
	}

	// One object on the panel for each item of the hero's inventory.
	public virtual void generateInventoryObjects(){
		foreach(Transform old in this.inventoryPanel.transform)
			Destroy(old.gameObject);

		// Throws if no object named Heroe with an Actor exists.
		var hero = AppObject.getGameObject("Heroe").GetComponent(typeof(Actor)) as Actor;
		foreach(var item in hero.getInventory().items){
			// Each child is named by the item ID, and its sprite is loaded from Items/ plus that
			// ID.
			var go = new GameObject(item.internalID);
			go.transform.parent = this.inventoryPanel.transform;
			(go.AddComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = Resources.Load("Items/" + item.internalID) as Sprite;
		}
	}
}
