/*
 * Runs a grid path-drawing puzzle in which the player links paired endpoint holes by dragging
 * through cells. LoadLevel rebuilds the board from a Level table in a fixed order: edge lines,
 * then cells into map, then holes on those cells, then windmills and dummy holes for cells that
 * carry several holes. InputManager events reach OnMouseDown/Drag/Up, which turn screen positions
 * into cells and call ProcessMouseDown/Drag/Up. Those grow currentPath from startCell and, on
 * release, store it in the start hole's path. Connection counts and the fill rate then decide
 * whether onPuzzleClear fires. ProcessHint replays a stored solution through the same three
 * methods while _lock blocks player input.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Data;
using static PuzzleData;

public class PuzzleCtrl : MonoBehaviour
{
	/// <summary>
	/// Recyclers that supply every board object; Init runs from Awake, before any LoadLevel draws
	/// from them.
	/// </summary>
	[Serializable]
	public class Prefabs
	{
		public ObjectRecycler recycleCellNormal;
		public ObjectRecycler recycleCellBridge;
		public ObjectRecycler recycleCellBlock;
		public ObjectRecycler recycleCellBend;
		public ObjectRecycler recycleCellCross;
		public ObjectRecycler recycleHole;
		public ObjectRecycler recycleHoleDummy;
		public ObjectRecycler recycleWindMill;
		public ObjectRecycler recycleEdgeLine;

		public void Init() {
			recycleCellNormal.Init();
			recycleHole.Init();
			recycleHoleDummy.Init();
			recycleWindMill.Init();
			recycleEdgeLine.Init();
		}
	}

	/// <summary>
	/// While true, the three input handlers drop all input and ProcessHint refuses to start;
	/// CoLinkFlowPath holds it during a hint replay, and ProcessMouseDown leaves the pointer hidden
	/// while it is set.
	/// </summary>
	private bool _lock;

	public bool Lock
	{
		get { return _lock; }
		set { _lock = value; }
	}

	/// <summary>
	/// Raised by ProcessClear once every flow is connected; the argument is the last cell of the
	/// gesture, or null when the fill rate is below 100%.
	/// </summary>
	public Action<Cell> onPuzzleClear;
	/// <summary>
	/// Raised at the end of every ProcessMouseUp that gets past its null checks, including the
	/// internal calls made while chaining FlowLink flows.
	/// </summary>
	public Action onChangedData;

	/// <summary>
	/// Copied from the level in LoadLevel and also pushed into the static Coordinate width and
	/// height used for every grid conversion.
	/// </summary>
	[NonSerialized]
	public int width;
	[NonSerialized]
	public int height;

	[NonSerialized]
	private Data.Level table;

	/// <summary>
	/// Indexed [x, y] and rebuilt by GenerateCell on each load; read and write it through
	/// GetCell/SetCell so out-of-range points give null or are ignored.
	/// </summary>
	[NonSerialized]
	public Cell[,] map;

	/// <summary>
	/// Objects taken from the recyclers for the current board; each Generate method deactivates and
	/// clears its list before building again.
	/// </summary>
	private List<GameObject> listEdgeLine = new List<GameObject>();
	private List<Cell> listCell = new List<Cell>();
	/// <summary>
	/// Entries 2i and 2i+1 are the two ends of flow i, in the order of table.flows; FlowLink adds
	/// one more hole, and dummy holes follow. CalcFlowConnectedCount and RecalcFlowHoleAnimation
	/// index into this layout.
	/// </summary>
	private List<FlowHole> listHole = new List<FlowHole>();
	private List<WindMill> listWindMill = new List<WindMill>();

	public Prefabs prefabs = new Prefabs();

	public Camera viewCamera;

	public GameObject parentItems;

	public tk2dSprite currentPoint;

	/// <summary>
	/// Cell of the hole the current gesture belongs to; it is null between gestures. prevStartCell
	/// keeps the last committed start so moveCount can tell a new flow from a redraw.
	/// </summary>
	private Cell startCell = null;
	private Cell prevStartCell = null;

	[NonSerialized]
	public int moveCount;

    // * This named value determines how many sound effects set can be used.
    //   We modify this value by connected flow count (see ``ProcessMouseUp`` method).
    int clipConfirmsLength = 8;

    /// <summary>
    /// Path being drawn by the current gesture; its endCell is the head that drag steps grow from.
    /// </summary>
    Path currentPath = new Path();

	private Cell currentCell {
		get { return currentPath.endCell; }
	}
	
	/// <summary>
	/// The InputManager events are static, so the matching removal in OnDisable keeps a disabled
	/// controller from still receiving input.
	/// </summary>
	void OnEnable() {
		InputManager.onMouseDown += OnMouseDown;
		InputManager.onMouseDrag += OnMouseDrag;
		InputManager.onMouseUp += OnMouseUp;
	}
	
	void OnDisable() {
		InputManager.onMouseDown -= OnMouseDown;
		InputManager.onMouseDrag -= OnMouseDrag;
		InputManager.onMouseUp -= OnMouseUp;
	}

	void Awake() {
		prefabs.Init();	
	}

	/// <summary>
	/// The steps must stay in this order: Coordinate sizes before any conversion, map filled by
	/// GenerateCell before GenerateHole looks up cells, and holes attached before
	/// GenerateDummyPoint reads each cell's listFlowHole.
	/// </summary>
	public void LoadLevel(Level table) {
		PuzzleInfo.IsFlowLink = table.IsFlowLink ();

		this.table = table;
		// fillRate is the denominator CalcPipeRatePercent uses to decide whether the board is
		// fully covered.
		this.table.fillRate = table.GetFillCount ();

		StopPointingAnimation ();
		currentPoint.gameObject.SetActive(true);
        currentPoint.renderer.enabled = false;

		width = table.width;
		height = table.height;
		Coordinate.width = width;
		Coordinate.height = height;

		// Fits the board into five world units: width 5 gives scale 1 and width 10 gives 0.5.
		// GetLocalPosition multiplies by width / 5 to undo this.
		parentItems.transform.localScale = Vector3.one * 5f / width;

		currentPath.Clear();
		prevStartCell = null;
		startCell = null;

		GenerateEdge();
		GenerateCell();
		GenerateHole();
		GenerateWindMill();
		GenerateDummyPoint();


		moveCount = 0;

		if (PuzzleInfo.IsFlowLink) {
			Debug.Log ("This is FLow Link");
			RecalcFlowHoleAnimation();
		}
	}

	Cell GetCell(int x, int y) {
		if (x < 0 || x >= width) { return null; }
		if (y < 0 || y >= height) {	return null; }
		return map[x, y];
	}
	Cell GetCell(Point point) {
		return GetCell(point.x, point.y);
	}

	void SetCell(int x, int y, Cell cell) {
		if (x < 0 || x >= width) { return; }
		if (y < 0 || y >= height) {	return; }
		map[x, y] = cell;
	}
	void SetCell(Point point, Cell cell) {
		SetCell(point.x, point.y, cell);
	}

	/// <summary>
	/// Places one grid line one unit along +z from the cell plane; vertical lines are the same
	/// object turned 90 degrees.
	/// </summary>
	void _GenerateEdge(Vector3 localPosition, bool isVertical) {
		var obj = prefabs.recycleEdgeLine.nextFree;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = localPosition + Vector3.forward;
		obj.transform.localEulerAngles = new Vector3(0, 0, isVertical ? 90f : 0f);
		var mo = obj.GetComponent<PlaneMeshObject>();
		if (null != mo) {
			mo.color = PuzzleInfo.EdgeColor;
		}
		listEdgeLine.Add(obj);
	}
	/// <summary>
	/// Draws width + 1 vertical and height + 1 horizontal lines on cell borders at half-cell
	/// offsets; for width 5 the vertical lines sit at x = -0.5 through 4.5. Positions are scaled by
	/// 5 / width here, matching the scale parentItems gives the cells.
	/// </summary>
	void GenerateEdge() {
		for (int i=0; i<listEdgeLine.Count; i++) {
			listEdgeLine[i].SetActive(false);
		}
		listEdgeLine.Clear();


		
		for (int i=0; i<=width; i++) {
			var pos = Coordinate.PuzzleToWorld(i - .5f, height / 2f - .5f);
			pos *= (5f / width);
			_GenerateEdge(pos, true);
		}
		for (int i=0; i<=height; i++) {
			var pos = Coordinate.PuzzleToWorld(width / 2f - .5f, i - .5f);
			pos *= (5f / width);
			_GenerateEdge(pos, false);
		}
	}

	/// <summary>
	/// Init is called before SetData, and the cell is registered in map so later steps and input
	/// lookups can find it by point.
	/// </summary>
	private void _GenerateCell(GameObject obj, Point point) {
		var cell = obj.GetComponent<Cell>();
		cell.Init(this);
		listCell.Add(cell);
		cell.transform.parent = parentItems.transform;
		cell.SetData(width, height, point);
		cell.transform.localPosition = Coordinate.PuzzleToWorld(point);
		cell.transform.localScale = Vector3.one;

		SetCell(point, cell);
	}

	/// <summary>
	/// Special cells are placed first; the final pass fills only the slots still null with normal
	/// cells, so a special point is never covered by a normal cell.
	/// </summary>
	void GenerateCell() {
		for (int i=0; i<listCell.Count; i++) {
			listCell[i].gameObject.SetActive(false);
		}
		listCell.Clear();
		map = new Cell[width, height];

		// * genarate bridge
		var listBridgePoint = table.bridge.ToListPoint();
		for (int i=0; i<listBridgePoint.Count; i++) {
			var obj = prefabs.recycleCellBridge.nextFree;
			_GenerateCell(obj, listBridgePoint[i]);
		}

		// * genarate block
		var listBlockPoint = table.block.ToListPoint();
		for (int i=0; i<listBlockPoint.Count; i++) {
			var obj = prefabs.recycleCellBlock.nextFree;
			_GenerateCell(obj, listBlockPoint[i]);
		}

		// * genarate bend
		var listBendPoint = table.bend.ToListPoint();
		for (int i=0; i<listBendPoint.Count; i++) {
			var obj = prefabs.recycleCellBend.nextFree;
			_GenerateCell(obj, listBendPoint[i]);
		}

		// * genarate cross
		var listCrossPoint = table.cross.ToListPoint();
		for (int i=0; i<listCrossPoint.Count; i++) {
			var obj = prefabs.recycleCellCross.nextFree;
			_GenerateCell(obj, listCrossPoint[i]);
		}

		// * generate normal cell into every empty slot
		for (int x=0; x<width; x++) {
			for (int y=0; y<height; y++) {
				var cellPrev = GetCell(x, y);
				if (null != cellPrev) {
					continue;
				}
				var obj = prefabs.recycleCellNormal.nextFree;
				_GenerateCell(obj, new Point(x, y));
			}
		}
	}

	/// <summary>
	/// Builds a hole at every flow endpoint. List positions i and i + 1 form one flow, so i / 2
	/// gives the flow index: points 0 and 1 are flow 0, points 2 and 3 are flow 1.
	/// </summary>
	void GenerateHole() {
		for (int i=0; i<listHole.Count; i++) {
			listHole[i].gameObject.SetActive(false);
		}
		listHole.Clear();

		// * 전체 홀 리스트 : 시작점과 끝점의 홀 객체를 하나의 리스트에 연결되도록 구성
		var listSolutionPoint = new List<Point>();
        // Stays Point.Empty when the level has no flows.
        Point lastPoint = Point.Empty;
		foreach (var bytes in table.flows) {
			Point startPoint, endPoint;
			table.GetPairPoints(bytes, out startPoint, out endPoint);
			listSolutionPoint.Add(startPoint);
			listSolutionPoint.Add(endPoint);
            lastPoint = endPoint;
		}
		// FlowLink repeats the last flow's end point. With three flows that seventh entry sits at
		// index 6, so it gets flow index 3 and a second hole on the same cell.
		if (PuzzleInfo.IsFlowLink)
		{
			listSolutionPoint.Add(lastPoint);
		}


		FlowHole beforeHole = null;
		for (int i = 0; i < listSolutionPoint.Count; i++)
		{
			var point = listSolutionPoint[i];
			var cell = GetCell(point);
			if(null == cell)
			{
				continue;
			}

			//create point
			var obj = prefabs.recycleHole.nextFree;
			var hole = obj.GetComponent<FlowHole>();
			hole.Init();
			listHole.Add(hole);
			hole.transform.parent = parentItems.transform;

			// Inserted at the front, so the most recently added hole comes first in the cell's
			// list.
			cell.listFlowHole.Insert(0, hole);

			//2개의 index가 쌍 하나의 flowHole을 나타냄
			int flowIndex = i / 2;
			hole.SetData(cell, flowIndex, table.flows.Length, beforeHole);
			hole.SetLabel(flowIndex, DataContainer<Root>.Data.options.record.label);


			// * single linked connection
			//     각각 한번씩만 숫자, 아닌 것은 null로 지정
			beforeHole = (beforeHole == null) ? hole : null;
		}
	}

	/// <summary>
	/// Puts a windmill 3 units toward -z in front of each cell flagged isMultiHole, at 1.2 scale;
	/// FlowLink boards have none.
	/// </summary>
	void GenerateWindMill() {
		for (int i = 0; i < listWindMill.Count; i++)
		{
			listWindMill[i].gameObject.SetActive(false);
		}
		listWindMill.Clear();

		// FlowLink Style Does Not need WindMill
		if (PuzzleInfo.IsFlowLink) return;


		int count = listCell.Count;
		for (int i = 0; i < count; i++)
		{
			var cell = listCell[i];
			if (false == cell.isMultiHole)
			{
				continue;
			}
			var obj = prefabs.recycleWindMill.nextFree;
			var windMill = obj.GetComponent<WindMill>();
			windMill.Init();
			listWindMill.Add(windMill);
			windMill.transform.parent = parentItems.transform;
			windMill.transform.position = cell.transform.position +
				Vector3.back * 3f;
			if (cell.isMultiHole)
			{
				windMill.transform.localScale = Vector3.one * 1.2f;
				windMill.SetData(cell);
			}
			else
			{
				if (cell.flowHole.pairHole.cell.isMultiHole)
				{
					windMill.transform.localScale = Vector3.one * .3f;
					windMill.SetData(cell.flowHole.pairHole.cell);
				}
			}
		}
	}

	/// <summary>
	/// Gives each multi-hole cell an extra dummy hole appended after the real ones in listHole. It
	/// uses the last color index as its flow index and has no before-hole. Its label lists the flow
	/// indexes of the pair holes already on the cell, gathered before the dummy is inserted at the
	/// front. dummyIndex counts from 1.
	/// </summary>
	void GenerateDummyPoint() {
		if (PuzzleInfo.IsFlowLink) return;


		//listHole[index] has list flowhole
		int dummyIndex = 0;
		int count = listCell.Count;
		for (int i = 0; i < count; i++)
		{
			var cell = listCell[i];
			if (false == cell.isMultiHole)
			{
				continue;
			}

			//create point		
			var obj = prefabs.recycleHoleDummy.nextFree;
			var hole = obj.GetComponent<FlowHole>();
			hole.Init();
			listHole.Add(hole);
			hole.transform.parent = parentItems.transform;

			int maxFlowIndex = Const.FlowColors.Length - 1;
			// 2개의 index가 쌍 하나의 flowHole을 나타냄
			dummyIndex++;
			hole.SetData(cell, maxFlowIndex, table.flows.Length, null, dummyIndex);
			var listFlowIndex = new List<int>();
            foreach (FlowHole fh in cell.listFlowHole)
            {
                listFlowIndex.Add(fh.pairHole.flowIndex);
            }

			cell.listFlowHole.Insert(0, hole);
			

			hole.SetLabel(listFlowIndex, DataContainer<Root>.Data.options.record.label);
			hole.name = "hole_dummy_" + cell.name;			
		}
	}

	public void Refresh() {
	}

	/// <summary>
	/// Screen point to board units relative to parentItems: with width 10, a world offset of 2
	/// becomes 4 cells.
	/// </summary>
	public Vector3 GetLocalPosition(Vector3 inputPosition) {
		return (viewCamera.ScreenToWorldPoint(inputPosition) - parentItems.transform.position) * width / 5f;
	}
	/// <summary>
	/// Divides out this object's lossyScale before converting to a grid point; points outside the
	/// board give null.
	/// </summary>
	public Cell GetCell(Vector3 localPosition) {
		Cell ret = null;
		Vector3 scale = transform.lossyScale;
		localPosition.x /= scale.x;
		localPosition.y /= scale.y;
		localPosition.z /= scale.z;
		Point point = Coordinate.WorldToPuzzle(localPosition);
		if (Coordinate.Contains(point)) {
			ret = GetCell(point);
		}
		return ret;
	}

	#region point blinking
	/// <summary>
	/// Only FlowLink blinks the pointer; cancelling first keeps repeated starts from stacking
	/// timers. Each tick toggles the renderer every 0.25 s.
	/// </summary>
	private void StartPointingAnimation() {
		if (false == PuzzleInfo.IsFlowLink) return;

		CancelInvoke("BlinkPointing");
		InvokeRepeating("BlinkPointing", 0f, 0.25f);	
	}
	private void StopPointingAnimation() {
		CancelInvoke("BlinkPointing");	
		currentPoint.renderer.enabled = false;
	}

	private void BlinkPointing() {
		currentPoint.renderer.enabled = !currentPoint.renderer.enabled;
	}
	#endregion

	/// <summary>
	/// The pointer moves to the touch only when ProcessMouseDown accepts the cell; z = -10 keeps it
	/// in front of the board.
	/// </summary>
	void OnMouseDown(Vector3 mousePosition) {
		if (!viewCamera.enabled) {
			return;
		}

		if (_lock) {
			return;
		}

		var localPosition = GetLocalPosition(mousePosition);
		Cell cell = GetCell(localPosition);
		if (null != cell) {
			if (false == ProcessMouseDown(cell)) {
				return;
			}

			Vector3 position = viewCamera.ScreenToWorldPoint(mousePosition);
			position.z = -10.0f;
			currentPoint.transform.position = position;
		}
	}
	/// <summary>
	/// A drag counts only while a gesture is open, meaning currentCell is not null.
	/// </summary>
	void OnMouseDrag(Vector3 mousePosition) {
		if (!viewCamera.enabled) {
			return;
		}

		if (_lock) {
			return;
		}

		if (null == currentCell) {
			return;
		}

		Vector3 position = viewCamera.ScreenToWorldPoint(mousePosition);
		position.z = -10.0f;
		currentPoint.transform.position = position;

		var localPosition = GetLocalPosition(mousePosition);
		Cell cell = GetCell(localPosition);
		if (null == cell) {
			return;
		}
		if (null == currentCell) {
			return;
		}

		// Walks toward the finger one neighbor at a time, at most 10 steps per event, so a fast
		// swipe still moves cell by cell. The axis is chosen by the larger component of the offset
		// from the head; ties go to y. For example, an offset of (0.4, 2.5) steps to the cell
		// above.
		int repeat = 10;
		while (repeat > 0)
		{
			--repeat;
			Cell nextCell = cell;
			if (cell == currentCell) {
				break;
			}
			Vector3 distance = position - currentCell.transform.position;
			// At exactly one unit along an axis, nextCell stays the touched cell and is passed on
			// directly.
			if (distance.x == 0 && Mathf.Abs(distance.y) == 1 ||
			    distance.y == 0 && Mathf.Abs(distance.x) == 1)
			{
				
			}
			else if (distance.y > 0 && Mathf.Abs(distance.x) <= distance.y) {
				nextCell = GetCell(currentCell.x, currentCell.y+1);
			} else	if (distance.y < 0 && Mathf.Abs(distance.x) <= -distance.y) {
				nextCell = GetCell(currentCell.x, currentCell.y-1);
			} else if (distance.x > 0 && Mathf.Abs(distance.y) <= distance.x) {
				nextCell = GetCell(currentCell.x+1, currentCell.y);
			} else {
				nextCell = GetCell(currentCell.x-1, currentCell.y);
			}
			if (null == nextCell) {
				break;
			}

			if (false == ProcessMouseDrag(nextCell))
			{
				break;
			}
		}
	}
	/// <summary>
	/// The cell may be null when the release is off the board; ProcessMouseUp does not use it for
	/// the commit.
	/// </summary>
	void OnMouseUp(Vector3 mousePosition) {
		if (!viewCamera.enabled) {
			return;
		}

		if (_lock) {
			return;
		}

		var localPosition = GetLocalPosition(mousePosition);
		Cell cell = GetCell(localPosition);
		ProcessMouseUp(cell);
	}

	#region ProcessMouseDown/Drag/Up
	/// <summary>
	/// Returns false to refuse the press, and the caller then leaves the pointer where it was. In
	/// FlowLink a hole cell that no path has reached yet can only be pressed if it belongs to flow
	/// 0, so a chain must begin with the first flow.
	/// </summary>
	bool ProcessMouseDown(Cell cell) {
		if (PuzzleInfo.IsFlowLink && cell.flowHole != null && cell.startHole == null && cell.flowHole.flowIndex != 0)
		{
			return false;
		}

		// Uses the cell's own endpoint hole, or otherwise the hole whose stored path runs through
		// this cell.
		FlowHole flowHole = (cell.flowHole != null) ? cell.flowHole : cell.startHole;
		if (null == flowHole) {
			return false;
		}
		startCell = flowHole.cell;

		currentPath.Clear();

		// * settings path
		var otherHole = flowHole.pairHole;
		// PathCutOff(0) is applied to the pair hole's path, so the flow is redrawn from this end
		// only.
		if (otherHole != null) {
			otherHole.PathCutOff(0);
		}

		// Resuming an existing path: the press must lie on it. Its index goes to PathCutOff, the
		// stored cells are copied into currentPath, and the stored path is trimmed, so release can
		// add them back.
		if (flowHole.path.Count > 0) {
			// * handling stactoing other path
			int index = flowHole.path.IndexOf(cell);
			if (index < 0) {
				return false;
			}
			flowHole.PathCutOff(index);
			flowHole.path.InvalidateBackground();
			currentPath.AddRange(flowHole.path);
			flowHole.path.Trim(0, flowHole);
		}

		currentPath.Add(cell);
		currentPath.InvalidatePath();

		StopPointingAnimation();
		if (!_lock)
		{
			currentPoint.renderer.enabled = true;
		}

		Color pointColor = startCell.flowHole.color;
		pointColor.a = .3f;
		currentPoint.color = pointColor; 

		RecalcFlowHoleAnimation();
		if (PuzzleInfo.IsFlowLink && null != startCell.flowHole)
		{
			// Each flow index picks a confirm clip, wrapping every clipConfirmsLength clips.
			Sound.Play(SingletonMonoBehaviour<SoundManager>.Instance.clips[startCell.flowHole.flowIndex % clipConfirmsLength].name);
		}

		return true;
	}
	/// <summary>
	/// Returns false to stop the drag loop. The first check refuses entering a cell that holds some
	/// other flow's hole.
	/// </summary>
	bool ProcessMouseDrag(Cell cell) {
		// * check connected to other flow
		if (null != cell.flowHole &&
			startCell != cell &&
			!cell.IsPair(startCell)) {
			return false;
		}
		if (null == currentCell) {
			return false;
		}
		if (PuzzleInfo.IsFlowLink)
		{
			// Touching a cell reached by the previous flow's path, while still on the start cell,
			// hands the gesture back: the current path is committed internally and drawing resumes
			// from that cell.
			if (cell.startHole != null && startCell.flowHole != cell.startHole)
			{
				if (currentCell == startCell && startCell.flowHole.flowIndex - cell.startHole.flowIndex == 1)
				{
					ProcessMouseUp(cell, false);
					ProcessMouseDown(cell);
					RecalcFlowHoleAnimation();
					return true;
				}
				else
				{
					if (cell != startCell && cell.type == Cell.eType.NORMAL)
					{
						return false;
					}
				}
			}
			// The extra FlowLink end hole has no pair, so a path cannot be drawn from it.
			if (startCell.flowHole.pairHole == null)
			{
				return false;
			}
        }

		// * already contain point - rollback to begore point
		int index = currentPath.IndexOf(cell);
		if (index < 0 && !currentPath.IsMoveableNextCell(cell)) {
			return false;
		}
		
		if (index >= 0) {
			currentPath.InvalidatePath(false, index);
			currentPath.InvalidateRelativePath(true, index);
			currentPath.Trim(index);
		}
		else if (startCell != null &&
		         currentCell.flowHole != null &&
		         startCell.IsPair(currentCell))
		{
			return false;
		}

		currentPath.Add(cell);
		currentPath.InvalidateRelativePath ();
		currentPath.InvalidatePath ();

		// In FlowLink, reaching a hole commits this flow and at once starts drawing from that
		// hole, chaining the flows together.
		if (PuzzleInfo.IsFlowLink && cell.flowHole != null)
		{
			ProcessMouseUp(cell, false);
			ProcessMouseDown(cell);
			RecalcFlowHoleAnimation();
		}

		return true;
	}
    // * ``isRealTouch`` is false when called internally; then the clear check is skipped.
	void ProcessMouseUp(Cell cell, bool isRealTouch=true) {
		if (null == currentCell) {
			return;
		}
		if (null == startCell) {
			return;
		}

		if (!PuzzleInfo.IsFlowLink) {
			if (ProcessReverseCurrentPath()) {
				currentPath.InvalidatePath();
			}
		}

		// * cutoff dummy pipe
		bool isRelativeCutOff = false;
		currentPath.RelativePathCutOff(ref isRelativeCutOff);

		// * apply path
		if (currentPath.Count > 1) {
			startCell.flowHole.path.AddRange(currentPath);
		}
		foreach (var cellPath in startCell.flowHole.path) {
			cellPath.startHole = startCell.flowHole;
		}

		startCell.flowHole.path.InvalidateBackground(true);
		startCell.flowHole.path.InvalidatePath(true);



		if (startCell.IsConnected(currentCell)) {
			if (!PuzzleInfo.IsFlowLink && startCell != currentCell)
			{
				// One less than the connected flows, so the first connection gives count 0 and
				// plays clip 0.
				int count = CalcFlowCount() - 1;

				//This picks a sound index from the connected flow count, ranging back and forth over the clips
				int band = 0;
                int clipIndex = 0;

                //Determines what range can be used:
                //If there are fewer than 14 we can use 8 values, else we will set to 7 
                if (count < 14)
                { 
                	clipConfirmsLength = 8;
				}
				else
				{
                	clipConfirmsLength = 7;
				}
				// Example: with count 19 and length 7, band is 2 (even), so clipIndex is 19 % 7 = 5;
				// with count 9, band is 1 (odd), so clipIndex is 7 - 2 - 2 = 3, walking the clip index
				// back down.
				band = count/clipConfirmsLength;

                if((band % 2)==0)
                {
                	clipIndex =  count%clipConfirmsLength;
                }
                else if((band % 2) != 0)
                {
                	clipIndex = clipConfirmsLength-2 - count%clipConfirmsLength;
                }
				// Clamp so the index always stays inside the first clipConfirmsLength clips; the
				// odd-band formula can reach -1 when the remainder is clipConfirmsLength - 1.
				if(clipIndex > clipConfirmsLength-1){clipIndex = clipConfirmsLength-1;}
				if(clipIndex < 0){clipIndex = 0;}

                Sound.Play(SingletonMonoBehaviour<SoundManager>.Instance.clips[clipIndex].name);
			}
		}
		else if (isRelativeCutOff)
		{
			Sound.Play("sfx4-link");
		}

		if (!PuzzleInfo.IsFlowLink) {
			// A redraw of the same flow from either end counts once: draw flow A, redraw it from
			// A's other end, and moveCount does not change; starting flow B then adds one.
			if (null == prevStartCell || prevStartCell != startCell && !prevStartCell.IsPair(startCell)) {
				moveCount++;
			}
			prevStartCell = startCell;
		} else {
			// FlowLink counts a move when the release lands on a different hole cell than the
			// start.
			if (cell != null && cell.flowHole != null && startCell != cell) {
				moveCount++;
			}
		}

		if (null != onChangedData) {
			onChangedData();
		}

        // * If its not a real drag operation, just add it to ``currentCell``. Dont check for clear etc.

        if (isRealTouch)
        {
            ProcessClear(currentCell);
            currentPoint.transform.position = currentPath.endCell.transform.position;
        }

		currentPoint.renderer.enabled = false;
		{
			var position = currentPoint.transform.localPosition;
			position.z = -10f;
			currentPoint.transform.localPosition = position;
		}
		StartPointingAnimation();


		currentPath.Clear();
		startCell = null;
	}
	#endregion

	/// <summary>
	/// Animates only the first hole of the flow after the one being drawn: if the current flow is 1
	/// the index is (1 + 1) * 2 = 4, the first end of flow 2. With no current start, index 0 marks
	/// flow 0's first hole.
	/// </summary>
	void RecalcFlowHoleAnimation() {
		foreach(var flowHole in listHole) {
			flowHole.StopAnimation();
		}
		int index = 0;
		if (currentPath.startCell != null && currentPath.startCell.flowHole != null)
		{
			index = (currentPath.startCell.flowHole.flowIndex + 1) * 2;
		}
		if (listHole.Count > index)
		{
			listHole[index].StartAnimation();
		}
	}

	/// <summary>
	/// When a multi-hole start ends on its pair, the path is reversed and startCell becomes the
	/// end, so the path is stored under the hole at the end of the drag.
	/// </summary>
	bool ProcessReverseCurrentPath() {
		var endCell = currentCell;
		if (endCell == null)
		{
			return false;
		}

		if (startCell.isMultiHole && endCell.flowHole != null && endCell.IsPair(startCell)) {
			currentPath.Reverse();
			startCell = endCell;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ordered, element-by-element comparison; lists of different length are never equal.
	/// </summary>
	bool IsEqual(List<Point> list1, List<Point> list2) {
		if (list1.Count != list2.Count) {
			return false;
		}
		for (int i=0; i<list1.Count; i++) {
			if (list1[i] != list2[i]) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Compares the drawn path with the level's stored flow between these two endpoints. The drawn
	/// path is reversed when it starts from the other end, then compressed into the same form as
	/// the stored flow.
	/// </summary>
	bool IsSolutionPath(Cell startCell, Cell lastCell) {
		if (null == startCell.flowHole || null == lastCell.listFlowHole) {
			return false;
		}
		if (!lastCell.IsPair(startCell)) {
			return false;
		}
		var bytes = table.GetFlow(startCell.point, lastCell.point);
		if (bytes == null) {
			return false;
		}
		var listPoint = table.ToListPoint(bytes);
		if (listPoint.Count <= 0) {
			return false;
		}

		var listPathPoint = startCell.flowHole.path.ToListPoint();
		if (startCell.point != listPoint[0]) {
			listPathPoint.Reverse();
		}
		return IsEqual(listPoint, table.Compress(listPathPoint));
	}
	/// <summary>
	/// Acts only when every flow is connected. Below 100% fill it plays an alert and passes null;
	/// at exactly 100% it plays the clear sound. The callback runs in all three cases.
	/// </summary>
	void ProcessClear(Cell lastCell) {
		int connectedFlowCount = CalcFlowConnectedCount();

		// * clear!!!
		if (connectedFlowCount == table.flows.Length) {
			float pipeRate = CalcPipeRatePercent();


			Debug.Log("pipeRate : "+pipeRate);
			if (pipeRate < 100) {
				lastCell = null;

				Sound.Play("sfx5-alert1", .5f);
			}
			if (pipeRate == 100) {
				Sound.Play("sfx1-clear2");
			}
			if (pipeRate > 100) {
				Debug.LogWarning("Overflow FillRate!!! " + pipeRate);
			}
			if (null != onPuzzleClear) {
				onPuzzleClear(lastCell);
			}
		}
	}

	/// <summary>
	/// Tints each cell on the stored solution flows with that flow's color and averages the RGB
	/// where flows overlap. It then sets alpha to 0.25 and shows or hides the cell background
	/// according to the value. Cells on no flow only get reset to black.
	/// </summary>
	public bool solution {
		set {
			if (null == table) {
				return;
			}

			foreach (var cell in listCell) {
				cell.color = Color.black;
			}
			for (int i=0; i<table.flows.Length; i++) {
				var bytes = table.flows[i];
				var color = Const.FlowColors[i];
				var listPoint = table.DeCompress(bytes);

				foreach (var point in listPoint) {
					Cell cell = GetCell(point);
					if (null == cell) {
						continue;
					}
					if (cell.color == Color.black) {
						cell.color = color;
					} else {
						cell.color.r = (cell.color.r + color.r) / 2;
						cell.color.g = (cell.color.g + color.g) / 2;
						cell.color.b = (cell.color.b + color.b) / 2;
					}
					cell.color.a = .25f;
					cell.bg.renderer.enabled = value;
				}
			}
		}
	}

	/// <summary>
	/// FlowLink picks the first flow, in level order, whose drawn path differs from the solution; a
	/// press and release on its start clears it before replay. Otherwise it picks the unconnected
	/// flow with the longest solution, keeping the earlier flow on a tie. Returns true when a
	/// replay starts.
	/// </summary>
	public bool ProcessHint(bool editAni=false) {
		if (_lock) {
			return false;
		}

		List<Point> listPoint = null;
		int maxLength = 0;
		foreach (var bytes in table.flows) {
			var listFlowPoint = table.ToListPoint(bytes);
			var startPoint = listFlowPoint[0];
			var lastPoint = listFlowPoint[listFlowPoint.Count-1];
			Cell cellStart = GetCell(startPoint);
			Cell cellLast = GetCell(lastPoint);
			if (null == cellStart || null == cellLast) {
				continue;
			}

			if (PuzzleInfo.IsFlowLink)
			{
				if (IsSolutionPath(cellStart, cellLast))
				{
					continue;
				}
				ProcessMouseDown(cellStart);
				ProcessMouseUp(cellStart);

				listPoint = listFlowPoint;
				break;
			}
			else
			{
				if (cellStart.IsConnected(cellLast)) {
					continue;
				}
				int length = PathLength(listFlowPoint);
				if (null == listPoint || maxLength < length) {
					listPoint = listFlowPoint;
					maxLength = length;
				}
			}
		}
		if (null != listPoint) {
			StopPointingAnimation();
			StartCoroutine(CoLinkFlowPath(listPoint, editAni));
			return true;
		}
		return false;
	}
	/// <summary>
	/// Sums Manhattan steps between consecutive points: (0,0), (3,0), (3,2) gives 3 + 2 = 5.
	/// </summary>
	int PathLength(List<Point> listPoint) {
		int ret = 0;
		if (listPoint.Count > 0) {
			Point lastPoint = listPoint[0];
			for (int i=1; i<listPoint.Count; i++) {
				var point = listPoint[i];

				ret += (Mathf.Abs(point.x - lastPoint.x) + Mathf.Abs(point.y - lastPoint.y));

				lastPoint = point;
			}
		}
		return ret;
	}

	/// <summary>
	/// count is 1 plus the Manhattan distance from the first point to each later point, and the
	/// half second is split by it. For (0,0), (2,0), (2,1) that is 1 + 2 + 3 = 6, about 0.083 s per
	/// step.
	/// </summary>
	IEnumerator CoLinkFlowPath(List<Point> listPoint, bool editAni=false) {
		if (listPoint.Count > 0) {
			_lock = true;
			Point startPoint = listPoint[0];
			Point endPoint = startPoint;
			int count = 1;
			for (int i=1; i<listPoint.Count; i++) {
				endPoint = listPoint[i];
				count += Mathf.Abs(startPoint.x - endPoint.x) + 
					Mathf.Abs(startPoint.y - endPoint.y);
			}
			float waitTime = .5f;
			var wait = new WaitForSeconds(waitTime / count);
			ProcessMouseDown(GetCell(startPoint));
			for (int i=1; i<listPoint.Count; i++) {
				endPoint = listPoint[i];
				Point lastPoint = Point.Empty;
				// Steps x before y, one cell at a time, feeding each cell to ProcessMouseDrag as a
				// player drag would. On a rejection it commits up to the last accepted point and
				// releases the lock.
				while (startPoint != endPoint) {
					lastPoint = startPoint;
					if (startPoint.X < endPoint.X) {
						startPoint.X += 1;
					} else if (startPoint.X > endPoint.X) {
						startPoint.X -= 1;
					} else if (startPoint.Y < endPoint.Y) {
						startPoint.Y += 1;
					} else if (startPoint.Y > endPoint.Y) {
						startPoint.Y -= 1;
					}
					if (!ProcessMouseDrag(GetCell(startPoint))) {
						ProcessMouseUp(GetCell(lastPoint));
						_lock = false;
						yield break;
					}
					// With editAni there is no yield, so the whole path is drawn before
					// StartCoroutine returns.
					if (!editAni) {
						yield return wait;
					}
				}
			}
			_lock = false;
			ProcessMouseUp(GetCell(endPoint));
		}
	}

	public float CalcPipeRate() {
		return CalcPipeRatePercent();
	}
	/// <summary>
	/// Counts stored path cells of every hole that has a pair, so dummy holes add nothing. 18 cells
	/// against a fillRate of 20 gives 90.
	/// </summary>
	public float CalcPipeRatePercent() {
		int count = 0;
		foreach (FlowHole flowHole in listHole) {
			if (flowHole.pairHole == null) {
				continue;
			}
			count += flowHole.path.Count;
		}
		int total = (int)table.fillRate;
		return (count * 100f) / total;
	}
	public int CalcFlowCount() {
		return CalcFlowConnectedCount();
	}
	/// <summary>
	/// Reads the ends of flow i from listHole positions 2i and 2i + 1, the layout GenerateHole
	/// builds.
	/// </summary>
	public int CalcFlowConnectedCount() {
		int ret = 0;
		for (int i=0; i<table.flows.Length; i++) {
			Cell cell0 = listHole[i * 2].cell;
			Cell cell1 = listHole[i * 2 + 1].cell;
			if (cell0.IsConnected(cell1)) {
				ret++;
			}
		}
		return ret;
	}

    public bool IsComplete()
    {
        bool result = false;

        // Compares with the level's flows, so dummy holes appended by GenerateDummyPoint don't count.
        if(table.flows.Length == CalcFlowConnectedCount())
        {
            result = true;
        }

        return result;
    }

	/// <summary>
	/// Builds a new list on each call from cells that report IsNotFilledCell.
	/// </summary>
	public List<Cell> GetNotFilledCells() {
		var listNotFilled = new List<Cell>();
		foreach (var cell in listCell) {
			if (cell.IsNotFilledCell()) {
				listNotFilled.Add(cell);
			}
		}
		return listNotFilled;
	}
}
