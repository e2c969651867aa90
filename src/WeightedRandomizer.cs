using System;
using System.Collections.Generic;

public class WeightedRandomizer<T> {
	private struct ItemData {
	 	public T id;
		public int weight;
	}
	
	private int totalWeight;
	private List<ItemData> itemDataList = new List<ItemData>();
	
	private int currentIndex = -1;
	
	public void AddItem(T id, int weight) {
		itemDataList.Add(new ItemData(){id = id, weight = weight});
		UpdateTotalWeight();
	}
	
	private void UpdateTotalWeight() {
		totalWeight = 0;
		for(int i = 0; i < itemDataList.Count; i++) {
			totalWeight += itemDataList[i].weight;
		}
	}
	
	public T GetNextItem() {
		// Random.value may be 1, so the draw lies in 0 to totalWeight inclusive.
		int item = UnityEngine.Mathf.FloorToInt(UnityEngine.Random.value * totalWeight);

        int bypassCount = 0;

		// Walks on from the item after the last pick, wrapping around, and subtracts weights until
		// the draw is spent. With 10, 10, 50 and 5 and a draw of 30, starting at the first item,
		// it stops on the third. A draw of 0 takes the next item whose weight is not zero.
		do {
			currentIndex++;
			if(currentIndex >= itemDataList.Count || currentIndex < 0) {
				currentIndex = 0;
			}

            if (itemDataList[currentIndex].weight == 0)
                bypassCount++;

			item -= itemDataList[currentIndex].weight;
        } while ((item > 0 || itemDataList[currentIndex].weight == 0) && bypassCount < itemDataList.Count);
		
		return itemDataList[currentIndex].id;
	}
}
