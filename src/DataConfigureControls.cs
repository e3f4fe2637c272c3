using UnityEngine;
using System.Collections;

/// <summary>
/// Tracks the active gamepad, opens the control-mapping panel when a different device becomes
/// active, and can swap in a runtime profile or restore the pad seen at start.
/// </summary>
public class DataConfigureControls : PanelData<DataConfigureControls> {

	InControl.UnityInputDevice originalPad;
	InControl.UnityInputDevice runtimePad;
	InControl.UnityInputDevice _pad;
	public InControl.UnityInputDevice pad {
		get {
			// Lazily falls back to the active device; the cast yields null for devices that are
			// not UnityInputDevice.
			if (_pad == null)
				_pad = InControl.InputManager.ActiveDevice as InControl.UnityInputDevice;
			return _pad;
		}
	}

	public override void Start() {
		base.Start();

		InControl.InputManager.Setup();

		// Unsubscribed only in DismissToMenuC, so device changes keep reopening the panel until
		// then.
		InControl.InputManager.OnActiveDeviceChanged += testChangedDevice;

		_pad = InControl.InputManager.ActiveDevice as InControl.UnityInputDevice;
		originalPad = InControl.InputManager.ActiveDevice as InControl.UnityInputDevice;

		// Set once at start; later attach or detach events do not update it.
		PanelData<DataPlayer>.i.UsingController = InControl.InputManager.Devices.Count > 0;
	}

	void Update() {
		InControl.InputManager.Update();
	}

	void testChangedDevice(InControl.InputDevice device) {
		Debug.Log(device.Name);
		Debug.Log(device.Meta);

		if (isDifferentDevice(device)) {
			_pad = device as InControl.UnityInputDevice;
			Debug.Log("Opening control configuration panel");
			// Stops any running show or hide coroutine on the panel before re-enabling it, so a
			// half-finished transition cannot override the reopen.
			PanelUI<UIConfigureControls>.UI.StopAllCoroutines();
			PanelUI<UIConfigureControls>.UI.PostEnabledUI();
		}
	}

	bool isDifferentDevice(InControl.InputDevice device) {
		// A device counts as different when either its name or its joystick id differs, so two
		// pads of the same model are still told apart. Only a UnityInputDevice can be configured,
		// so other devices never count as different.
		return (device is InControl.UnityInputDevice && (device.Name != pad.Name || ((InControl.UnityInputDevice)device).JoystickId != _pad.JoystickId));
	}

	public void loadUnsupportedProfile() {
		var customMappings = PanelData<DataSettings>.i.GetControllerProfile(pad.Name);
		
		loadDeviceProfile(customMappings);
	}

	public void loadDeviceProfile(CustomMappings mappings) {
		// Builds a fresh device on the same joystick id with the given mappings; a runtime device
		// loaded before is detached, the physical pad it replaces stays attached.
		var testDev = new InControl.UnityInputDevice(new InControl.RuntimeProfile(mappings, pad.Name), pad.JoystickId);
		if (runtimePad != null)
			InControl.InputManager.DetachDevice(runtimePad);
		runtimePad = testDev;
		InControl.InputManager.AttachDevice(testDev);
		
		_pad = testDev;
		InControl.InputManager.ActiveDevice = _pad;
	}

	public void DismissToMenu() {
			StartCoroutine(DismissToMenuC());
	}

	IEnumerator DismissToMenuC() {
		InControl.InputManager.OnActiveDeviceChanged -= testChangedDevice;

		yield return StartCoroutine(PanelUI<UIConfigureControls>.Disable(true));

		Log("Bringing menu");
		yield return StartCoroutine(PanelUI<UIMenu_Gamepad>.Enable(true));
		PanelUI<UIMenu_Gamepad>.UI.Focus();
	}

	public void RestoreOriginalPadConfiguration() {
		// Detaches only the runtime-profile device from loadDeviceProfile, never a physical pad.
		if (runtimePad != null)
			InControl.InputManager.DetachDevice(runtimePad);
		runtimePad = null;
		InControl.InputManager.ActiveDevice = originalPad;
		_pad = originalPad;
	}
}
