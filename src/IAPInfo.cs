/*
 * Holds a shop item id that the store popup reads from a clicked purchase button.
 */
using UnityEngine;

public class IAPInfo : MonoBehaviour {
	public string shopId;
}
