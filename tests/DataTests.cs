using System;
using System.Collections.Generic;
using System.IO;
using Data;
using Xunit;

public class DataTests
{
	static Point P(int x, int y) { return new Point(x, y); }

	[Fact]
	public void RecordsAreReadBackAfterARestart()
	{
		TestGame.Fresh();
		Root root = DataContainer<Root>.Data;
		Package pack = root.packageTables.packages[0];
		Level[] levels = pack.levelTables.levels;
		Assert.False(levels[0].record.locked);
		Assert.True(levels[1].record.locked);
		Assert.Same(root.packageTables.trialPackages[0], root.currentTimeAttackPacakge);
		Assert.Equal(-1, root.packageTables.trialPackages[2].timeAttack[1].record.count);

		levels[0].record.best = 7;
		levels[0].SaveContext();
		levels[1].record.locked = false;
		levels[1].SaveContext();
		pack.record.page = 1;
		pack.SaveContext();
		root.packageTables.record.trialPackage = 2;
		root.packageTables.SaveContext();
		root.packageTables.trialPackages[2].timeAttack[1].record.count = 4;
		root.packageTables.trialPackages[2].timeAttack[1].SaveContext();
		root.options.record.isFirstLaunch = false;
		root.options.record.sfx = false;
		root.options.SaveContext();
		root.SetTotalStars(5);

		TestGame.Restart();
		root = DataContainer<Root>.Data;
		levels = root.packageTables.packages[0].levelTables.levels;
		Assert.Equal(7, levels[0].record.best);
		Assert.False(levels[1].record.locked);
		Assert.True(levels[2].record.locked);
		Assert.Equal(1, root.packageTables.packages[0].record.page);
		Assert.Same(root.packageTables.trialPackages[2], root.currentTimeAttackPacakge);
		Assert.Equal(4, root.currentTimeAttackPacakge.timeAttack[1].record.count);
		Assert.False(root.options.record.isFirstLaunch);
		Assert.False(root.options.record.sfx);
		Assert.True(root.options.record.isFirstPackage);
		Assert.Equal(5, root.GetTotalStars());

		// an unreadable record file gives way to the copy kept by the save before
		File.WriteAllText(Path.Combine(TestGame.saveDir, "package_records.xml"), "<records");
		TestGame.Restart();
		root = DataContainer<Root>.Data;
		Assert.Equal(2, root.packageTables.record.trialPackage);
		Assert.Equal(0, root.GetTotalStars());
	}

	[Fact]
	public void ResetRecordClearsLevelsPackagesTimeAttacksAndStars()
	{
		TestGame.Fresh();
		Root root = DataContainer<Root>.Data;
		Level[] levels = root.packageTables.packages[1].levelTables.levels;
		levels[0].record.best = 3;
		levels[1].record.locked = false;
		levels[0].SaveContext();
		root.packageTables.packages[1].record.page = 1;
		root.packageTables.trialPackages[0].timeAttack[0].record.count = 9;
		root.packageTables.trialPackages[0].timeAttack[0].SaveContext();
		root.SetTotalStars(3);
		root.options.record.isFirstLaunch = false;
		root.options.SaveContext();

		root.ResetRecord();
		for (int start = 0; start < 2; start++) {
			if (start == 1) {
				TestGame.Restart();
				root = DataContainer<Root>.Data;
				levels = root.packageTables.packages[1].levelTables.levels;
			}
			Assert.Equal(0, levels[0].record.best);
			Assert.False(levels[0].record.locked);
			Assert.True(levels[1].record.locked);
			Assert.Equal(0, root.packageTables.packages[1].record.page);
			Assert.Equal(-1, root.packageTables.trialPackages[0].timeAttack[0].record.count);
			Assert.Equal(0, root.GetTotalStars());
			Assert.False(root.options.record.isFirstLaunch);
		}
	}

	[Fact]
	public void FlowsAreStoredAsCornerPoints()
	{
		TestGame.Fresh();
		Level level = Const.defaultLevelTable1;
		byte[] flow = level.flows[1];
		List<Point> corners = level.ToListPoint(flow);
		Assert.Equal(new[] { P(1, 0), P(4, 0), P(4, 4), P(1, 4) }, corners);
		List<Point> cells = level.DeCompress(flow);
		Assert.Equal(11, cells.Count);
		Assert.Equal(new[] { P(1, 0), P(2, 0), P(3, 0), P(4, 0), P(4, 1) }, cells.GetRange(0, 5));
		Assert.Equal(corners, level.Compress(cells));
		cells.Reverse();
		corners.Reverse();
		Assert.Equal(corners, level.Compress(cells));

		Point start, end;
		level.GetPairPoints(flow, out start, out end);
		Assert.Equal(P(1, 0), start);
		Assert.Equal(P(1, 4), end);
		Assert.Same(flow, level.GetFlow(end, start));
		Assert.Null(level.GetFlow(start, P(0, 0)));

		Assert.Equal(25, level.GetFillCount());
		// the cross level: 25 cells, the cross cell passed by two flows
		Level cross = DataContainer<Root>.Data.packageTables.GetPackageByName("special").levelTables.levels[3];
		Assert.Single(cross.cross.ToListPoint());
		Assert.Equal(26, cross.GetFillCount());

		int flows = level.flows.Length;
		Assert.Equal(Const.MAX_STAR_COUNT, level.CountStar(flows));
		Assert.Equal(2, level.CountStar(flows + 1));
		Assert.Equal(1, level.CountStar(flows * 2 + 1));
	}

	[Fact]
	public void EveryShippedLevelIsASolution()
	{
		TestGame.Fresh();
		Root root = DataContainer<Root>.Data;
		List<Package> packs = new List<Package>(root.packageTables.packages);
		packs.AddRange(root.packageTables.trialPackages);
		int count = 0;
		foreach (Package pack in packs) {
			if (pack.name == Const.iapAllPackages || pack.name.Contains(Const.iapMorePackage)) continue;
			Assert.NotEmpty(pack.levelTables.levels);
			foreach (Level level in pack.levelTables.levels) {
				CheckSolution(pack.name + " level " + level.num, level);
				count++;
			}
		}
		CheckSolution("tutorial 1", Const.defaultLevelTable1);
		CheckSolution("tutorial 2", Const.defaultLevelTable2);
		Assert.True(root.packageTables.GetPackageByName("bonus").levelTables.levels.Length > 30);
		Assert.True(count > 60);
	}

	// A flow passes straight through a bridge (two flows, one each way), turns in a bend, never
	// enters a block; a cross carries two flows on different sides. Other cells hold one flow, but
	// for a cell where 2-3 flows end (line mode) or where flow i ends and flow i+1 starts (link mode).
	static void CheckSolution(string name, Level level)
	{
		var kinds = new Dictionary<Point, string>();
		foreach (Point p in level.bridge.ToListPoint()) kinds[p] = "bridge";
		foreach (Point p in level.block.ToListPoint()) kinds[p] = "block";
		foreach (Point p in level.bend.ToListPoint()) kinds[p] = "bend";
		foreach (Point p in level.cross.ToListPoint()) kinds[p] = "cross";
		// two flows at least: Cell's not-filled blink picks a flow colour other than the last one
		Assert.True(level.flows.Length >= 2 && level.flows.Length < Const.FlowColors.Length, name);

		var passes = new Dictionary<Point, List<(int flow, Point? from, Point? to)>>();
		for (int f = 0; f < level.flows.Length; f++) {
			byte[] flow = level.flows[f];
			List<Point> cells = level.DeCompress(flow);
			Assert.True(level.ToListPoint(flow).Count >= 2, name);
			Assert.Equal(level.ToListPoint(flow), level.Compress(cells));
			Assert.Same(flow, level.GetFlow(cells[0], cells[cells.Count - 1]));
			for (int i = 0; i < cells.Count; i++) {
				Point c = cells[i];
				Assert.True(c.x >= 0 && c.x < level.width && c.y >= 0 && c.y < level.height, name + " out " + c);
				Assert.Equal(i, cells.IndexOf(c));
				if (i > 0) Assert.Equal(1, Math.Abs(c.x - cells[i - 1].x) + Math.Abs(c.y - cells[i - 1].y));
				if (!passes.ContainsKey(c)) passes[c] = new List<(int, Point?, Point?)>();
				passes[c].Add((f, i > 0 ? cells[i - 1] : (Point?)null, i + 1 < cells.Count ? cells[i + 1] : (Point?)null));
			}
		}
		for (int x = 0; x < level.width; x++) {
			for (int y = 0; y < level.height; y++) {
				Point c = P(x, y);
				string kind = kinds.ContainsKey(c) ? kinds[c] : "normal";
				var list = passes.ContainsKey(c) ? passes[c] : new List<(int flow, Point? from, Point? to)>();
				string at = name + " " + kind + " " + c;
				if (kind == "block") { Assert.True(list.Count == 0, at); continue; }
				Assert.True(list.Count > 0, at + " empty");
				bool ends = list.TrueForAll(pass => pass.from == null || pass.to == null);
				if (kind == "normal") {
					if (list.Count == 1) continue;
					Assert.True(ends, at);
					if (level.IsFlowLink()) Assert.True(list.Count == 2 && list[1].flow == list[0].flow + 1, at);
					else Assert.True(list.Count <= 3, at);
					continue;
				}
				Assert.True(list.TrueForAll(pass => pass.from != null && pass.to != null), at + " end");
				Func<int, bool> straight = i => list[i].from.Value.x == list[i].to.Value.x || list[i].from.Value.y == list[i].to.Value.y;
				if (kind == "bend") Assert.True(list.Count == 1 && !straight(0), at);
				if (kind == "bridge") Assert.True(list.Count == 2 && straight(0) && straight(1) && (list[0].from.Value.y == y) != (list[1].from.Value.y == y), at);
				if (kind == "cross") {
					var sides = new HashSet<Point> { list[0].from.Value, list[0].to.Value, list[1].from.Value, list[1].to.Value };
					Assert.True(list.Count == 2 && list[0].flow != list[1].flow && sides.Count == 4, at);
				}
			}
		}
		if (level.IsFlowLink()) {
			for (int f = 0; f + 1 < level.flows.Length; f++) {
				Point start, end, next, last;
				level.GetPairPoints(level.flows[f], out start, out end);
				level.GetPairPoints(level.flows[f + 1], out next, out last);
				Assert.True(end == next, name + " chain " + f);
			}
		}
	}
}
