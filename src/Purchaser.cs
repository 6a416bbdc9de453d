using UnityEngine;
using Store;

/// <summary>
/// In-app purchases (G.IAP). Purchase asks the store and shows the "please wait" overlay until it
/// answers. Only a paid answer unlocks, through player: "char_NN" opens hero NN, noADS_product
/// unlocks the checkpoints and the no-ads mode.
/// </summary>
public class Purchaser : MonoBehaviour {

	public string noADS_product = "no_ads";
	public wait_purchaise wait;
	/// <summary>
	/// The overlay hides itself after this many seconds if the store has not answered.
	/// </summary>
	public float wait_time = 5;

	/// <summary>
	/// The purchase_noADS button calls this with noADS_product; player.try_to_purchase_char with
	/// "char_NN".
	/// </summary>
	public void Purchase(string productId)
	{
		wait.timer = wait_time;
		wait.gameObject.active = true;
		AppStore.Buy(productId, store_answer);
	}

	void store_answer(string productId, bool paid)
	{
		wait.gameObject.active = false;
		if (!paid)
			return;

		if (productId == noADS_product)
			G.PL.purchase_unlock_checkpoints();
		else if (productId.StartsWith("char_"))
			G.PL.purchase_char(int.Parse(productId.Substring(5)));
	}
}
