/*
 * Holds one stage's progress and stores it in the PlayerPrefs store under a key built from world
 * and stage. The value is the fields joined by underscores, and Load splits that string back in
 * the same field order.
 */
using UnityEngine;
public struct StageData
{
	public readonly int World;
	public readonly int Stage;

	public int MaxLevel;
	public bool Enabled;
	public bool Clear;
	public bool PerfectKill;
	public bool PerfectHull;
	public bool PerfectCoins;
	public double MaxScore;

	internal StageData (int world, int stage, bool enabled, bool clear, bool perfectKill, bool perfectArmor, bool perfectCoins, int maxLevel,double maxScore)
	{
		World = world;
		Stage = stage;
		Enabled = enabled;
		Clear = clear;
		PerfectKill = perfectKill;
		PerfectHull = perfectArmor;
		PerfectCoins = perfectCoins;
		MaxLevel = maxLevel;
		MaxScore = maxScore;
	}

	/// <summary>
	/// For example, world 1, stage 3 gives the key WORLD1_STAGE3, and the data string reads like
	/// True_False_False_False_False_2_1500.
	/// </summary>
	private static string StageKeyTemplate = "WORLD{0}_STAGE{1}";
	private static string StageDataTemplate = "{0}_{1}_{2}_{3}_{4}_{5}_{6}";
	private static string StageDataSeparator = "_";

	public void Save()
	{
		Save (false);
	}

	/// <summary>
	/// Without SaveToFile the store is not flushed; pass true or call Flush afterwards.
	/// </summary>
	public void Save(bool SaveToFile)
	{
		string stagekey = GetStageKey (World, Stage);
		string stageData = GetStageStringData ();
		PreviewLabs.PlayerPrefs.SetString (stagekey, stageData);

		if( SaveToFile )
		{
			PreviewLabs.PlayerPrefs.Flush ();
		}
	}

	public static StageData Load(int World,int Stage)
	{
		// A stage past 9 rolls over to stage 0 of the next world, so Load(1, 10) reads
		// WORLD2_STAGE0.
		if( Stage > 9 )
		{
			World++;
			Stage = 0;
		}

		string stageKey = GetStageKey (World, Stage);
		string stageData = PreviewLabs.PlayerPrefs.GetString( stageKey );

		string[] data = stageData.Split( StageDataSeparator.ToCharArray() );
		return new StageData (World, Stage, bool.Parse (data [0]), bool.Parse (data [1]), bool.Parse (data [2]), bool.Parse (data [3]), bool.Parse (data [4]), int.Parse (data [5]),double.Parse (data [6]));
	}

	public static StageData[] LoadAllFromWorld(int World)
	{
		StageData[] world = null;
		// Worlds below 4 hold ten stages and world 4 holds seven.
		if( World < 4 ) 
		{
			world = new StageData[10];
		}
		else if( World == 4 ) 
		{
			world = new StageData[7];
		}

		for( int i = 0; i < world.Length; i++ )
		{
			world[i] = Load(World,i);
		}

		return world;
	}

	public static void Flush()
	{
		PreviewLabs.PlayerPrefs.Flush ();
	}

	private static string GetStageKey(int World, int Stage)
	{
		return string.Format (StageKeyTemplate, World, Stage);
	}

	private string GetStageStringData()
	{
		return string.Format (StageDataTemplate, Enabled, Clear, PerfectKill, PerfectHull, PerfectCoins, MaxLevel, MaxScore);
	}
}
