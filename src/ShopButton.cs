/*
 * Fills a shop entry with the cost text as given and a line such as "+ 50 " followed by the
 * localized keyCoins text.
 */
using UnityEngine;
using SmartLocalization;

public class ShopButton : MonoBehaviour {
	
	public UILabel lableCost;
	public UILabel lableCoins;
	
	public ShopButton() {
	}
	
	public void SetValues(int coins, string cost){
		lableCost.text = cost;
		lableCoins.text = "+ " + coins.ToString() + " " + LanguageManager.Instance.GetTextValue("keyCoins");
	}
}
