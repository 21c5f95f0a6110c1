using System.Linq;
using Soomla.Store;

namespace Soomla
{
	/// <summary>
	/// The game's store assets: one good for each in-app item, named by its purchase id.
	/// </summary>
	public class SoomlaCore : IStoreAssets
	{
		public static PurchasableVirtualItem[] goods;

		public SoomlaCore (Items[] items)
		{
			goods = items.Select (item => new PurchasableVirtualItem (item.purchaseId)).ToArray ();
		}
		public PurchasableVirtualItem[] GetGoods ()
		{
			return goods;
		}
	}
}
