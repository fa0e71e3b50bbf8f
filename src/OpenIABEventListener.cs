using System;
using UnityEngine;

public class OpenIABEventListener : MonoBehaviour
{
	// Invoked after successful in-app purchase
	public static Action<string> OnPurchaseSucceededEvent;
	public static Action<string> OnPurchasedCancel;
}
