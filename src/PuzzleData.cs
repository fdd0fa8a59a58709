/*
 * Models a drawn line as an ordered list of cells. The path belongs to a hole when the first
 * cell's flowHole points back to it. Paths can be trimmed back to a cell, and a crossing can cut
 * other paths at the right index. Cells from a given index on can be redrawn, and the code checks
 * whether the line may step into a next cell. One static map is shared by all paths as scratch
 * space, and it is cleared on each relative redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Context;

public class PuzzleData
{
	[System.Serializable]
	public class Path : List<Cell> // 연결되는 경로
	{
		private static Dictionary<Path, int> pathIndexMap = new Dictionary<Path, int>();
		public Cell startCell	{ get { return 0 >= Count ? null : this[0]; } }
		public Cell endCell		{ get { return 0 >= Count ? null : this[Count - 1]; } } 
		
		public List<Point> ToListPoint()
		{
			List<Point> listPoint = new List<Point>();
			foreach (Cell cell in this)
				listPoint.Add( cell.point );
			return listPoint;
		}
		
		public bool Trim(Cell cell, FlowHole startHole)
		{			
			if( 0 >= Count)
				return false;
			var index = IndexOf( cell );
			if(index < 0)
				return false;
			return Trim(index, startHole);
		}

		/// <summary>
		/// Index 0 clears the path; with five cells, index 2 keeps cells 0 and 1. A given start
		/// hole must be listed on the cell at index, and it is removed from that cell and every
		/// later cell before they are cut.
		/// </summary>
		public bool Trim(int index, FlowHole startHole = null)
		{
			if( 0 >= Count )
				return false;
			if (index < 0 || index >= Count)
				return false;
			if( null != startHole )
			{
				var cell = this[index];
				if( cell.listStartHole.IndexOf( startHole ) < 0 ) return false;
				InitItem(index, startHole);
			}
			if (0 >= index)
				Clear();
			else
				RemoveRange(index, Count - index);
			return true;
		}

		public void InitItem(int index, FlowHole startHole)
		{
			for(var i = index; i < Count; ++i)
			{
				var cell = this[i];
				cell.listStartHole.Remove(startHole);			
			}
		}

		/// <summary>
		/// Cells are compared with ==. Each miss jumps ahead by the grid distance to the target, so
		/// target (3,1) against a cell at (0,0) skips to index 4.
		/// </summary>
		public int IndexOf(Cell cell)
		{
			var i = 0;
			while( i < Count )
			{
				if(this[i] == cell)
					return i;
				i += Mathf.Abs(cell.point.x - this[i].point.x) + Mathf.Abs(cell.point.y - this[i].point.y);
			}
			return -1;		
		}

		/// <summary>
		/// Returns -1 unless this path belongs to its first cell's hole, the cell has one hole, and
		/// the cell is in the path. For a special cell reached from prevCell, prevCell must carry
		/// this hole. The index moves one past the special cell when prevCell is NORMAL, or when
		/// the path's own previous cell is NORMAL or differs from prevCell, so the cut keeps that
		/// cell.
		/// </summary>
		public int GetCutIndex(Cell cell, Cell prevCell)
		{
			if( null == this.startCell || null == this.startCell.flowHole ) return -1;
			var startHole = this.startCell.flowHole;
			if (null == startHole || startHole.path != this)
				return -1;
			if (cell.isMultiHole)
				return -1;
			var index = IndexOf(cell);
			if (index < 0)
				return index;
			if (Cell.eType.NORMAL != cell.type && null != prevCell) {
				if (prevCell.listStartHole.IndexOf (startHole) < 0)
					return -1;
				if (Cell.eType.NORMAL == prevCell.type
					|| (0 < index && (Cell.eType.NORMAL == this [index - 1].type || prevCell != this [index - 1])))
					++index;
			} // if		
			return index;
		}

		/// <summary>
		/// Walks from the end and cuts each hole's path at the index found for it. isBroken only
		/// turns true, when a hole being cut was still connected to its pair.
		/// </summary>
		public void RelativePathCutOff(ref bool isBroken) {
			for (var i = Count - 1; i >= 0; --i) {
				var cell	= this[i];
				var prevCell= i <= 0 ? null : this[i - 1];
				var startHole = cell.startHole;
				if (null == startHole)
					continue;
				var index = startHole.path.GetCutIndex(cell, prevCell);
				if (index < 0)
					continue;
				var connected = startHole.IsConnected(startHole.pairHole);
				isBroken = isBroken || connected;
				startHole.PathCutOff(index);
			}
		}

		/// <summary>
		/// Does nothing in flow-link mode. Only cells from index on that still list a start hole
		/// get their background reset.
		/// </summary>
		public void InvalidateBackground(bool show = true, int index=0)
		{
			if (PuzzleInfo.IsFlowLink)
				return;
			if( null == this.startCell || null == this.startCell.flowHole ) return;
			var startHole = this.startCell.flowHole;
			if (null == startHole)
				return;

			for (var i = index; i < Count; ++i) {
				var cell = this[i];
				if(cell.listStartHole.Count <= 0)
					continue;
				cell.bg.color 						= PuzzleInfo.CellBgColor;
				cell.bg .renderer.enabled = show;
			}
		} // InvalidateBackground()

		public void InvalidatePath(bool show = true, int index=0)
		{
			if( null == this.startCell || null == this.startCell.flowHole ) return;
			var startHole = this.startCell.flowHole;
			if (null == startHole)
				return;
			var color = startHole.color;
			// In flow-link mode the colour is halved in RGB, with alpha kept, when this is not the
			// hole's current path or its end cell has no hole.
			if (PuzzleInfo.IsFlowLink) {
				if (this != this.startCell.flowHole.path || null == this.endCell.flowHole) {
					color.r *= 0.5f; color.g *= 0.5f; color.b *= 0.5f;
				}
			}

			for(var i = index; i < Count; ++i) {
				var cell = this[i];
				var prevCell = i <= 0 ? null : this[i - 1];
				// Each neighbouring pair is redrawn from both sides, so both cells show the link.
				if( null != prevCell)
					prevCell.InvalidateCell(cell, this, color, show);
				cell.InvalidateCell(prevCell, this, color, show);
			} // for
		} // InvalidatePath()

		public void InvalidateRelativePath(bool show = false, int index=0)
		{
			// Collects the lowest cut index for each crossing path, then redraws each one once
			// from that index.
			pathIndexMap.Clear();
			for(var i = index; i < Count; ++i) {
				var cell = this[i];
				var prevCell = i <= 0 ? null : this[i - 1];
				if (cell.isMultiHole)
					continue;
				foreach (FlowHole startHole in cell.listStartHole) {
					var index2 = startHole.path.GetCutIndex(cell, prevCell);
					if (index2 < 0)
						continue;
					if( pathIndexMap.ContainsKey(startHole.path))
					{
						if( pathIndexMap[startHole.path] > index2)
							pathIndexMap[startHole.path] = index2;
					} else
						pathIndexMap.Add(startHole.path, index2);
				}
			} // for

			foreach (var item in pathIndexMap) {
				item.Key.InvalidatePath (show, item.Value);
			}
		} // InvalidateRelativePath()

		public void Refresh(FlowHole startHole, bool isShowPath, bool isShowBG, int index=-1)
		{
			Cell prevCell = null;
			for( int i = 0; i < Count; ++i )
			{
				// A negative index refreshes every cell. Index 3 refreshes only cells 0 to 2.
				if( 0 <= index )
					if( i>= index) break;
				var curCell = this[i];
				curCell.SetRenderInit();	
				curCell.SetRenderInfo( prevCell, startHole, isShowPath, isShowBG );
				if(null != prevCell)
					prevCell.SetRenderInfo( curCell, startHole, isShowPath, isShowBG);
				prevCell = curCell;
			} // for
		}

		/// <summary>
		/// Blocks are refused. A path shorter than two cells, or one ending on NORMAL or CROSS, may
		/// move anywhere. Otherwise going straight on, as from (1,0) through (2,0) to (3,0), needs
		/// a BRIDGE end, and turning needs a BEND end.
		/// </summary>
		public bool IsMoveableNextCell(Cell cell)
		{
			if (Cell.eType.BLOCK == cell.type)
				return false;
			if (2 > this.Count || Cell.eType.NORMAL == this.endCell.type)
				return true;
			var prevCell = this [this.Count - 2];
			if (Cell.eType.CROSS == this.endCell.type)
				return true;
			if ((prevCell.x == this.endCell.x && this.endCell.x == cell.x)
				|| (prevCell.y == this.endCell.y && this.endCell.y == cell.y)) {
				if( Cell.eType.BRIDGE != this.endCell.type )
					return false;
			} else {
				if( Cell.eType.BEND != this.endCell.type )
					return false;
			}
			return true;
		}
	}
} // class PuzzleData
