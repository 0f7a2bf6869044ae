/*
 * Turns the first drag after each press on a search row into one OnDragUp message to the parent
 * list, which may load the next search page. OnPress clears the latch so the next drag can fire
 * again.
 */
using UnityEngine;
public class OnMoveUp : MonoBehaviour
{
	private bool isTouch;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnDrag(Vector2 delta)
	{
		if (!this.isTouch)
		{
			Debug.Log("delta y is: " + delta.y);
			this.isTouch = true;
			this.gameObject.transform.parent.gameObject.SendMessage("OnDragUp");
		}
	}

	private void OnPress()
	{
		this.isTouch = false;
	}
}
