/*
 * Value sets for CSS-style properties: border style, direction, display, alignment, overflow,
 * positioning, selector kind, text clipping, line decoration, value kinds and white-space.
 */
namespace PowerUI.Css
{
	public enum BorderStyle
	{
		Solid,
		Dashed,
	}

	public enum DirectionType
	{
		RTL,
		LTR,
	}

	public enum DisplayType
	{
		None,
		Block,
		Inline,
		InlineBlock,
		TableCell,
	}

	public enum HorizontalAlignType
	{
		Left,
		Right,
		Center,
		Justify,
		End,
		Auto,
		Start,
	}

	public enum OverflowType
	{
		Hidden,
		Visible,
		Auto,
		Scroll,
	}

	public enum PositionType
	{
		Relative,
		Fixed,
		Absolute,
	}

	public enum SelectorType
	{
		ID,
		Tag,
		Class,
	}

	public enum TextClipType
	{
		Fast,
		Clip,
	}

	public enum TextLineType
	{
		None,
		Overline,
		Underline,
		StrikeThrough,
	}

	/// <summary>
	/// Kind of a property value: pixel, percent or em lengths, text, color, shapes, booleans,
	/// degrees, numbers and inherit.
	/// </summary>
	public enum ValueType
	{
		Pixels,
		Percentage,
		Text,
		Color,
		Rectangle,
		Point,
		Boolean,
		Null,
		Degrees,
		Single,
		Inherit,
		Em,
	}

	public enum VerticalAlignType
	{
		Top,
		Bottom,
		Middle,
	}

	public enum WhiteSpaceType
	{
		Normal,
		NoWrap,
	}
}
