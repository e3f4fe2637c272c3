/*
 * Holds the player's options and applies them to audio, cameras, localization, the player's play
 * area and screen orientation. Each value is read from DataSettings by a Load method and pushed to
 * the component that uses it. Set methods write the new value through to DataSettings, then call
 * the matching Load to reapply it. They act only while ChangesAllowed is true, and only LoadData
 * sets that flag. UpdateData calls LoadData with both flags false, which locks out every Set call
 * until LoadData(true, ...) runs again.
 */
using System.Collections.Generic;

public class DataOptions : PanelData<DataOptions> {
	public const string KEY_DIFF_EASY = "OPTIONS_DIFFICULTY_EASY";
	public const string KEY_DIFF_NORMAL = "OPTIONS_DIFFICULTY_NORMAL";
	public const string KEY_DIFF_HARD = "OPTIONS_DIFFICULTY_HARD";
	public const string KEY_DIFF_INSANE = "OPTIONS_DIFFICULTY_INSANE";
	public const string KEY_LANG_ENGLISH = "OPTIONS_LANGUAGE_ENGLISH";
	public const string KEY_LANG_SPANISH = "OPTIONS_LANGUAGE_SPANISH";
	private const string KEY_LANG_FILE = "OPTIONS_LANGUAGE_FILENAME_";
	
	public float Sensibility = 2f;
	public float MusicVolume = 0.3f;
	public float FxVolume = 0.5f;
	/// <summary>
	/// Zoom indexes the camera FOV arrays in LoadZoom, so it must stay within their length.
	/// </summary>
	public int Language, Quality = 3, Difficulty = 1, Zoom = 2;
	public bool Landscape = true;
	
	public List<string> ListDifficulty = new List<string>();
	public List<string> ListLanguage = new List<string>();
	
	/// <summary>
	/// Starts false, so Set calls made before LoadData(true, ...) are ignored.
	/// </summary>
	private bool ChangesAllowed = false;
	public bool IsInGame = false;
	
	public override void UpdateData() {
		LoadData(false, false);
	}
	
	public void LoadData(bool allowChanges, bool isInGame) {
		Log (string.Format ("Loading player data, AllowChanges: [{0}] IsInGame: [{1}]", allowChanges, isInGame));
		ChangesAllowed = allowChanges;
		IsInGame = isInGame;
		
		// LoadLandscape only starts a coroutine. If the orientation changed and changes are
		// allowed, the rotation finishes after LoadData has returned.
		LoadLandscape();
		// The language must be set before LoadListItems so the list labels come back in the new
		// language.
		LoadLanguage (PanelData<DataSettings>.i.GetLanguage ());
		LoadListItems();
		LoadQuality();
		
		// Difficulty, sensitivity, volumes and zoom are skipped while a scene is loading;
		// landscape, language with its lists and quality are always applied.
		if (!PanelData<DataGame>.i.IsLoadingScene) {
			LoadDifficulty ();
			LoadSensibility ();
			LoadFx ();
			LoadMusic ();
			LoadZoom();
		}
	}
	
	private void LoadListItems() {
		// Clearing first keeps repeated loads from appending a second copy of each label.
		ListDifficulty.Clear();
		ListLanguage.Clear();
		ListDifficulty.TrimExcess();
		ListLanguage.TrimExcess();
		
		// The difficulty labels are added in the order easy, normal, hard, insane, and the
		// language labels in the order English, Spanish.
		ListDifficulty.AddRange(new string[] { Localization.instance.Get(KEY_DIFF_EASY), Localization.instance.Get(KEY_DIFF_NORMAL),
			Localization.instance.Get(KEY_DIFF_HARD), Localization.instance.Get(KEY_DIFF_INSANE) });
		ListLanguage.AddRange(new string[] { Localization.instance.Get(KEY_LANG_ENGLISH), Localization.instance.Get(KEY_LANG_SPANISH) });
		
		Log ("Localized list items loaded");
	}
	
	/// <summary>
	/// Unlike the other setters, this one returns without logging when changes are not allowed.
	/// </summary>
	public void SetFx(float newVolume) {
		if (!ChangesAllowed)
			return;
		
		PanelData<DataSettings>.i.SetFxVolume (newVolume);
		LoadFx ();
	}
	
	private void LoadFx() {
		FxVolume = PanelData<DataSettings>.i.GetFxVolume ();
		PanelData<DataMusic>.i.FxAudio.volume = FxVolume;
	}
	
	public void SetDifficulty(int newDifficulty) {
		if (!ChangesAllowed) {
			Log ("Changes not allowed");
			return;
		}
		
		// The value is stored and then read back by LoadDifficulty, so Difficulty reflects
		// whatever DataSettings returns.
		PanelData<DataSettings>.i.SetDifficulty (newDifficulty);
		LoadDifficulty();
	}
	
	private void LoadDifficulty() {
		Difficulty = PanelData<DataSettings>.i.GetDifficulty ();
		PanelData<DataStage>.i.applyDifficulty();
	}
	
	public void SetQuality(int newQuality) {
		if (!ChangesAllowed) {
			Log ("Changes not allowed");
			return;
		}
		
		PanelData<DataSettings>.i.SetQuality (newQuality);
		LoadQuality();
	}
	
	private void LoadQuality() {
		Quality = PanelData<DataSettings>.i.GetQuality ();
		PanelData<DataSettings>.i.ApplyQuality(Quality);
	}
	
	public void SetLanguage(int newLanguage) {
		if (!ChangesAllowed) {
			Log ("Changes not allowed");
			return;
		}
		
		PanelData<DataSettings>.i.SetLanguage (newLanguage);
		LoadLanguage (PanelData<DataSettings>.i.GetLanguage ());
		LoadListItems();
	}
	
	public void LoadLanguage(int languageIndex) {
		Language = languageIndex;
		// The key is built from the index, so Language 1 looks up "OPTIONS_LANGUAGE_FILENAME_1".
		// The localized value of that key becomes currentLanguage.
		Localization.instance.currentLanguage = Localization.instance.Get (KEY_LANG_FILE+Language);
	}
	
	public void SetSensibility(float newSensibility) {
		if (!ChangesAllowed) {
			Log ("Changes not allowed");
			return;
		}
		
		PanelData<DataSettings>.i.SetSensibility (newSensibility);
		// Here the argument is assigned directly rather than read back from DataSettings.
		Sensibility = newSensibility;
		applySensibility();
	}
	
	public void LoadSensibility() {
		Sensibility = PanelData<DataSettings>.i.GetSensibility();
		applySensibility();
	}
	
	private void applySensibility() {
		DataPlayer.i.Sensibility = Sensibility;
		DataPlayer.i.calculateVisualPlayArea();
	}
	
	public void SetMusic(float newMusicVolume) {
		if (!ChangesAllowed) {
			Log ("Changes not allowed");
			return;
		}

		PanelData<DataSettings>.i.SetMusicVolume(newMusicVolume);
		LoadMusic();
	}
	
	private void LoadMusic() {
		MusicVolume = PanelData<DataSettings>.i.GetMusicVolume ();
		PanelData<DataMusic>.i.FrontAudio.volume = MusicVolume;
		PanelData<DataMusic>.i.BackAudio.volume = MusicVolume;
	}
	
	public void LoadZoom() {
		Zoom = PanelData<DataSettings>.i.GetZoom ();
		// Both cameras get the same FOV, taken from the table for the orientation at call time.
		// Calling this before an orientation change leaves the other table's value in place.
		PanelData<DataCamera>.i.mainCamera.fieldOfView = DataGame.Landscape?  PanelData<DataCamera>.i.FOVLAndscape[Zoom] : PanelData<DataCamera>.i.FOVPortrait[Zoom];
		PanelData<DataCamera>.i.bulletCamera.fieldOfView = DataGame.Landscape? PanelData<DataCamera>.i.FOVLAndscape[Zoom] : PanelData<DataCamera>.i.FOVPortrait[Zoom];
		if (IsInGame)
			DataPlayer.i.calculateVisualPlayArea();
	}
	
	public void SetZoom(int newZoom) {
		if (!ChangesAllowed) {
			Log ("Changes not allowed");
			return;
		}

		PanelData<DataSettings>.i.SetZoom(newZoom);
		LoadZoom();
	}
	
	public void LoadLandscape() {
		StartCoroutine(LoadLandscapeC());
	}
	
	private System.Collections.IEnumerator LoadLandscapeC() {
		Log ("Loading landscape mode");
		bool wasLandscape = Landscape;
		// Gamepad mode always forces landscape, whatever setting is stored.
		Landscape = PanelData<DataSettings>.i.GetLandscape () || DataGame.Orientation == DataGame.OrientationType.Gamepad;
		if (Landscape!=wasLandscape) {
			Log ("Screen has changed orientation");
			// Only the bottom menu's disable is awaited. The top menu hides alongside it, and the
			// options toggle is switched off before rotation and back on after.
			if (ChangesAllowed) {
				// Quick turn off toggle animations
				Log ("Dismissing current panels");
				PanelUI<UIMenu_Bottom>.UI.OptionsToggle.IsOn = false;
				StartCoroutine( PanelUI<UIMenu_Top>.Disable(true) );
				yield return StartCoroutine( PanelUI<UIMenu_Bottom>.Disable(true) );
			}
			
			if (Landscape)
				UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.LandscapeLeft;
			else
				UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.Portrait;
			
			DataGame._Orientation = Landscape? DataGame.OrientationType.Landscape : DataGame.OrientationType.Portrait;
			Log ("Changing screen orientation to "+DataGame.Orientation);
			
			if (ChangesAllowed) {
				Log ("Bringing new panels");
				StartCoroutine( PanelUI<UIMenu_Top>.Enable(true) );
				yield return StartCoroutine( PanelUI<UIMenu_Bottom>.Enable(true) );
				PanelUI<UIMenu_Bottom>.UI.OptionsToggle.IsOn = true;
			}
		}
		
		// This runs even when the orientation did not change, so every landscape load recalculates
		// the play area unless a scene is loading.
		if (!PanelData<DataGame>.i.IsLoadingScene) {
			Log ("Recalculating game area");
			DataPlayer.i.calculateVisualPlayArea();		
		}
	}
	
	public void SetLandscapeMode(bool newLandscapeMode) {
		if (!ChangesAllowed) {
			Log ("Changes not allowed");
			return;
		}
		
		PanelData<DataSettings>.i.SetLandscape (newLandscapeMode);
		LoadLandscape();
	}
}
