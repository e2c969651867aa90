/*
 * Binds an item slot to one equipment slot; without equipment it shows nothing and hands any
 * replacement back unchanged.
 */
using UnityEngine;

#pragma warning disable 1591

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public	InvEquipment		equipment;
	public	InvBaseItem.Slot	slot;

	protected override InvGameItem observedItem { get { return (equipment != null ? equipment.GetItem(slot) : null); } }

	protected override InvGameItem Replace (InvGameItem item) { return (equipment != null ? equipment.Replace(slot, item) : item); }
}
