/*
 * A lifetime good type that adds no members of its own.
 */
using UnityEngine;
using Soomla.Store;

public class StoreUpgradeVG : StoreLifetimeVG {

}
