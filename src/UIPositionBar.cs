using UnityEngine;

public class UIPositionBar : MonoBehaviour 
{
	public Transform PositionCurrent;
	public Transform PositionStart;
	public Transform PositionEnd;
	
	public float itemCount;
	
	public void Setup(float ItemCount) {
		// Storing count − 1 makes the last index land on PositionEnd. Example: with 7 items, index
		// 6 gives 6/6 = 1.
		itemCount = ItemCount - 1;
	}
	
	public void UpdatePosition (float position) 
	{
		// With a single item there is no span, so the marker stays at PositionStart.
		Vector3 currentPosition = Vector3.Lerp(PositionStart.position, PositionEnd.position, itemCount > 0 ? position/itemCount : 0f);
		// Moving 0.5 toward the camera on z draws the marker in front of the bar.
		currentPosition.z -= 0.5f;
		PositionCurrent.position = currentPosition;
	}
}
