using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SingleAchievementStoreConfig
{
	public StoreWithAchievementEnum Store;
	public string Id = "[TODO]";
}

[Serializable]
public class AchievementsStoreConfig
{
	public AchievementEnum Achievement;
	public List<SingleAchievementStoreConfig> StoresConfig;
	public string DescriptionIfNoStore;
}

public class AchievementsManager : MonoBehaviourSingleton<AchievementsManager>
{
	public List<AchievementsStoreConfig> Config;

	public bool IsActivated { get; private set; }

	public event EventHandler OnAuthenticateEvent;
	private void RaiseOnAuthenticateEvent(bool success)
	{
		if (OnAuthenticateEvent != null)
		{
			OnAuthenticateEvent(this, new BoolEventArgs(success));
		}
	}

	public void Init()
	{
		CheckDataIntegrity();

		Instance.IsActivated = false;

#if UNITY_IOS || UNITY_TVOS || UNITY_STANDALONE
		if (UseLocal)
		{
			Instance.IsActivated = true;
			MustCheckForAlreadyCompletedAchievement = false;
		}
#endif
	}
	public void Exit()
	{
	}
	
	private static StoreWithAchievementEnum? _store;
    public StoreWithAchievementEnum? Store
    {
        get { return _store; }
    }
    public bool UseLocal { get { return !_store.HasValue; } }
	public bool MustCheckForAlreadyCompletedAchievement;


    public void TryAuthenticate()
	{
		DebugHelper.Log("TryAuthenticate...");
		try
		{
			Social.localUser.Authenticate((bool success) =>
			{
				Instance.IsActivated = success;
				if (success)
				{
					DebugHelper.Log("... success!");
					MustCheckForAlreadyCompletedAchievement = true;
					UserDataManager.CheckForAlreadyCompletedAchievements();
				}
				else
				{
					DebugHelper.Log("... FAILURE!");
				}
				DebugHelper.Log("RaiseOnAuthenticateEvent(" + Instance.IsActivated.ToString() + ")");
				RaiseOnAuthenticateEvent(Instance.IsActivated);
			}
			);
		}
		catch (Exception e)
		{
			Instance.IsActivated = false;
			DebugHelper.LogException(e);
		}
	}

	private void CheckDataIntegrity()
	{
	}

    public void CompleteAchievement(AchievementEnum achievement)
    {
        DebugHelper.Log("CompleteAchievement " + achievement.ToString());
		if (IsActivated)
		{
			ReportProgress(achievement, 100f);
		}
    }

    public void ReportProgress(AchievementEnum achievement, float progress)
    {
        DebugHelper.Log("ReportProgress " + achievement.ToString());
		if (!IsActivated)
		{
			return;
		}

		if (UseLocal)
		{
			return;
		}
		// get id for current store
		string id = GetAchievementID(achievement);
    }

	private AchievementsStoreConfig GetAchievementConfig(AchievementEnum achievement)
	{
		AchievementsStoreConfig res = Config.SingleOrDefault(e => { return e.Achievement == achievement; });
		if (res == null)
		{
			DebugHelper.LogError("Couldn't get achievement config for : " + achievement);
		}
		return res;
	}
	public string GetAchievementDescription(AchievementEnum achievement)
	{
		AchievementsStoreConfig config = GetAchievementConfig(achievement);
		if (config == null)
		{
			return null;
		}
		return config.DescriptionIfNoStore;
	}
	private string GetAchievementID(AchievementEnum achievement)
	{
		AchievementsStoreConfig config = GetAchievementConfig(achievement);
		if (config != null)
		{
			SingleAchievementStoreConfig res = config.StoresConfig.SingleOrDefault(e => { return e.Store == _store; });
			if (res != null)
			{
				return res.Id;
			}
		}
		return null;
	}
	public List<AchievementEnum> GetAllAchievements()
	{
		List<AchievementEnum> res = new List<AchievementEnum>();
		foreach (AchievementsStoreConfig e in Config)
		{
			res.Add(e.Achievement);
		}
		return res;
	}
	public void DisplayAchievementsList()
	{
		DebugHelper.Log("DisplayAchievementsList");
		if (UseLocal)
		{
			return;
		}
	}
}
