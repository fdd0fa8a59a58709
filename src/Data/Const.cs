using UnityEngine;

namespace Data
{
	public static class Const
	{
		public const int MAX_STAR_COUNT = 3;

		// package name of the all-packages entry
		public const string iapAllPackages = "allpackages";
		// part of the name of every more-packages entry (its name is its packageSetId, e.g. morepackage1)
		public const string iapMorePackage = "morepackage";

		// the colour of flow i; the last one is for the dummy holes of a shared cell
		public static Color[] FlowColors = {
			new Color(1f, 0f, 0f),			// red
			new Color(0f, 0.55f, 0f),		// green
			new Color(0.1f, 0.25f, 1f),		// blue
			new Color(0.93f, 0.93f, 0f),	// yellow
			new Color(1f, 0.5f, 0f),		// orange
			new Color(0f, 1f, 1f),			// cyan
			new Color(1f, 0f, 1f),			// magenta
			new Color(0.65f, 0.16f, 0.16f),	// maroon
			new Color(0.5f, 0f, 0.5f),		// purple
			new Color(1f, 1f, 1f),			// white
			new Color(0.6f, 0.6f, 0.7f),	// grey
			new Color(0f, 1f, 0f),			// lime
			new Color(0.74f, 0.72f, 0.42f),	// tan
			new Color(0f, 0f, 0.55f),		// navy
			new Color(0f, 0.5f, 0.5f),		// teal
			new Color(1f, 0.6f, 0.8f),		// pink
			new Color(0.3f, 0.3f, 0.3f),	// dummy
		};

		// the two practice levels of the tutorial (5x5, no record file)
		public static Level defaultLevelTable1 { get { return Practice("0,0 0,4", "1,0 4,0 4,4 1,4", "1,1 3,1 3,3 1,3 1,2 2,2"); } }
		public static Level defaultLevelTable2 { get { return Practice("0,0 0,4", "1,4 4,4 4,0 1,0", "1,1 3,1 3,2 1,2", "1,3 3,3"); } }

		static Level Practice(params string[] flows)
		{
			LevelContainer container = new LevelContainer();
			LevelTable table = new LevelTable();
			foreach( string path in flows )
			{
				LevelTable.Flow flow = new LevelTable.Flow();
				flow.path = path;
				table.list.Add(flow);
			}
			container.tables.list.Add(table);
			container.records.Normalize(container.tables);
			return container.levels[0];
		}
	}
}
