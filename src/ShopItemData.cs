/*
 * Serializable shop item with normal and glow sprites, name, description, and a cost that defaults
 * to -1.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopItemData {
	public Sprite itemSprite;
	public Sprite itemSprite_Glow;
	public string itemName = string.Empty;
	public string itemDescription = string.Empty;

	public int itemCost = -1;
}
