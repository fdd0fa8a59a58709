using System.IO;
using Data;
using Xunit;

public class DataTests
{
	// An unreadable record file gives way to the copy kept by the save before.
	[Fact]
	public void AnUnreadableRecordFileGivesWayToThePreviousSave()
	{
		TestGame.Fresh();
		Root root = DataContainer<Root>.Data;
		root.packageTables.record.trialPackage = 2;
		root.packageTables.SaveContext();
		root.SetTotalStars(5);
		File.WriteAllText(Path.Combine(TestGame.saveDir, "package_records.xml"), "<records");
		TestGame.Restart();
		root = DataContainer<Root>.Data;
		Assert.Equal(2, root.packageTables.record.trialPackage);
		Assert.Equal(0, root.GetTotalStars());
	}

	// Three stars up to one move a flow, two up to two moves a flow, else one.
	[Fact]
	public void StarsFallWithTheMovesOverTheFlowCount()
	{
		TestGame.Fresh();
		Level level = Const.defaultLevelTable1;
		int flows = level.flows.Length;
		Assert.Equal(Const.MAX_STAR_COUNT, level.CountStar(flows));
		Assert.Equal(2, level.CountStar(flows + 1));
		Assert.Equal(1, level.CountStar(flows * 2 + 1));
	}
}
