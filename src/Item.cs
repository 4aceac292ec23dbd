/// <summary>
/// A carried item, known only by its internalID string.
/// </summary>
[System.Serializable]
public class Item {

	public string internalID;

	public Item(string id){
		this.internalID = id;
	}
}
