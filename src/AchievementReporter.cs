/*
 * Reports achievements through Unity's Social API and keeps a local record of the ones that have
 * already succeeded. Package achievements are reported when a package's level tables count as
 * clear or perfect. Global achievements are reported when the clear or perfect counts summed over
 * all packages reach their thresholds. Records are marked and saved only inside a success
 * callback, so a failed report is tried again on a later call. SyncAchievement runs both kinds
 * once, guarded by a PlayerPrefs flag.
 */
using UnityEngine;

public class AchievementReporter
{
	public static void ReportProgressGlobal(Data.PackageAchievement achievement, int countClear, int countPerfect)
	{
		// Reports the clear achievement only if it has an id, is not yet recorded and the summed
		// clear count has reached its threshold; with count 10 it is reported when countClear is
		// 12 and skipped when it is 9.
		if(achievement.clear != null && achievement.clear != string.Empty && 
		   !achievement.record.isClear && achievement.count <= countClear)
		{
			string id = achievement.clear;
			Debug.Log("ReportScore : " + id);
			Social.ReportProgress(id, 100.0f, (bool success) => {		
				Debug.Log("ReportScore : " + id + "  Result : " + success.ToString());	
				if(success)
				{
					achievement.record.isClear = true;
					achievement.SaveContext();
				}
			});		
		}
		
		if(achievement.perfect != null && achievement.perfect != string.Empty && 
		   !achievement.record.isPerfect && achievement.count <= countPerfect)
		{
			string id = achievement.perfect;
			Debug.Log("ReportScore : " + id);	
			Social.ReportProgress(id, 100.0f, (bool success) => {		
				Debug.Log("ReportScore : " + id + "  Result : " + success.ToString());	
				if(success)
				{
					// A perfect implies a clear, so on success the clear id is reported too and
					// both flags are stored.
					Social.ReportProgress(achievement.clear, 100.0f, null);//update clear
					achievement.record.isClear = true;
					achievement.record.isPerfect = true;
					achievement.SaveContext();					
				}
			});		
		}
	}
	
	public static void ReportProgressPackage(Data.Package package)
	{
		if(package.clear != null && package.clear != string.Empty && 
		   !package.record.isClear && package.levelTables.IsClear())
		{
			string id = package.clear;
			Debug.Log("ReportScore : " + id);
			Social.ReportProgress(id, 100.0f, (bool success) => {		
				Debug.Log("ReportScore : " + id + "  Result : " + success.ToString());	
				if(success)
				{
					package.record.isClear = true;
					package.SaveContext();
				}
			});		
		}
		
		if(package.perfect != null && package.perfect != string.Empty && 
		   !package.record.isPerfect && package.levelTables.IsPerfect())
		{
			string id = package.perfect;
			Debug.Log("ReportScore : " + id);	
			Social.ReportProgress(id, 100.0f, (bool success) => {		
				Debug.Log("ReportScore : " + id + "  Result : " + success.ToString());	
				if(success)
				{
					Social.ReportProgress(package.clear, 100.0f, null);//update clear					
					package.record.isClear = true;
					package.record.isPerfect = true;
					package.SaveContext();					
				}
			});		
		}			
	}
	
	public static void SyncAchievement()
	{
		int sync = PlayerPrefs.GetInt("syncAchievements", 0);
		if(sync > 0) return;
		
		int countClear = 0;
		int countPerfect = 0;
		foreach(var package in DataContainer<Data.Root>.Data.packageTables.packages)
		{
			countClear += package.record.countClear;
			countPerfect += package.record.countPerfect;
			ReportProgressPackage(package);
		}
		
		// With no global achievements this returns before the flag is set, so the whole sync runs
		// again on the next call.
		if(DataContainer<Data.Root>.Data.packageTables.achievements == null ||
		   DataContainer<Data.Root>.Data.packageTables.achievements.Length <= 0)
		{
			return;
		}
		foreach(var achievement in DataContainer<Data.Root>.Data.packageTables.achievements)
		{
			ReportProgressGlobal(achievement, countClear, countPerfect);
		}
		
		// Set as soon as the reports are issued, without waiting for their callbacks.
		PlayerPrefs.SetInt("syncAchievements", 1);
	}

}
