using UnityEngine;

/// <summary>
/// The one panel whose pad controls run, shared by every PanelUI type (the statics of a generic
/// class are per type argument, so they cannot hold it).
/// </summary>
public static class PanelFocus
{
	/// <summary>
	/// The panel that reads the pad this frame.
	/// </summary>
	public static MonoBehaviour Current;

	/// <summary>
	/// The last panel that asked for the focus; it becomes Current at the end of the frame, so
	/// the press that moved the focus is not read a second time by the new panel.
	/// </summary>
	public static MonoBehaviour Pending;
}
