/*
 * Looks up a network by key; the request limit is the network weight divided by ten with integer
 * division (weight 47 gives 4), or 5 when no network was found.
 */
using DLC;

public class BannerInfo {
    public NetworkInfo networkInfo;
    public int         CurrentLimit;
    public bool        isRequestSucsess;

    public BannerInfo(string networkKey) {
        networkInfo = Content.GetNetwork(networkKey);
    }

    public int RequestLimit {
        get {
            if (networkInfo != null) {
                return networkInfo.weight / 10;
            } else {
                return 5;
            }
        }
    }
}
