/*
 * Shows a two-button question through the UIDialog panel. MakeQuestion enables the panel, fills in
 * its texts and starts ShowDialog. ShowDialog polls Response each frame until FirstButtonSelected
 * or SecondButtonSelected sets it. It then hands the choice to the callback and disables the
 * panel.
 */
using UnityEngine;
using System.Collections;

public class DataDialog : PanelData<DataDialog> {
	
	public enum DialogResponseType { None, First, Second }

	public DialogResponseType Response;

	IEnumerator ShowDialog(System.Action<DialogResponseType> Callback) {
		Log("Waiting for player response...");
		// The reset runs when MakeQuestion starts the coroutine, so a choice left over from an
		// earlier dialog cannot end this one at once.
		Response = DialogResponseType.None;
		
		while (Response == DialogResponseType.None)
			yield return new WaitForEndOfFrame();
		
		Log("Player selected an option: " + Response);
		Callback(Response);
		
		StartCoroutine(PanelUI<UIDialog>.Disable(true));
	}

	public void FirstButtonSelected() {
		playSound();
		Response = DialogResponseType.First;
	}

	public void SecondButtonSelected() {
		playSound();
		Response = DialogResponseType.Second;
	}

	void playSound() {
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
	}

	public void MakeQuestion(string Title, string Message, string First, string Second, System.Action<DialogResponseType> Callback) {
		Log("Showing question panel");
		StartCoroutine(PanelUI<UIDialog>.Enable(true));
		PanelUI<UIDialog>.UI.SetQuestion(Title, Message, First, Second);
		StartCoroutine(PanelData<DataDialog>.i.ShowDialog(Callback));
	}
}
