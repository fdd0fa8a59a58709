/// <summary>
/// A cell of the board: x is the column, y the row. Coordinate and the puzzle write x/y; the hint
/// walk in PuzzleCtrl steps through X/Y.
/// </summary>
public struct Point
{
	public int x;
	public int y;

	public static readonly Point Empty = new Point(-1, -1);

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public int X { get { return x; } set { x = value; } }
	public int Y { get { return y; } set { y = value; } }

	public static bool operator ==(Point a, Point b) { return a.x == b.x && a.y == b.y; }
	public static bool operator !=(Point a, Point b) { return !(a == b); }

	public override bool Equals(object obj) { return obj is Point && this == (Point)obj; }
	public override int GetHashCode() { return x * 397 ^ y; }
	public override string ToString() { return string.Format("({0},{1})", x, y); }
}
