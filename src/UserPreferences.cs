[System.Serializable]
public class UserPreferences
{
	public int AutosettingsLevel = 5;// highest number of particle = the highest graphics
    public bool AreVignetteAndBlurEffectsEnabled = true;
    public bool AreWaterEffectsEnabled = true;
    public bool AreEnvironementEffectsEnabled = true;
    /// <summary>
    /// Evaluated when the object is created, so a fresh preferences object starts its check clock
    /// at that moment.
    /// </summary>
    public double LastAutosettingsCheckMinute = GameDataHelper.NbMinutesSinceReferenceDay;
	public int AutosettingsNbChecks;

	public bool IsFullscreen = true;
	public float MusicVolume = 1;//Don't want exponential calculation in volume growth
	public float AmbienceVolume = 1;//Don't want exponential calculation in volume growth
	public float SoundsVolume = 1;//Don't want exponential calculation in volume growth

	/// <summary>
	/// Must stay in step with the field initializers above.
	/// </summary>
	public void Reset()
	{
		AutosettingsLevel = 5;
		AreVignetteAndBlurEffectsEnabled = true;
		AreWaterEffectsEnabled = true;
		AreEnvironementEffectsEnabled = true;
		LastAutosettingsCheckMinute = GameDataHelper.NbMinutesSinceReferenceDay;
		AutosettingsNbChecks = 0;

		IsFullscreen = true;
		MusicVolume = 1;//Don't want exponential calculation in volume growth
		AmbienceVolume = 1;//Don't want exponential calculation in volume growth
		SoundsVolume = 1;//Don't want exponential calculation in volume growth

		DebugHelper.LogWarning("User preferences have been resetted");
	}
}
