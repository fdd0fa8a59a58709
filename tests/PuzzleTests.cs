using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The puzzle's rules through PuzzleCtrl: a board built as the player builds it, played by touching
/// its cells through the engine's input, which InputManager passes on as the scenes have it.
/// </summary>
public class PuzzleTests
{
	PuzzleCtrl puzzle;
	Camera cam;
	Level level;
	int clears;
	Cell lastClear;

	void Build()
	{
		TestGame.Fresh();
		Engine.prefabLoader = Prefabs.Load;
		Screen.width = 640;
		Screen.height = 1136;
		Engine.Load(() => {
			new GameObject("InputManager").AddComponent<InputManager>();
			var root = new GameObject("Board");
			cam = Prefabs.Add<Camera>(Prefabs.Child(root, "Camera"));
			cam.orthographicSize = 10f;
			cam.transform.localPosition = new Vector3(0f, 0f, -10f);
			puzzle = root.AddComponent<PuzzleCtrl>();
			Prefabs.Setup(puzzle, root, cam);
		});
		puzzle.onPuzzleClear += cell => { clears++; lastClear = cell; };
		Engine.Frame();
	}

	void Play(string pack, int index)
	{
		if (puzzle == null) Build();
		level = DataContainer<Root>.Data.packageTables.GetPackageByName(pack).levelTables.levels[index];
		puzzle.LoadLevel(level);
		clears = 0;
		lastClear = null;
	}

	Cell C(int x, int y) { return puzzle.map[x, y]; }

	void Touch(Cell cell, bool pressed)
	{
		Input.SetMouse(cam.WorldToScreenPoint(cell.transform.position), pressed);
		Engine.Frame();
	}

	/// <summary>Presses the first of the points "x,y x,y ...", drags over the others and lets go on the last.</summary>
	void Draw(string points)
	{
		var cells = points.Split(' ').Select(p => p.Split(',')).Select(p => C(int.Parse(p[0]), int.Parse(p[1]))).ToList();
		Touch(cells[0], true);
		foreach (var cell in cells.Skip(1)) Touch(cell, true);
		Touch(cells[cells.Count - 1], false);
	}

	/// <summary>Draws flow i of the level along its solution.</summary>
	void Solve(int i)
	{
		Draw(string.Join(" ", level.ToListPoint(level.flows[i]).Select(p => p.x + "," + p.y)));
	}

	bool Joined(int i)
	{
		Point start, end;
		level.GetPairPoints(level.flows[i], out start, out end);
		return C(start.x, start.y).IsConnected(C(end.x, end.y));
	}

	static string Cells(PuzzleData.Path path) { return string.Join(" ", path.Select(c => c.x + "," + c.y)); }

	[Fact]
	public void CrossingAFlowCutsItOnReleaseAndEitherEndRedrawsIt()
	{
		Play("starter", 1);
		FlowHole start = C(4, 2).flowHole, end = C(0, 2).flowHole, yellow = C(3, 2).flowHole;
		Solve(1);
		// Dragging over the green flow only hides its part beyond the crossing; backing off shows it again.
		Touch(C(3, 2), true);
		Touch(C(3, 3), true);
		Touch(C(3, 4), true);
		Assert.False(C(4, 4).pathSprites[(int)Cell.eDirection.LEFT].renderer.enabled);
		Assert.True(C(3, 3).pathSprites[(int)Cell.eDirection.UP].renderer.enabled);
		Touch(C(3, 3), true);
		Touch(C(3, 3), false);
		Assert.True(C(4, 4).pathSprites[(int)Cell.eDirection.LEFT].renderer.enabled);
		Assert.True(Joined(1));
		Assert.Equal("3,2 3,3", Cells(yellow.path));

		// Going on from the end of the yellow path over the green one cuts green there; the cells cut off are free.
		Draw("3,3 3,4");
		Assert.Equal("4,2 4,3 4,4", Cells(start.path));
		Assert.False(Joined(1));
		Assert.Null(C(2, 4).startHole);
		Assert.False(C(2, 4).bg.renderer.enabled);
		Assert.Same(yellow, C(3, 4).startHole);
		Assert.Equal(2, puzzle.moveCount);

		// Green redrawn from its other end drops what its first end held and cuts yellow back.
		Draw("0,2 0,4 4,4 4,2");
		Assert.True(Joined(1));
		Assert.Empty(start.path);
		Assert.Equal(9, end.path.Count);
		Assert.Equal("3,2 3,3", Cells(yellow.path));
		Assert.Equal(3, puzzle.moveCount);
		// Taking up the same flow again, from either end, is no new move.
		Solve(1);
		Assert.True(Joined(1));
		Assert.Empty(end.path);
		Assert.Equal(3, puzzle.moveCount);
	}

	[Fact]
	public void BridgeBendBlockCrossAndSharedCellKeepTheirRules()
	{
		// A bridge is crossed straight by two flows but refuses a turn.
		Play("special", 0);
		Draw("0,2 2,2 2,3");
		Assert.Equal("0,2 1,2 2,2", Cells(C(0, 2).flowHole.path));
		Solve(0);
		Solve(1);
		Assert.True(Joined(0) && Joined(1));

		// A block refuses every path and needs no cover.
		Play("special", 1);
		Draw("2,1 2,2");
		Assert.Null(C(2, 2).startHole);
		for (int i = 0; i < level.flows.Length; i++) Solve(i);
		Assert.Same(C(4, 3), lastClear);

		// A bend only turns.
		Play("special", 2);
		Draw("0,2 2,2 3,2");
		Assert.Equal("0,2 1,2 2,2", Cells(C(0, 2).flowHole.path));
		Solve(0);
		Assert.True(Joined(0));

		// A cross takes a straight path, and two flows turning in it.
		Play("special", 3);
		Draw("0,2 3,2");
		Assert.Equal("0,2 1,2 2,2 3,2", Cells(C(0, 2).flowHole.path));
		Solve(0);
		Solve(1);
		Assert.True(Joined(0) && Joined(1));

		// A dot shared by three flows: each is drawn from it or to it and kept by its other end.
		Play("special", 4);
		Solve(0);
		Solve(1);
		Draw("1,3 1,2 0,2 0,4 2,4 2,2");
		Assert.Equal(0, clears);
		Solve(3);
		Assert.Same(C(3, 4), lastClear);
		Assert.Equal(100f, puzzle.CalcPipeRate());
		Assert.Equal(4, puzzle.moveCount);
		Assert.Equal("1,1 0,1 0,0 1,0 2,0 2,1 2,2", Cells(C(1, 1).flowHole.path));
		Assert.Empty(C(2, 2).flowHole.path);
	}

	[Fact]
	public void LinkModeJoinsTheFlowsInTheirOrder()
	{
		Play("link", 0);
		Assert.True(PuzzleInfo.IsFlowLink);
		// The second flow cannot be started before the first one reaches it.
		Draw("3,1 2,1");
		Assert.Null(C(2, 1).startHole);
		Draw("0,0 4,0 4,1 3,1 0,1 0,2 3,2 4,2 4,3 0,3 0,4 4,4");
		Assert.Equal(1, clears);
		Assert.Same(C(4, 4), lastClear);
		Assert.Equal(4, puzzle.moveCount);
		Assert.Equal(100f, puzzle.CalcPipeRate());
	}

	[Fact]
	public void HintDrawsTheLongestOpenFlowOrTheFirstNotDrawnAsTheSolution()
	{
		Play("starter", 1);
		Assert.True(puzzle.ProcessHint());
		Assert.True(puzzle.Lock);
		Engine.Run(1f);
		Assert.False(puzzle.Lock);
		Assert.True(Joined(1));
		Assert.False(Joined(0) || Joined(2) || Joined(3));
		for (int i = 0; i < 4; i++) if (i != 1) Solve(i);
		Assert.False(puzzle.ProcessHint());

		Play("link", 0);
		Draw("0,0 0,1 3,1");
		Assert.True(Joined(0));
		Assert.True(puzzle.ProcessHint(true));
		Assert.Equal(string.Join(" ", level.DeCompress(level.flows[0]).Select(p => p.x + "," + p.y)), Cells(C(0, 0).flowHole.path));
	}
}
