/*
 * Wraps the package and achievement tables from PackageContainer in Package and PackageAchievement
 * objects. Each array is built on first access and cached, so later calls return the same objects,
 * and saving goes through the container's Save.
 */
using System;
using System.Collections.Generic;

namespace Data
{
	/// <summary>
	/// The package tables and records (PackageContainer) as the screens read them.
	/// </summary>
	public class PackageTables : PackageContainer
	{
		Package[] _packages = null;
		Package[] _trialPackages = null;
		PackageAchievement[] _achievements = null;

		public Package[] packages
		{
			get
			{
				// The cache is never rebuilt, so a later change to tables.list does not show up in
				// this array.
				if( _packages == null ) { _packages = Wrap(tables.list); }
				return _packages;
			}
		}

		// the trial packages of time attack, 5x5 first
		public Package[] trialPackages
		{
			get
			{
				if( _trialPackages == null ) { _trialPackages = Wrap(tables.trial); }
				return _trialPackages;
			}
		}

		public PackageAchievement[] achievements
		{
			get
			{
				if( _achievements == null )
				{
					_achievements = new PackageAchievement[tables.listAchievement.Count];
					for( int i = 0; i < _achievements.Length; i++ ) { _achievements[i] = new PackageAchievement(this, tables.listAchievement[i]); }
				}
				return _achievements;
			}
		}

		public PackageRecords record { get { return records; } }

		public void SaveContext()
		{
			Save();
		}

		Package[] Wrap(List<PackageTable> list)
		{
			Package[] wrapped = new Package[list.Count];
			for( int i = 0; i < wrapped.Length; i++ ) { wrapped[i] = new Package(this, list[i]); }
			return wrapped;
		}
	}

	public static class PackageTablesExtensions
	{
		public static Package GetPackageByName(this PackageTables tables, string name)
		{
			// Searches linearly; it gives null when no package has the name and the first match
			// when several do.
			return Array.Find(tables.packages, item => item.name == name);
		}
	}
}
