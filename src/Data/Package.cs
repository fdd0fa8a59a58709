using System.Collections.Generic;

namespace Data
{
	/// <summary>
	/// A package: its table, its record in the package records, its levels and time attacks.
	/// </summary>
	public class Package
	{
		PackageTables owner;
		PackageTable table;

		// the time attack being played
		public TimeAttack currentTimeAttack;

		public Package(PackageTables owner, PackageTable table)
		{
			this.owner = owner;
			this.table = table;
		}

		public int num { get { return table.num; } }
		public string name { get { return table.name; } }
		public string display { get { return table.display; } }
		public string description { get { return table.description; } }
		public string iap { get { return table.iap; } }
		public string iapNew { get { return table.iapNew; } }
		public string packageSetId { get { return table.packageSetId; } }
		public string packageSetName { get { return table.packageSetName; } }
		public string addedVersion { get { return table.addedVersion; } }
		// achievement ids
		public string clear { get { return table.clear; } }
		public string perfect { get { return table.perfect; } }

		// r, g, b, a
		public byte[] color { get { return new byte[] { (byte)table.color_r, (byte)table.color_g, (byte)table.color_b, 255 }; } }

		public PackageRecord record { get { return table.refer; } }
		public LevelContainer levelTables { get { return table.levelContainer; } }
		public List<TimeAttack> timeAttack { get { return table.timeAttackContainer.tables.list; } }

		public void SaveContext()
		{
			owner.Save();
		}

		// Recomputes the record's counts and score from the level records and reports the package
		// and global achievements; true when the record changed.
		public bool SyncStatistics()
		{
			LevelRecords levels = levelTables.records;
			int countClear = levels.CountClear();
			int countPerfect = levels.CountPerfect();
			float score = levels.ScoreCurrent();
			bool changed = record.countClear != countClear || record.countPerfect != countPerfect || record.scoreCurrent != score;
			record.countClear = countClear;
			record.countPerfect = countPerfect;
			record.scoreCurrent = score;

			AchievementReporter.ReportProgressPackage(this);

			int totalClear = 0;
			int totalPerfect = 0;
			foreach( Package package in owner.packages )
			{
				totalClear += package.record.countClear;
				totalPerfect += package.record.countPerfect;
			}
			foreach( PackageAchievement achievement in owner.achievements )
			{
				AchievementReporter.ReportProgressGlobal(achievement, totalClear, totalPerfect);
			}
			return changed;
		}
	}
}
