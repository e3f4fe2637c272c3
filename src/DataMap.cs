/*
 * Tracks the last selected world and a duplicate-free list of stage indices whose challenges are
 * newly unlocked. It also starts a stage and answers completion questions. StartStage saves the
 * world and stage to DataSettings for campaign runs, then starts hiding the visible menu panels
 * for the current orientation. It then passes the type, world and stage to DataStage. The static
 * helpers load StageData records and check their clear or perfect flags.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class DataMap : PanelData<DataMap> {
	public int LastSelectedWorld;
	/// <summary>
	/// Kept free of duplicates by addNewUnlockedChallenge, so Count &gt; 0 means at least one
	/// distinct stage index is pending.
	/// </summary>
	public List<int> newUnlockedChallenges = new List<int>();
	
	public bool hasNewUnlockedChallenges() {
		return newUnlockedChallenges.Count > 0;
	}
	
	public bool hasNewUnlockedChallenge(int stageIndex) {
		return newUnlockedChallenges.Contains(stageIndex);
	}
	
	public void addNewUnlockedChallenge(int stageIndex) {
		if (!newUnlockedChallenges.Contains(stageIndex)) {
			newUnlockedChallenges.Add(stageIndex);
		}
	}
	
	/// <summary>
	/// Removing an index that is not in the list does nothing.
	/// </summary>
	public void removeNewUnlockedChallenge(int stageIndex) {
		if (newUnlockedChallenges.Contains(stageIndex)) {
			newUnlockedChallenges.Remove(stageIndex);
		}
	}
	
	/// <summary>
	/// The disable coroutines run only up to their first yield before this returns, so
	/// SetStageConfig runs while the panels may still be hiding.
	/// </summary>
	public void StartStage(DataStage.GameType GameType, int World, int Stage) {
		Log (string.Format ("Starting stage, Type: [{0}] WorldStage [{1}-{2}]", GameType, World, Stage));
		
		if (GameType == DataStage.GameType.Campaign) {
			Log ("Storing last played world: " + World);
			PanelData<DataSettings>.i.SetLastStage (new int[] { World, Stage });	
		}
		
		if (DataGame.Orientation == DataGame.OrientationType.Gamepad) {
			StartCoroutine( PanelUI<UIMenu_Gamepad>.Disable(true) );
		}
		else {
			// Quick turn off toggle animations
			PanelUI<UIMenu_Top>.UI.CampaignToggle.IsOn = false;
			PanelUI<UIMenu_Top>.UI.ExtraStagesToggle.IsOn = false;
			StartCoroutine( PanelUI<UIMenu_Top>.Disable(true) );
			StartCoroutine( PanelUI<UIMenu_Bottom>.Disable(true) );
		}
		
		if (PanelUI<UICampaign>.IsShowing)
			StartCoroutine( PanelUI<UICampaign>.Disable(true) );

		if (PanelUI<UIExtra>.IsShowing)
			StartCoroutine( PanelUI<UIExtra>.Disable(true) );
		
		PanelData<DataStage>.i.SetStageConfig (GameType, World, Stage);
	}
	
	public static bool hasCompletedStage(int world, int stage) {
		return StageData.Load(world, stage).Clear;
	}
	
	/// <summary>
	/// Worlds 0 to 3 are checked, and the loop returns false at the first stage that is not
	/// cleared. A world with zero stages adds no condition.
	/// </summary>
	public static bool hasCompletedCampaign() {
		for (int w=0; w<4; w++) {
			StageData[] worldStages = StageData.LoadAllFromWorld(w);
			for (int s=0; s<worldStages.Length; s++) {
				if (!worldStages[s].Clear)
					return false;
			}
		}
		
		return true;
	}
	
	public static bool hasAllCampaignMedals() {
		for (int w=0; w<4; w++) {
			StageData[] worldStages = StageData.LoadAllFromWorld(w);
			for (int s=0; s<worldStages.Length; s++) {
				// A stage counts only if all three perfect flags are set; any one missing fails
				// the whole check.
				if (!worldStages[s].PerfectCoins || !worldStages[s].PerfectHull || !worldStages[s].PerfectKill)
					return false;
			}
		}
		
		return true;
	}
}
