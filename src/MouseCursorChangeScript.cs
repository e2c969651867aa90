/*
 * Shows a hand cursor while hovered and the default cursor otherwise.
 */
using UnityEngine;

public class MouseCursorChangeScript : MonoBehaviour {
	void OnHover (bool isOver) {
		if (isOver)
			ExternalCallManager.Instance.ShowHandMouseCursor();
		else
			ExternalCallManager.Instance.ShowDefaultMouseCursor();
	}
}
