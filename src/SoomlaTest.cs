using Soomla.Store;
namespace Soomla {
	public class SoomlaTest {
		// The store's goods; the first is ad removal, its id the key that PlayerPrefsX reads.
		public static VirtualGood[] goods = { new VirtualGood { ItemId = "cts_unlock_remove_ads" } };
	}
}
