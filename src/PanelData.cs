using UnityEngine;

/// <summary>
/// Singleton base of the data components. i finds the scene's instance by itself, so subclasses
/// are free to declare their own Awake; T may also be a component that is not a PanelData
/// (PanelData&lt;DataPlayer&gt;.i).
/// </summary>
public class PanelData<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	/// <summary>
	/// Per instance, so a new scene's copy starts not ready until its own UpdateData ran.
	/// </summary>
	bool isReady = false;

	/// <summary>
	/// The cached instance; looked up again when it is missing or was destroyed with its scene.
	/// </summary>
	public static T i
	{
		get
		{
			if (instance == null)
			{
				Object[] found = FindObjectsOfType(typeof(T));
				if (found != null && found.Length > 0)
				{
					instance = found[0] as T;
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// True once the current instance has run UpdateData.
	/// </summary>
	public static bool Ready
	{
		get
		{
			PanelData<T> data = (object)i as PanelData<T>;
			return data != null && data.isReady;
		}
	}

	/// <summary>
	/// Overrides do not call the base UpdateData, so Start marks the data ready itself.
	/// </summary>
	public virtual void Start()
	{
		UpdateData();
		isReady = true;
	}

	public virtual void UpdateData()
	{
		isReady = true;
	}

	public void Log(string message)
	{
		Debug.Log("[" + typeof(T).Name + "] " + message);
	}

	public void Log(object context, string message)
	{
		Debug.Log("[" + typeof(T).Name + "] " + context + ": " + message);
	}
}
