/*
 * Converts between grid points, row-major indices and world positions for a grid of width by
 * height cells, each size units wide and centred on the origin. Every conversion reads the shared
 * static width and height.
 */
using UnityEngine;


public class Coordinate
{
    public static int width = 5;
    public static int height = 5;
    public static float size = 2.655f;

    public static bool Contains(Point point)
    {
        if (0 > point.x) {
            return false;
        }

        if (width <= point.x) {
            return false;
        }

        if (0 > point.y) {
            return false;
        }

        if (height <= point.y) {
            return false;
        }

        return true;
    }
    
    public static Point IndexToPuzzle(int index)
    {
        Point point;

        // With width 5, index 12 gives x 2, y 2, and PuzzleToIndex(2, 2) gives 2 + 2 * 5 = 12
        // back.
        point.x = index % width;
        point.y = index / width;

        return point;
    }

    public static int PuzzleToIndex(int x, int y)
    {        
        return x + y * width;
    }
    
    public static int PuzzleToIndex(Point point)
    {
        return PuzzleToIndex(point.x, point.y);
    }

    public static Point WorldToPuzzle(Vector3 position)
    {
        Point point;

        point.x = (int)Mathf.Round(position.x / size + width / 2.0f - 0.5f);
        point.y = (int)Mathf.Round(position.y / size + height / 2.0f - 0.5f);
        
        return point;
    }
    
    public static Vector3 PuzzleToWorld(Point point)
    {
        return PuzzleToWorld(point.x, point.y);
    }

    public static Vector3 PuzzleToWorld(float x, float y)
    {
        Vector3 position = Vector3.zero;

        // With width 5 and size 2.655, x 0 gives (0 - 2.5 + 0.5) * 2.655 = -5.31, and x 2 gives 0,
        // the centre.
        position.x = (x - width / 2.0f + 0.5f) * size;
        position.y = (y - height / 2.0f + 0.5f) * size;
        position.z = 0.0f;

        return position;
    }
}
