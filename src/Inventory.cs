/*
 * A list of items; removing by ID drops every matching item, duplicates included.
 */
using System.Collections.Generic;

[System.Serializable]
public class Inventory {

	public List<Item> items = new List<Item>();

	public virtual void addItem(Item item){
		this.items.Add(item);
	}

	public virtual void removeItemByID(string id){
		this.items.RemoveAll(item => item.internalID == id);
	}
}
