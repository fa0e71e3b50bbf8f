/*
 * Returns false only when Unity reports no reachability at all.
 */
using UnityEngine;

public static class InternetStatus
{

	public static bool isInternetConnectionPossibleExists() {

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return false;
		}
		return true;
	}


}
