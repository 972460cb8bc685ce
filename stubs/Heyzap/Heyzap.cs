// Stand-in for the Heyzap ads SDK (plain stand-in): no ads are shown. Fetch makes an empty ad available
// ("available"), Show reports "show" then "hide" at once.
namespace Heyzap {
	public static class HeyzapAds {
		public static void Start (string publisherId, int options) {
		}
	}

	// One ad kind: its listener and whether an ad was fetched (kept apart for each kind T).
	public class AdStandIn<T> {
		public delegate void AdDisplayListener (string state, string tag);
		static AdDisplayListener listener;
		static bool available;

		public static void SetDisplayListener (AdDisplayListener l) { listener = l; }
		public static void Fetch () { available = true; Tell ("available"); }
		public static bool IsAvailable () { return available; }
		public static void Show () { available = false; Tell ("show"); Tell ("hide"); }
		static void Tell (string state) { if (listener != null) listener (state, "default"); }
	}

	public class HZInterstitialAd : AdStandIn<HZInterstitialAd> {
	}

	public class HZVideoAd : AdStandIn<HZVideoAd> {
	}
}
