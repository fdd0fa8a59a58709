using System;
using System.Collections.Generic;

namespace Data
{
	/// <summary>
	/// A level: its table (size, flows, special cells) and its record (best, locked).
	/// A flow is the byte list of its corner points {x0,y0, x1,y1, ...}, its ends first and last.
	/// </summary>
	public class Level
	{
		LevelContainer container;
		LevelTable table;
		byte[][] _flows = null;

		public Level(LevelContainer container, LevelTable table)
		{
			this.container = container;
			this.table = table;
		}

		public int num { get { return table.num; } }
		public int width { get { return table.width; } }
		public int height { get { return table.height; } }
		public float fillRate { get { return table.fillRate; } set { table.fillRate = value; } }

		public LevelRecord record { get { return container.records[table.num]; } }

		public byte[][] flows
		{
			get
			{
				if( _flows == null )
				{
					_flows = new byte[table.list.Count][];
					for( int i = 0; i < _flows.Length; i++ ) { _flows[i] = Parse(table.list[i].path); }
				}
				return _flows;
			}
		}

		public byte[] bridge { get { return Parse(table.bridge); } }
		public byte[] block { get { return Parse(table.block); } }
		public byte[] bend { get { return Parse(table.bend); } }
		public byte[] cross { get { return Parse(table.cross); } }

		// flow link mode: flow i ends where flow i+1 starts
		public bool IsFlowLink()
		{
			return container.package != null && container.package.type == 1;
		}

		public void SaveContext()
		{
			container.Save();
		}

		// all the stars when the moves are no more than the flows
		public int CountStar(int moves)
		{
			if( moves <= flows.Length ) { return Const.MAX_STAR_COUNT; }
			return moves <= flows.Length * 2 ? 2 : 1;
		}

		// the cells of the solution; a cell passed by two flows counts twice
		public int GetFillCount()
		{
			int count = 0;
			foreach( byte[] flow in flows ) { count += DeCompress(flow).Count; }
			return count;
		}

		public List<Point> ToListPoint(byte[] flow)
		{
			return flow.ToListPoint();
		}

		public void GetPairPoints(byte[] flow, out Point start, out Point end)
		{
			start = new Point(flow[0], flow[1]);
			end = new Point(flow[flow.Length - 2], flow[flow.Length - 1]);
		}

		// the flow with these ends, in either order
		public byte[] GetFlow(Point a, Point b)
		{
			foreach( byte[] flow in flows )
			{
				Point start, end;
				GetPairPoints(flow, out start, out end);
				if( (start == a && end == b) || (start == b && end == a) ) { return flow; }
			}
			return null;
		}

		// every cell along the corner points
		public List<Point> DeCompress(byte[] flow)
		{
			List<Point> corners = flow.ToListPoint();
			List<Point> cells = new List<Point>();
			Point point = corners[0];
			cells.Add(point);
			for( int i = 1; i < corners.Count; i++ )
			{
				while( point != corners[i] )
				{
					point.x += Math.Sign(corners[i].x - point.x);
					point.y += Math.Sign(corners[i].y - point.y);
					cells.Add(point);
				}
			}
			return cells;
		}

		// the corner points of a path of cells: its ends and where it turns
		public List<Point> Compress(List<Point> cells)
		{
			List<Point> corners = new List<Point>();
			for( int i = 0; i < cells.Count; i++ )
			{
				if( i == 0 || i == cells.Count - 1 || Step(cells[i - 1], cells[i]) != Step(cells[i], cells[i + 1]) )
				{
					corners.Add(cells[i]);
				}
			}
			return corners;
		}

		static Point Step(Point from, Point to)
		{
			return new Point(Math.Sign(to.x - from.x), Math.Sign(to.y - from.y));
		}

		// "x,y x,y ..." to {x,y, x,y, ...}
		static byte[] Parse(string points)
		{
			List<byte> bytes = new List<byte>();
			if( points != null )
			{
				foreach( string point in points.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) )
				{
					foreach( string value in point.Split(',') ) { bytes.Add(byte.Parse(value)); }
				}
			}
			return bytes.ToArray();
		}
	}

	public static class LevelTablesExtensions
	{
		public static bool IsPerfect(this LevelContainer tables)
		{
			return tables.IsPerfect();
		}
	}

	public static class PointsExtensions
	{
		// {x0,y0, x1,y1, ...} to points
		public static List<Point> ToListPoint(this byte[] points)
		{
			List<Point> list = new List<Point>();
			for( int i = 0; i + 1 < points.Length; i += 2 ) { list.Add(new Point(points[i], points[i + 1])); }
			return list;
		}
	}
}
