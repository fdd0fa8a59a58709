/*
 * Keeps a coin label in step with the wallet balance, listening for balance changes for as long as
 * the object lives.
 */
using UnityEngine;

public class CoinCtrl : MonoBehaviour {
	public tk2dTextMesh textMoney;

	void Awake()
	{
		PriveLio.Wallet.coinCallback += OnChangeCoinCount;
	}

	void OnDestroy() {
		PriveLio.Wallet.coinCallback -= OnChangeCoinCount;
	}

	// Use this for initialization
	void Start () {
		OnChangeCoinCount(0);
	}

	private void OnChangeCoinCount(int offset)
	{
		// Reads the current balance; the offset argument is not used.
		int count = PriveLio.Wallet.balance;
		textMoney.text = string.Format("x{0}", count);
		textMoney.Commit();
	}
}
