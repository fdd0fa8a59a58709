/*
 * Holds global puzzle settings: the edge and cell background colours, and a mode flag. IsFlowLink
 * is stored in a private enum that starts as FLOW_LINE; true selects FLOW_LINK.
 */
using UnityEngine;
using PriveLio.Context;

public class PuzzleInfo
{	
	private static PuzzleType puzzleType = PuzzleType.FLOW_LINE;
	public  static Color EdgeColor	= new Color32(220, 220, 220, 255);
	public  static Color CellBgColor= new Color32(249, 249, 249, 255);
	public  static bool IsFlowLink	{ 
		get  { return PuzzleType.FLOW_LINK == puzzleType; }
		set { puzzleType = value ? PuzzleType.FLOW_LINK : PuzzleType.FLOW_LINE; }
	}
	private enum PuzzleType {
		FLOW_LINE,
		FLOW_LINK
	} // enum PuzzleType
} // class PuzzleInfo
