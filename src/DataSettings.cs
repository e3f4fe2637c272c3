/*
 * Keeps the game's settings and progress in the PreviewLabs.PlayerPrefs key-value store, through
 * typed getters that fall back to the Default fields when a key is missing and setters that flush
 * after writing. UpdateData is the startup entry point. It compares the stored data version with
 * ExpectedDataVersion: a missing version means a first install and builds fresh stage records and
 * default settings, while any other mismatch wipes everything through ResetGame and rebuilds. It
 * then pushes the saved quality level into Unity. Controller profiles are stored as strings under
 * keys made from a "profile_" prefix plus the controller name.
 */
using System.IO;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Handles all persistent data inside the game, providing an interface to communicate between the game logic and this singleton class
/// </summary>
public class DataSettings : PanelData<DataSettings> {
	#region CONSTANTS
	/// <summary>
	/// Probe key used only by HasPermissions, which writes it, reads it back and deletes it in the
	/// same call.
	/// </summary>
	private const string KEY_TEST_ACCESS_GRANTED = "TEST_ACCESS_GRANTED";
	/// <summary>
	/// A missing value reads as 0, which UpdateData treats as a first install.
	/// </summary>
	private const string KEY_DATA_VERSION = "VERSION";
	private const string KEY_SENSIBILITY = "FINGERSENSIBILITY";
	private const string KEY_MUSIC = "MUSIC";
	private const string KEY_FX = "FX";
	private const string KEY_QUALITY = "QUALITY";
	private const string KEY_DIFFICULTY = "DIFFICULTY";
	private const string KEY_ZOOM = "ZOOMINDEX";
	private const string KEY_PANORAMIC = "PANORAMIC";
	private const string KEY_DEBUG = "DEBUG";
	private const string KEY_LANGUAGE = "LANGUAGE";
	private const string KEY_LAST_WORLD = "LAST_WORLD";
	private const string KEY_LAST_STAGE = "LAST_STAGE";

	/*hangarkeys*/
	private const string KEY_SKILLS = "SKILL_STATUS";
	/// <summary>
	/// Callers pass these hangar keys to GetStatLevel and SetStatValue, except HANGAR_MONEY, which
	/// is stored as a string through GetHangarMoney and SetHangarMoney.
	/// </summary>
	public const string KEY_HANGAR_MONEY = "HANGAR_MONEY";
	public const string KEY_HANGAR_CRITICALCHANCE = "HANGAR_CRITICALCHANCE";
	public const string KEY_HANGAR_CRITICALDAMAGE = "HANGAR_CRITICALDAMAGE";
	public const string KEY_HANGAR_AMMODAMAGE = "HANGAR_AMMODAMAGE";
	public const string KEY_HANGAR_AMMOSPEED = "HANGAR_AMMOSPEED";
	public const string KEY_HANGAR_SHIELDRESISTANCE = "HANGAR_SHIELDRESISTANCE";
	public const string KEY_HANGAR_SHIELDRECOVERY = "HANGAR_SHIELDRECOVERY";
	public const string KEY_HANGAR_SPECIALCHARGE = "HANGAR_SPECIALCHARGE";
	public const string KEY_HANGAR_SPECIALDURATION = "HANGAR_SPECIALDURATION";
	public const string KEY_HANGAR_WEAPONCOOLDOWN = "HANGAR_WEAPONCOOLDOWN";
	public const string KEY_HANGAR_WEAPONMODEL = "HANGAR_WEAPONMODEL";

	//Skill keys
	private const string KEY_UNLOCKED_SKILL_LASER3 = "SKILL_UNLOCKED_LASER3";
	private const string KEY_UNLOCKED_SKILL_MULTI4 = "SKILL_UNLOCKED_MULTI4";
	private const string KEY_UNLOCKED_SKILL_COMPATIBLE_SHIELD = "SKILL_UNLOCKED_COMPATIBLE_SHIELD";
	private const string KEY_UNLOCKED_SKILL_AUTOCHARGE = "SKILL_UNLOCKED_AUTOCHARGE";
	private const string KEY_UNLOCKED_SKILL_METEOR_FIELD = "SKILL_UNLOCKED_METEOR_FIELD";
	private const string KEY_UNLOCKED_SKILL_MONEY_PRINTER = "SKILL_UNLOCKED_MONEY_PRINTER";
	#endregion

	#region PROTECTED_FIELDS
	public bool 	DefaultIsLandscape;
	public int 		DefaultLanguage;
	public int		DefaultLastPlayedWorld;
	public int		DefaultLastPlayedStage;
	/// <summary>
	/// These two fields have no initializer, so unset hangar stats read as 0 and unset skill
	/// unlocks read as false.
	/// </summary>
	int 			DefaultHangarStat;
	bool			DefaultUnlockSkillStatus;
	
	/// <summary>
	/// When the stored version is neither 0 nor this value, UpdateData deletes all data. For
	/// example, stored 1 with expected 2 wipes progress and recreates defaults.
	/// </summary>
	public int ExpectedDataVersion = 1;
	public float DefaultFingerSensibility = 1.5f;
	public float DefaultMusicVolume = 0.3f;
	public float DefaultFxVolume = 0.5f;
	public int DefaultQuality = 5;
	public int DefaultDifficulty = 1;
	public int DefaultZoom = 2;
	public int DefaultIsDebug = -1;
	/// <summary>
	/// Kept as a string so decimal.Parse in GetHangarMoney has a value to parse before any money
	/// has been saved.
	/// </summary>
	string DefaultHangarMoney = "0";
	/// <summary>
	/// GetSkillStatus returns this string as-is until SetSkillStatus stores one. This class never
	/// parses its contents.
	/// </summary>
	string DefaultSkillStatus = "yes_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no_no";
	#endregion

	#region SKILL
	/// <summary>
	/// Routes a skill type to its own per-key setter. Enum values without a case fall into default
	/// and store nothing.
	/// </summary>
	public void SetSkillUnlockStatus(SkillData.SkillType skill, bool status){
		switch(skill){
		case SkillData.SkillType.MoneyBoost :
			SetMoneyPrinterUnlockStatus(status);
			break;
		case SkillData.SkillType.ForceMeteors :
			SetMeteorFieldUnlockStatus(status);
			break;
		case SkillData.SkillType.Autocharge :
			SetAutochargeUnlockStatus(status);
			break;
		case SkillData.SkillType.ShieldCompatible :
			SetShieldCompatibleUnlockStatus(status);
			break;
		case SkillData.SkillType.Multi4 :
			SetMulti4UnlockStatus(status);
			break;
		case SkillData.SkillType.Laser3 :
			SetLaser3UnlockStatus(status);
			break;
		default:
			break;
		}
	}
	public bool GetMoneyPrinterUnlockStatus(){
		return GetUnlockSkillStatus(KEY_UNLOCKED_SKILL_MONEY_PRINTER);
	}
	public void SetMoneyPrinterUnlockStatus(bool status){
		SetUnlockSkillStatus(KEY_UNLOCKED_SKILL_MONEY_PRINTER, status);
	}
	public bool GetMeteorFieldUnlockStatus(){
		return GetUnlockSkillStatus(KEY_UNLOCKED_SKILL_METEOR_FIELD);
	}
	public void SetMeteorFieldUnlockStatus(bool status){
		SetUnlockSkillStatus(KEY_UNLOCKED_SKILL_METEOR_FIELD, status);
	}
	public bool GetAutochargeUnlockStatus(){
		return GetUnlockSkillStatus(KEY_UNLOCKED_SKILL_AUTOCHARGE);
	}
	public void SetAutochargeUnlockStatus(bool status){
		SetUnlockSkillStatus(KEY_UNLOCKED_SKILL_AUTOCHARGE, status);
	}
	public bool GetShieldCompatibleUnlockStatus(){
		return GetUnlockSkillStatus(KEY_UNLOCKED_SKILL_COMPATIBLE_SHIELD);
	}
	public void SetShieldCompatibleUnlockStatus(bool status){
		SetUnlockSkillStatus(KEY_UNLOCKED_SKILL_COMPATIBLE_SHIELD, status);
	}
	public bool GetMulti4UnlockStatus(){
		return GetUnlockSkillStatus(KEY_UNLOCKED_SKILL_MULTI4);
	}
	public void SetMulti4UnlockStatus(bool status){
		SetUnlockSkillStatus(KEY_UNLOCKED_SKILL_MULTI4, status);
	}
	public bool GetLaser3UnlockStatus(){
		return GetUnlockSkillStatus(KEY_UNLOCKED_SKILL_LASER3);
	}
	public void SetLaser3UnlockStatus(bool status){
		SetUnlockSkillStatus(KEY_UNLOCKED_SKILL_LASER3, status);
	}
	/// <summary>
	/// A key that was never written returns DefaultUnlockSkillStatus, which is false.
	/// </summary>
	bool GetUnlockSkillStatus(string key){
		return PreviewLabs.PlayerPrefs.GetBool(key,DefaultUnlockSkillStatus);
	}
	
	/// <summary>
	/// Flushing right after the write sends the change to storage at once instead of leaving it
	/// pending until some later flush.
	/// </summary>
	void SetUnlockSkillStatus(string key, bool status){
		PreviewLabs.PlayerPrefs.SetBool(key, status);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public string GetSkillStatus(){
		return PreviewLabs.PlayerPrefs.GetString(KEY_SKILLS, DefaultSkillStatus);
	}
	
	public void SetSkillStatus(string newSkillStatus){
		PreviewLabs.PlayerPrefs.SetString(KEY_SKILLS, newSkillStatus);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	#endregion
	
	#region HANGAR
	
	/// <summary>
	/// Parses with decimal.Parse in the current culture, matching Money.ToString() in
	/// SetHangarMoney. A stored string that is not a number throws FormatException.
	/// </summary>
	public decimal GetHangarMoney(){
		return decimal.Parse(PreviewLabs.PlayerPrefs.GetString(KEY_HANGAR_MONEY, DefaultHangarMoney));
	}
	public void SetHangarMoney(decimal Money){
		PreviewLabs.PlayerPrefs.SetString(KEY_HANGAR_MONEY, Money.ToString());
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Works with any key, but the public HANGAR constants are the ones meant here. Unset keys
	/// return 0.
	/// </summary>
	public int GetStatLevel(string Key){
		return PreviewLabs.PlayerPrefs.GetInt(Key, DefaultHangarStat);
	}
	
	public void SetStatValue(string Key, int Value){
		PreviewLabs.PlayerPrefs.SetInt(Key, Value);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	#endregion

	#region OVERRIDES

	/// <summary>
	/// Round-trips a 1 through the store with a fallback of 0, so it reports access only when the
	/// written value comes back.
	/// </summary>
	bool HasPermissions()
	{
		Log("Testing for storage permissions...");
		
		PreviewLabs.PlayerPrefs.SetInt(KEY_TEST_ACCESS_GRANTED, 1);
		int testResult = PreviewLabs.PlayerPrefs.GetInt(KEY_TEST_ACCESS_GRANTED, 0);
		PreviewLabs.PlayerPrefs.DeleteKey(KEY_TEST_ACCESS_GRANTED);
		
		Log((testResult == 1)? "Access allowed" : "Access denied");
		return (testResult == 1);
	}

	/// <summary>
	/// Worked trace: stored version 0 runs CreateNewData and stamps ExpectedDataVersion, and the
	/// re-read then ends the loop. Stored version 5 runs ResetGame, which deletes all keys and
	/// calls UpdateData again. That inner call sees 0 and creates fresh data, and the outer loop
	/// then re-reads the new version and exits.
	/// </summary>
	public override void UpdateData()
	{
		int currentDataVersion = PreviewLabs.PlayerPrefs.GetInt(KEY_DATA_VERSION, 0);
		Log("Data version found: " + currentDataVersion);
		while(currentDataVersion != ExpectedDataVersion)
		{
			switch (currentDataVersion) 
			{
			case 0: // first install
				Log("First run, creating new data");
				CreateNewData();
				//new data started with the current version
				PreviewLabs.PlayerPrefs.SetInt(KEY_DATA_VERSION, ExpectedDataVersion);
				break;
			default: // error, reset data
				Log("Outdated version found: " + currentDataVersion);
				ResetGame();
				break;
			}
			// The version is re-read from the store rather than tracked locally, so the loop ends
			// as soon as either branch has written ExpectedDataVersion.
			currentDataVersion = PreviewLabs.PlayerPrefs.GetInt(KEY_DATA_VERSION);
		}
				
		//make sure data is saved after update
		PreviewLabs.PlayerPrefs.Flush();
		
		//check if current quality differ from saved data, and apply it
		int savedQuality = GetQuality();
		// Unity's quality level is changed only when it differs from the saved index, which skips
		// a needless reapply on a normal startup.
		if (UnityEngine.QualitySettings.GetQualityLevel() != savedQuality)
		{
			ApplyQuality(savedQuality);
		}
	}
	
	/// <summary>
	/// This also removes the version key, so the next UpdateData treats the store as a first
	/// install.
	/// </summary>
	public void ResetAllData()
	{
		Log("Data has been deleted");
		
		PreviewLabs.PlayerPrefs.DeleteAll();
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Because ResetAllData clears the version, the UpdateData call here always takes the
	/// first-install path and rebuilds defaults.
	/// </summary>
	public void ResetGame ()
	{
		Log("Game data is bein reseted...");
		
		ResetAllData();
		UpdateData();
	}
	
	/// <summary>
	/// Creates 4 worlds of 10 stages (40 records), passing true as the third constructor argument
	/// only for world 0 stages 0 to 2. It then creates 8 records for world 4, with true only for
	/// stage 6. StageData.Flush runs once after all saves, and the default settings follow, each
	/// written through its own flushing setter.
	/// </summary>
	void CreateNewData()
	{
		// create all StageData
		for (int w = 0; w < 4; w++) {
			for (int s = 0; s < 10; s++)
			{
				StageData newData = new StageData(w, s, (w == 0 && (s <= 2)), false, false, false, false, 0, 0d);
				newData.Save();
			}
		}
		Log("Created data for campaign stages");
		for (int s = 0; s < 8; s++)
		{
			StageData newData = new StageData(4, s, (s == 6), false, false, false, false, 0, 0d);
			newData.Save();
		}
		Log("Created data for BossBattle and Survival");
		StageData.Flush();
		
		//create default configs
		Log("Creating default configuration data...");
		SetSensibility(DefaultFingerSensibility);
		SetMusicVolume(DefaultMusicVolume);
		SetFxVolume(DefaultFxVolume);
		SetQuality(DefaultQuality);
		SetDifficulty(DefaultDifficulty);
		SetLandscape(DefaultIsLandscape);
		SetZoom(DefaultZoom);
		SetDebug(DefaultIsDebug);
		SetLanguage(DefaultLanguage);
		// The last played position is stored as two separate ints, world first and stage second.
		SetLastStage(new int[2]{DefaultLastPlayedWorld,DefaultLastPlayedStage});
		
		Log("Default configuration finished");
	}
	
	/// <summary>
	/// Returns a new two-element array of world then stage, with each element falling back to its
	/// default on its own.
	/// </summary>
	public int[] GetLastStage()
	{
		return new int[2]
		{
			PreviewLabs.PlayerPrefs.GetInt(KEY_LAST_WORLD,DefaultLastPlayedWorld),
			PreviewLabs.PlayerPrefs.GetInt(KEY_LAST_STAGE,DefaultLastPlayedStage)
		};
	}
	
	/// <summary>
	/// Reads only indexes 0 and 1, so an array shorter than two elements throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void SetLastStage(int[] lastStage)
	{
		PreviewLabs.PlayerPrefs.SetInt(KEY_LAST_WORLD,lastStage[0]);
		PreviewLabs.PlayerPrefs.SetInt(KEY_LAST_STAGE,lastStage[1]);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public int GetLanguage()
	{
		return PreviewLabs.PlayerPrefs.GetInt(KEY_LANGUAGE, DefaultLanguage);
	}
	
	public void SetLanguage(int newLanguage)
	{
		PreviewLabs.PlayerPrefs.SetInt(KEY_LANGUAGE, newLanguage);
		PreviewLabs.PlayerPrefs.Flush();
	}

	public float GetSensibility()
	{
		return PreviewLabs.PlayerPrefs.GetFloat(KEY_SENSIBILITY, DefaultFingerSensibility);
	}
	
	public void SetSensibility(float newSensibility)
	{
		PreviewLabs.PlayerPrefs.SetFloat(KEY_SENSIBILITY, newSensibility);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public float GetMusicVolume()
	{
		return PreviewLabs.PlayerPrefs.GetFloat(KEY_MUSIC, DefaultMusicVolume);
	}
	
	public void SetMusicVolume(float newVolume)
	{
		PreviewLabs.PlayerPrefs.SetFloat(KEY_MUSIC, newVolume);
		PreviewLabs.PlayerPrefs.Flush();
	}

	/// <summary>
	/// Returns its input unchanged, so profile keys are "profile_" followed by the raw controller
	/// name.
	/// </summary>
	public string CalculateMD5Hash(string input)
	{
		return input;
	}
	
	/// <summary>
	/// Returns null for a null or empty name and for a name with no stored profile. Otherwise it
	/// rebuilds the mapping from the stored string.
	/// </summary>
	public CustomMappings GetControllerProfile(string controllerName)
	{
		if (string.IsNullOrEmpty(controllerName))
		{
			return null;
		}

		controllerName = CalculateMD5Hash (controllerName);

		string serializedData = PreviewLabs.PlayerPrefs.GetString("profile_"+controllerName, string.Empty);
		if (string.IsNullOrEmpty(serializedData))
		{
			return null;
		}

		CustomMappings deserializedData = new CustomMappings(serializedData);
		return deserializedData;
	}
	
	string SerializeToString(object obj)
	{
		var serializer = new XmlSerializer (obj.GetType());
		using (var writer = new System.IO.StringWriter()) {
			serializer.Serialize(writer, obj);
			return writer.ToString();
		}
	}
	
	private T DeserializeObject<T>(string data) where T : class {
		var deserializer = new XmlSerializer(typeof(T));
		using (var textReader = new StringReader(data))
		{
			return (deserializer.Deserialize(textReader)) as T;
		}
	}
	
	/// <summary>
	/// Stores profile.ToString(), which GetControllerProfile later hands to the CustomMappings
	/// string constructor, so those two must round-trip. A null profile throws
	/// NullReferenceException.
	/// </summary>
	public void SetControllerProfile(string controllerName, CustomMappings profile)
	{
		string serializedData = profile.ToString();
		controllerName = CalculateMD5Hash (controllerName);
		PreviewLabs.PlayerPrefs.SetString("profile_"+controllerName, serializedData);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	static string sanitizeString(string text)
	{
		string result = text.Replace(">", "sgte");
		result = result.Replace("<", "slte");
		result = result.Replace(":", "sdpe");
		result = result.Replace(System.Environment.NewLine, string.Empty);
		return result;
	}
	
	public float GetFxVolume()
	{
		return PreviewLabs.PlayerPrefs.GetFloat(KEY_FX, DefaultFxVolume);
	}
	
	public void SetFxVolume(float newVolume)
	{
		PreviewLabs.PlayerPrefs.SetFloat(KEY_FX, newVolume);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public int GetQuality()
	{
		return PreviewLabs.PlayerPrefs.GetInt(KEY_QUALITY, DefaultQuality);
	}
	
	public void SetQuality(int newQuality)
	{
		PreviewLabs.PlayerPrefs.SetInt(KEY_QUALITY, newQuality);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Only applies the level to Unity, with expensive changes enabled, and stores nothing;
	/// SetQuality is the call that persists it.
	/// </summary>
	public void ApplyQuality(int newQuality)
	{
		UnityEngine.QualitySettings.SetQualityLevel(newQuality, true);
	}
	
	public int GetDifficulty()
	{
		return PreviewLabs.PlayerPrefs.GetInt(KEY_DIFFICULTY, DefaultDifficulty);
	}
	
	public void SetDifficulty(int newDifficulty)
	{
		PreviewLabs.PlayerPrefs.SetInt(KEY_DIFFICULTY, newDifficulty);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public bool GetLandscape()
	{
		// Clamping makes any stored value above 1 read as landscape and any negative value read as
		// not landscape. For example, a stored 5 clamps to 1 and returns true.
		int panoramic = Mathf.Clamp(PreviewLabs.PlayerPrefs.GetInt(KEY_PANORAMIC, DefaultIsLandscape?1:0), 0, 1);
		return ( panoramic == 1 );
	}
	
	public void SetLandscape(bool panoramicStatus)
	{
		PreviewLabs.PlayerPrefs.SetInt(KEY_PANORAMIC, panoramicStatus? 1 : 0);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public int GetDebug()
	{
		return PreviewLabs.PlayerPrefs.GetInt(KEY_DEBUG, DefaultIsDebug);
	}
	
	public void SetDebug(int debugStatus)
	{
		PreviewLabs.PlayerPrefs.SetInt(KEY_DEBUG, debugStatus);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public int GetZoom()
	{
		return PreviewLabs.PlayerPrefs.GetInt(KEY_ZOOM, DefaultZoom);
	}
	
	public void SetZoom(int newZoomIndex)
	{
		PreviewLabs.PlayerPrefs.SetInt(KEY_ZOOM, newZoomIndex);
		PreviewLabs.PlayerPrefs.Flush();
	}

	#endregion
}
