/// <summary>
/// Rotates myTransform about the world up axis every LateUpdate, scaled by RotationSpeed, stage
/// game speed and elapsed time.
/// </summary>
public class HelperRotation : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform myTransform;

	public float RotationSpeed = 720f;

	private void LateUpdate()
	{
		this.myTransform.RotateAround(UnityEngine.Vector3.up, this.RotationSpeed * PanelData<DataStage>.i.GameSpeed * PanelData<DataStage>.i.ElapsedTime);
	}
}
