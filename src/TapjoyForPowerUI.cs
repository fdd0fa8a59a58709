/*
 * Display ad sizes, each with a Description attribute giving its width-by-height text, plus the
 * kinds of view that can be opened.
 */
using UnityEngine;
using System.ComponentModel;

/// <summary>
/// 广告尺寸
/// </summary>
public enum TapjoyDisplayAdSize
{
	[Description("320x50")]
	SIZE_320X50,
	[Description("640x100")]
	SIZE_640X100,
	[Description("768x90")]
	SIZE_768X90
}

/// <summary>
/// 脚本的加载方式
/// </summary>
public enum TapjoyViewType
{
	OFFERWALL,
	FULL_SCREEN_AD,
	DAILY_REWARD_AD,
	VIDEO_AD
}
