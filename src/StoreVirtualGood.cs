/*
 * An abstract grouping type that adds no members to StorePurchasableVirtualItem.
 */
using UnityEngine;
using Soomla.Store;

public abstract class StoreVirtualGood : StorePurchasableVirtualItem {

}
