/// <summary>
/// A song sold for points: its index in the menu's song list and its price.
/// </summary>
[System.Serializable]
public class StoreData {

	public int id_item;
	public int price_item;
}
