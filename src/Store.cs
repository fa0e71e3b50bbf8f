/*
 * Holds a static catalog of the three subscription items. Each StoreItem pairs an internal item id
 * with a store product id. OpenIABStore registers these product ids with Unity IAP and writes
 * purchase results back onto these shared instances.
 */
using UnityEngine;


public class Store
{
	private const string subWeekID = "Subscribe_week";
	private const string subWeekProductID = "sub_7days";

	private const string subMonthID = "Subscribe_month";
    private const string subMonthProductID = "sub_month";

    private const string subYearID = "Subscribe_year";
	private const string subYearProductID = "sub_year";

	public static StoreItem subscription_week = new StoreItem(subWeekID, "GooglePlay", subWeekProductID);
	public static StoreItem subscription_month = new StoreItem(subMonthID, "GooglePlay", subMonthProductID);
	public static StoreItem subscription_year = new StoreItem(subYearID, "GooglePlay", subYearProductID);
}

public class StoreItem
{
	public string itemID;
	public string store;
	public string productID;

	/// <summary>
	/// Set by OpenIABStore.CheckItem from a validated receipt.
	/// </summary>
	public bool IsPurchasedActive;//Only for purchased item

	public StoreItem(string _itemID, string _store, string _productID)
	{
		this.itemID = _itemID;
		this.store = _store;
		this.productID = _productID;
	}
}
