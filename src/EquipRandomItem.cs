/*
 * On click, equips a random entry from the first database's item list, using its list index as the
 * item ID, with random quality and a level in its range; it does nothing without equipment or
 * items.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 1591

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		
		int qualityLevels = 12;
		int id = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[id];
		InvGameItem gi = new InvGameItem(id, baseItem);
		gi.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);
		gi.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(gi);
	}
}
