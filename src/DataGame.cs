/*
 * Runs startup and shutdown of the game. Start branches on IsLoadingScene. The loading scene shows
 * a progress panel and loads the "main" scene asynchronously. The main scene loads options, shows
 * the title, picks a background and runs LoadCache, which activates and then kills a batch of
 * effects while driving the title's progress bar, then dismisses the title. QuitGame hides
 * whichever menus the current orientation uses, moves the player up and quits. An application
 * pause pauses a running stage.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using InControl;
using System.Collections.Generic;

public class DataGame : PanelData<DataGame> {

	const string LANG_CACHE_TITLE 		= "GAMEMANAGER_CACHE_TITLE";
	const string LANG_CACHE_BONUS 		= "GAMEMANAGER_CACHE_BONUS";
	const string LANG_CACHE_CHALLENGES	= "GAMEMANAGER_CACHE_CHALLENGES";
	const string LANG_CACHE_EFFECTS		= "GAMEMANAGER_CACHE_EFFECTS";
	const string LANG_CACHE_PLAYERBULLETS= "GAMEMANAGER_CACHE_PLAYERBULLETS";
	const string LANG_CACHE_ENEMYBULLETS = "GAMEMANAGER_CACHE_ENEMYBULLETS";
	const string LANG_CACHE_ENEMIES    = "GAMEMANAGER_CACHE_ENEMIES";
	const string LANG_CACHE_RESTING    = "GAMEMANAGER_CACHE_RESTING";
	const string LANG_CACHE_DESTROYING = "GAMEMANAGER_CACHE_DESTROYING";

	public enum OrientationType { 
		Portrait, 
		Landscape, 
		All, 
		Gamepad
	}

	public bool LogAll;

	public bool Debug;

	public bool ResetData;

	public bool IsLoadingScene;

	public float TitleDelay = 2;

	public string AnalyticsKey = "UA-00000000-0";

	public float CacheSleepTime = 2f;

	public int CacheBonusCount = 1;
	public int CacheChallengeCount = 1;
	public int CacheEffectCount = 1;
	public int CacheEnemyCount = 1;
	public int CachePBulletCount = 10;
	public int CacheEBulletCount = 10;

	/// <summary>
	/// Only read by Orientation when no usable input device is active.
	/// </summary>
	public static OrientationType _Orientation = OrientationType.Gamepad;

	public const string GA_CAT_LONG_PROCESS = "long process";

	public const string GA_CAT_PANEL_CHANGE = "panel change";

	public const string GA_CAT_PREF_CHANGE = "preferences changed";

	public const string GA_CAT_MONEY = "money operation";

	public const string GA_CAT_GAMEPLAY = "gameplay";

	/// <summary>
	/// True for Gamepad as well, so gamepad play always counts as landscape.
	/// </summary>
	public static bool Landscape {
		get {
			return Orientation == OrientationType.Gamepad || Orientation == OrientationType.Landscape;
		}
	}

	public static OrientationType Orientation {
		get {
			// Any active device whose lowercased name does not contain "null" forces Gamepad,
			// whatever _Orientation holds.
			return (InputManager.ActiveDevice != null && !InputManager.ActiveDevice.Name.ToLower().Contains("null")) ?
				OrientationType.Gamepad : _Orientation;
		}
	}

	/// <summary>
	/// Set to true only at the end of LoadCache.
	/// </summary>
	public bool HasBuiltLowLevelCache {
		get;
		set;
	}

	IEnumerator LoadCache() {

		yield return new WaitForSeconds(1);
		// The loop ends as soon as either the stage is ready or the title is showing.
		while (!PanelData<DataStage>.Ready && !PanelUI<UITitle>.IsShowing)
			yield return new WaitForEndOfFrame();

		List<SwarmItem> cachedItems = new List<SwarmItem>();

		// this line is to pre-build the enums!!
		HelperSkillAttack.GetRandomAttackSkill(AIProxy.EnemyTierType.BOSS_1A, HelperSkillAttack.SkillCategory.SpecialAttack);
		HelperSkillEvasion.GetRandomEvasionSkill(AIProxy.EnemyTierType.BOSS_1A, HelperSkillEvasion.SkillCategory.SpecialEvasion);
			
		int times = 4;
		int effectCount = 4;
		// 4 rounds of 4 effects give 16 activations and 16 kills, so total is 32 and the bar
		// reaches 32/32 = 1 after the last kill. Dividing int current by float total keeps the
		// fraction from truncating to 0.
		float total = times * effectCount * 2;
		int current = 0;
		for (int i = 0; i < times; i++) {

			EffectLoop loopEffect = (EffectLoop)PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectNames.LargeExplosion);
			cachedItems.Add(loopEffect);
			// Each activated effect is relocated to a point 5000 units along +x.
			loopEffect.Relocate(Vector3.right * 5000);
			current++;

			loopEffect = (EffectLoop)PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectNames.BoltTrack);
			cachedItems.Add(loopEffect);
			loopEffect.Relocate(Vector3.right * 5000);
			current++;

			loopEffect = (EffectLoop)PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectNames.Quasar);
			cachedItems.Add(loopEffect); 
			loopEffect.Relocate(Vector3.right * 5000);
			current++;

			loopEffect = (EffectLoop)PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectNames.Implosion);
			cachedItems.Add(loopEffect);
			loopEffect.Relocate(Vector3.right * 5000);
			current++;

			PanelUI<UITitle>.UI.setProgress(current / total);

			// One batch of four effects per fixed step.
			yield return new WaitForFixedUpdate();
		}
			
		yield return new WaitForSeconds(1);	
		// Kills every cached item one per fixed step, each kill also advancing the progress count.
		for (int i = 0; i < cachedItems.Count; i++) {
			cachedItems[i].Kill();
			current++;
			PanelUI<UITitle>.UI.setProgress(current / total);
			yield return new WaitForFixedUpdate();
		}

		PanelData<DataGame>.i.HasBuiltLowLevelCache = true;
		PanelUI<UITitle>.UI.Dismiss();
	}

	/// <summary>
	/// For each prefab slot, activates itemCount items into the caller's cacheList. Empty prefab
	/// slots add nothing but still wait a frame. For example, 3 slots with itemCount 2 take 6
	/// frames.
	/// </summary>
	IEnumerator ProcessCacheGroup(string statusTextKey, int itemCount, SwarmItemManager swarmGroup, List<SwarmItem> cacheList) {

		var prefabList = swarmGroup.itemPrefabs;
		
		for (int i = 0; i < prefabList.Length; i++) {
			for (int k = 0; k < itemCount; k++) {
				if (prefabList[i].prefab != null) {
					var tempItem = swarmGroup.ActivateItem(i);
					cacheList.Add(tempItem);
					Log(tempItem, "Added to cache");
				}

				yield return new WaitForEndOfFrame();
			}
		}
	}

	public override void Start() {
		Application.targetFrameRate = 60;

		if (ResetData) {
			PanelData<DataSettings>.i.ResetGame();
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
				
		// Main-scene path; the early return keeps the loading-scene steps below from running.
		if (!IsLoadingScene) {
			PanelData<DataOptions>.i.LoadLandscape();
			StartCoroutine(ShowTitle());
			base.Start();

			PanelData<DataStage>.i.setRandomBackgroundScene();

			Log("Reached main screen, starting game");

			StartCoroutine(LoadCache());
			return;
		} 

		// Loading-scene path.
		base.Start();
		Log("Reached loading screen");
		StartCoroutine(LoadMainLevelAsync());
		
	}

	IEnumerator LoadMainLevelAsync() {
		yield return StartCoroutine(PanelUI<UILoadingProgress>.Enable(true));

		AsyncOperation async = Application.LoadLevelAsync("main");

		// The async progress is pushed to the panel every frame until the load completes, then
		// forced to 1.
		while (!async.isDone) {
			PanelUI<UILoadingProgress>.UI.SetProgress(async.progress);
			yield return new WaitForEndOfFrame();			
		}

		PanelUI<UILoadingProgress>.UI.SetProgress(1);
		yield return new WaitForSeconds(1);
	}
	
	IEnumerator ShowTitle() {
		PanelData<DataCamera>.i.refreshBackgroundCamera();
		PanelData<DataMusic>.i.CrossfadeTrackC(DataMusic.MusicTrackFiles.Menu1, false, false);
		yield return StartCoroutine(PanelUI<UITitle>.Enable(true));
		// The loading panel is only hidden when it is ready, which is the case after arriving from
		// the loading scene.
		if (PanelUI<UILoadingProgress>.Ready) 
			StartCoroutine(PanelUI<UILoadingProgress>.Disable(true));
	}

	public void QuitGame() {
		StartCoroutine(QuitGameC());
	}

	IEnumerator QuitGameC() {
		// Non-gamepad orientations use the top and bottom menus, so their toggles are switched off
		// before both panels are disabled.
		if (Orientation != OrientationType.Gamepad) {
			PanelUI<UIMenu_Top>.UI.CampaignToggle.IsOn = false;
			PanelUI<UIMenu_Top>.UI.ExtraStagesToggle.IsOn = false;
			PanelUI<UIMenu_Bottom>.UI.HangarToggle.IsOn = false;
			PanelUI<UIMenu_Bottom>.UI.SkillsToggle.IsOn = false;
			PanelUI<UIMenu_Bottom>.UI.OptionsToggle.IsOn = false;
			PanelUI<UIMenu_Bottom>.UI.CreditsToggle.IsOn = false;

			StartCoroutine(PanelUI<UIMenu_Top>.Disable(true));
			StartCoroutine(PanelUI<UIMenu_Bottom>.Disable(true));
		} else {
			StartCoroutine(PanelUI<UIMenu_Gamepad>.Disable(true));
		}

		iTweenExtensions.MoveBy(DataPlayer.i.gameObject, Vector3.up * 1200, 2, 0, EaseType.easeOutSine);

		// The wait matches the 2-second move of the player, so the quit happens after the move
		// finishes.
		yield return new WaitForSeconds(2);
		Log("Quitting game");
		Application.Quit();
	}

	void OnApplicationPause(bool pauseStatus) {
		// Only a stage that is playing and not already paused gets paused, so Pause is never
		// called twice.
		if (pauseStatus && PanelData<DataStage>.i.IsPlaying && !PanelData<DataStage>.i.GameIsPaused)
			PanelData<DataStage>.i.Pause();
	}
}
