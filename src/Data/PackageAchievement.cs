namespace Data
{
	/// <summary>
	/// A global achievement: reached when count levels, summed over the packages, are clear (or perfect).
	/// </summary>
	public class PackageAchievement
	{
		PackageTables owner;
		PackageAchievementTable table;

		public PackageAchievement(PackageTables owner, PackageAchievementTable table)
		{
			this.owner = owner;
			this.table = table;
		}

		public int count { get { return table.count; } }
		// achievement ids
		public string clear { get { return table.clear; } }
		public string perfect { get { return table.perfect; } }

		public PackageAchievementRecord record { get { return owner.records.GetPackageAchievementRecord(table); } }

		public void SaveContext()
		{
			owner.Save();
		}
	}
}
