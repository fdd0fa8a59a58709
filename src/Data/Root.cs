namespace Data
{
	/// <summary>
	/// The game's data: options, packages with their levels and time attacks, and what is being played.
	/// </summary>
	public class Root
	{
		public Options options = new Options();
		public PackageTables packageTables = new PackageTables();

		public Package currentPackage;
		public Level currentLevel;
		public string currentPackageSetId;
		public Level currentTimeAttackLevel;

		Package timeAttackPackage = null;

		// the trial package chosen for time attack, at first the saved choice
		public Package currentTimeAttackPackage
		{
			get
			{
				if( timeAttackPackage == null )
				{
					timeAttackPackage = packageTables.trialPackages[packageTables.record.trialPackage];
				}
				return timeAttackPackage;
			}
			set
			{
				timeAttackPackage = value;
			}
		}

		public int GetTotalStars()
		{
			return packageTables.record.totalStars;
		}

		public void SetTotalStars(int count)
		{
			packageTables.record.totalStars = count;
			packageTables.SaveContext();
		}

		// Clears the records of levels, packages and time attacks and the star total; keeps the
		// options, the chosen trial package and the reported achievements.
		public void ResetRecord()
		{
			PackageRecords records = new PackageRecords();
			records.trialPackage = packageTables.records.trialPackage;
			records.listAchievement = packageTables.records.listAchievement;
			records.Normalize(packageTables.tables);
			packageTables.records = records;
			packageTables.SaveContext();

			foreach( Package package in packageTables.packages )
			{
				if( package.name == Const.iapAllPackages || package.name.Contains(Const.iapMorePackage) ) { continue; }
				package.levelTables.Reset();
				package.levelTables.Save();
			}
			foreach( Package package in packageTables.trialPackages )
			{
				foreach( TimeAttack timeAttack in package.timeAttack )
				{
					timeAttack.record.count = -1;
					timeAttack.SaveContext();
				}
			}
		}
	}
}
