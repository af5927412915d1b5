/*
 * Pairs a reset version with the list of per-level completion records and writes them through
 * SaveGameHelper, using the format, container and key from the settings.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UserSavedCompletion
{
    public int ResetVersion;
    public List<UserMissionCompletion> Completion;

    public UserSavedCompletion()
    {

    }

    public UserSavedCompletion(int resetVersion, List<UserMissionCompletion> completion)
    {
        ResetVersion = resetVersion;
        Completion = completion;
    }

	/// <summary>
	/// Called by MapController.SaveMapProgress method
	/// </summary>
    public void Save()
    {
        // On failure, only an error is logged; the object's fields stay as they were.
        if (!SaveGameHelper.Save(this, ScriptableObjectsManager.Settings.UserCompletionFormat, ScriptableObjectsManager.Settings.UserCompletionContainer, ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey))
        {
            DebugHelper.LogError("Error while saving user completion. completion have been reseted.");
        }
    }
}
