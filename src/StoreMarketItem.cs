/*
 * A ScriptableObject type with no fields or members of its own.
 */
using UnityEngine;

public class StoreMarketItem : ScriptableObject {

}
