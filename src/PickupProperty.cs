/*
 * Per-pickup settings: the difficulties and screen positions it may appear in, stored as bit flags
 * that can be combined, and whether a spawner may move it.
 */
using UnityEngine;

public class PickupProperty : MonoBehaviour {

	public DifficultyEnum difficulty;
    public PositionEnum positionFlags;

    public bool moveable = true;

	public enum DifficultyEnum
	{
		Easy = 1 << 0,
		Normal = 1 << 1,
		Hard = 1 << 2
	};

	public enum PositionEnum
	{
		TopLeft = 1 << 0,	Top = 1 << 1,	TopRight = 1 << 2,
		Left = 1 << 3,		Middle = 1 << 4, Right = 1 << 5,
		BottomLeft = 1 << 6, Bottom = 1 << 7, BottomRight = 1 << 8
	};
}
