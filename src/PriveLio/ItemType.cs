/*
 * Item kinds, named by what they convert from and to, and price types.
 */
namespace PriveLio {

	public enum ItemType {
		Coin2Item,
		Action2Coin,
		Cash2Coin,
		Cash2Item,
		Action2Item,
	}

	public enum PriceType {
		Coin,
		Cash,
		Action,
	}

}
