/*
 * Index of pattern names by difficulty and position, used to pick a random pattern for a spawn
 * slot. The constructor builds an empty list for every defined difficulty and position value, so
 * lookups with single flag values find a list. AddPattern files a name under each pair whose flags
 * appear in both masks, and GetNextPattern draws uniformly from one list, or returns null when it
 * is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatternSpawnerManager  
{
	Dictionary<PickupProperty.DifficultyEnum, Dictionary<PickupProperty.PositionEnum, List<string>>> positionDictionary;

	public PatternSpawnerManager()
	{
		PickupProperty.DifficultyEnum[] difficultyEnums = (PickupProperty.DifficultyEnum[])System.Enum.GetValues(typeof (PickupProperty.DifficultyEnum));
		PickupProperty.PositionEnum[] positionEnums = (PickupProperty.PositionEnum[])System.Enum.GetValues(typeof (PickupProperty.PositionEnum));

		positionDictionary = new Dictionary<PickupProperty.DifficultyEnum, Dictionary<PickupProperty.PositionEnum, List<string>>>();

		for(int i = 0; i < difficultyEnums.Length; ++i)
		{
			Dictionary<PickupProperty.PositionEnum, List<string>> positionValueDictionary = new Dictionary<PickupProperty.PositionEnum, List<string>>();

			for(int k = 0; k < positionEnums.Length; ++k)
			{
				positionValueDictionary.Add(positionEnums[k], new List<string>());
			}

			positionDictionary.Add(difficultyEnums[i], positionValueDictionary);
		}
	}

	public void AddPattern(string patternName, PickupProperty.PositionEnum positionMask,
	                       PickupProperty.DifficultyEnum difficultyMask)
	{
		PickupProperty.DifficultyEnum[] difficultyEnums = (PickupProperty.DifficultyEnum[])System.Enum.GetValues(typeof (PickupProperty.DifficultyEnum));
		PickupProperty.PositionEnum[] positionEnums = (PickupProperty.PositionEnum[])System.Enum.GetValues(typeof (PickupProperty.PositionEnum));

		for(int i = 0; i < difficultyEnums.Length; ++i)
		{
			for(int k = 0; k < positionEnums.Length; ++k)
			{
				// Masks are bit flags: positions TopLeft|Top with difficulty Easy|Hard file the
				// name under four lists, (Easy, TopLeft), (Easy, Top), (Hard, TopLeft) and (Hard,
				// Top).
				if((positionMask & positionEnums[k]) > 0 && (difficultyMask & difficultyEnums[i]) > 0)
				{
					// Skipping names already present keeps a name added twice from being drawn
					// more often.
					if(!positionDictionary[difficultyEnums[i]][positionEnums[k]].Contains(patternName))
						positionDictionary[difficultyEnums[i]][positionEnums[k]].Add(patternName);
				}
			}
		}

	}

	public string GetNextPattern(PickupProperty.PositionEnum positionType, PickupProperty.DifficultyEnum difficulty)
	{
		// Both arguments must be single flag values, because a combined mask is not a key.
		List<string> patterns = positionDictionary[difficulty][positionType];

		if(patterns.Count == 0)
			return null;

		return patterns[Random.Range(0, patterns.Count)];
	}
}
