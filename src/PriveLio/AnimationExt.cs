/*
 * Wraps HOTween into extension methods on any Component for spinning, scaling, sliding, bouncing
 * and fading sprites, text meshes and GUI textures. Most methods first complete whatever tween is
 * already running on the same transform or component, so a new call jumps the old one to its end
 * instead of fighting it. Fades and pops share the Activate and Deactivate callbacks, which get
 * the target and the autoDestruct flag as callback parameters. The fades tween a "color" property,
 * which GetColor and SetColor handle for three component types.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System;
using PriveLio.Diagnostics;

namespace PriveLio {
// HotTweenFarm 을 그대로 가져옴 
public static class AnimationExt {

    /// <summary>
    /// Components of any other type are ignored without a message, so the alpha reset in FadeIn and
    /// Blink simply does not happen for them.
    /// </summary>
    private static void SetColor(Component target, Color val) {
        if (target is GUITexture) ((GUITexture)target).color = val;
        if (target is tk2dBaseSprite) ((tk2dBaseSprite)target).color = val;
        if (target is tk2dTextMesh) ((tk2dTextMesh)target).color = val;
    }
    /// <summary>
    /// For an unsupported type it logs an error and returns default(Color), which is transparent
    /// black.
    /// </summary>
    private static Color GetColor(Component target) {
        if (target is GUITexture) return ((GUITexture)target).color;
        if (target is tk2dBaseSprite) return ((tk2dBaseSprite)target).color;
        if (target is tk2dTextMesh) return ((tk2dTextMesh)target).color;
        Debug.LogError("GetColor from unknown type : " + target.GetType().FullName);
        return default(Color);
    }

    public static Tweener Round(this Component target, int count, float dur) {
        HOTween.Complete(target.transform);

        // Beyond360 keeps the full 360 * count degrees, so count 2 spins twice instead of
        // collapsing to no turn.
        TweenParms param = new TweenParms().Prop("localRotation",
            new PlugQuaternion(new Vector3(0, 0, 360 * count), EaseType.Linear, false).Beyond360());

        // A negative duration doubles as a loop count: dur -2 gives Loops(-2) and a 2 second
        // tween.
        if (dur < 0) {
            param.Loops((int)dur);
            dur = -dur;
        }
        return HOTween.To(target.transform, dur, param);
    }

    public static Tweener Rotate(this Component target, float eulerZ, float dur) {
        HOTween.Complete(target.transform);
        return HOTween.To(target.transform, dur, new TweenParms().Prop("localRotation", new Vector3(0, 0, eulerZ), true));
    }

    /// <summary>
    /// The sequence is keyed by the object's name, so calling it again completes the previous run
    /// first. Its timeline is scale up to 1.2× over 0–0.2s, one full turn over 0.2–1.2s, then scale
    /// back over 1.3–1.5s.
    /// </summary>
    public static void PopRotate(this Component target) {
        HOTween.Complete(target.name);
        Vector3 scale = target.transform.localScale;
        Sequence s = new Sequence(new SequenceParms().Id(target.name));
        s.Append(HOTween.To(target.transform, 0.2f, "localScale", scale * 1.2f));
        s.Append(Round(target, 1, 1));
        s.Insert(1.3f, HOTween.To(target.transform, 0.2f, "localScale", scale));
        s.Play();
    }

    public static Tweener FadeIn(this Component target, float duration = 0.5f) {
        // The alpha is forced to 0 before tweening to 1, so the fade always starts fully
        // transparent, whatever the current alpha.
        HOTween.Complete(target);
        Color val = GetColor(target);
        val.a = 0;
        SetColor(target, val);
        val.a = 1;
        // Activate reads the target from the first callback parameter, and Deactivate also reads
        // autoDestruct from the second, so this order must be kept.
        TweenParms param = new TweenParms().Prop("color", val).OnStart(Activate, target);

        return HOTween.To(target, duration, param);
	}

    public static Tweener FadeOut(this Component target, float duration = 0.5f, bool autoDestruct = false) {
        Color val = GetColor(target);
        val.a = 0;
        TweenParms param = new TweenParms().Prop("color", val).OnComplete(Deactivate, target, autoDestruct);
        return HOTween.To(target, duration, param);
    }

    /// <summary>
    /// Total length is two fades plus the hold: visibleSec 2 with fadeSec 0.3 runs for 2.6s.
    /// </summary>
    public static Sequence FadeInAndOut(this Component target, float visibleSec, float fadeSec = 0.3f, bool autoDestruct = false) {
        Sequence s = new Sequence(new SequenceParms());
        s.Append(target.FadeIn(fadeSec));
        s.AppendInterval(visibleSec);
        s.Append(target.FadeOut(fadeSec, autoDestruct));
        s.Play();
        return s;
    }

    public static Tweener Popup(this Component target, float dur) {
        HOTween.Complete(target.transform);
        // EaseOutBack overshoots past scale 1 before settling, which gives the pop.
        return HOTween.To(target.transform, dur, new TweenParms().Prop("localScale", new Vector3(1, 1, 1))
            .Ease(EaseType.EaseOutBack).OnStart(Activate, target));
    }

    public static Tweener Popout(this Component target, float dur, bool autoDestruct) {
        HOTween.Complete(target.transform);
        return HOTween.To(target.transform, dur, new TweenParms().Prop("localScale", new Vector3(0, 0, 0))
            .Ease(EaseType.EaseInQuad).OnComplete(Deactivate, target, autoDestruct));
    }

	/// <summary>
	/// The 1s fade and the 1s scale up to 2× run side by side, so the object grows while fading and
	/// is hidden or destroyed at the end.
	/// </summary>
	public static Tweener PopupFadeOut(this Component target, bool autoDestruct = false) {
		target.FadeOut(1f, autoDestruct); 
		HOTween.Complete(target.transform);
		return HOTween.To(target.transform, 1, new TweenParms().Prop("localScale", new Vector3(2, 2, 2)));
	}

	public static Tweener PopupFadeIn(this Component target, float dur = 1) {
		target.FadeIn(dur);
        HOTween.Complete(target.transform);
        // From starts at scale 2 and returns to the current scale while the fade runs.
        return HOTween.From(target.transform, dur, new TweenParms().Prop("localScale", new Vector3(2, 2, 2)));
    }

    public static Tweener Bounce(this Component target, float offsetY, int count, string tweenId = null) {
        HOTween.Complete(target.transform);
        // The offset is relative and each bounce is an up and a back leg of 0.2s. Count 3 gives 6
        // legs, 1.2s, ending at the starting position.
        TweenParms param = new TweenParms().Prop("localPosition", new Vector3(0, offsetY, 0), true)
                                            .Loops(count * 2, LoopType.Yoyo);
        if (tweenId != null) param.Id(tweenId);
        return HOTween.To(target.transform, 0.2f, param);
    }

    public static Tweener Slide(this Component target, Vector3 offset, float dur) {
        HOTween.Complete(target.transform);
        // The offset is added to the current world position rather than being a target.
        return HOTween.To(target.transform, dur, new TweenParms().Prop("position", offset, true));
    }

    public static Tweener Slide(this Component target, Vector2 offset, float dur) {
        return target.Slide(new Vector3(offset.x, offset.y, 0), dur);
    }

    public static Tweener SlideLocal(this Component target, Vector3 offset, float dur) {
        HOTween.Complete(target.transform);
        return HOTween.To(target.transform, dur, new TweenParms().Prop("localPosition", offset, true));
    }

    public static Tweener SlideLocal(this Component target, Vector2 offset, float dur) {
        return target.SlideLocal(new Vector3(offset.x, offset.y, 0), dur);
    }

    /// <summary>
    /// Unlike SlideLocal, the vector is the final local position, not an offset.
    /// </summary>
    public static Tweener SlideLocalAbs(this Component target, Vector3 offset, float dur) {
        HOTween.Complete(target.transform);
        return HOTween.To(target.transform, dur, new TweenParms().Prop("localPosition", offset, false));
    }

    public static Tweener Blink(this Component target, float freq) {
        // Kill rather than Complete, so an earlier fade stops where it is instead of jumping to
        // its end.
        HOTween.Kill(target);
        Color val = GetColor(target);
        val.a = 0;
        SetColor(target, val);
        val.a = 1;
		// Each yoyo leg is half a blink: freq 2 gives 0.25s legs, that is two blinks per second,
		// looping without end.
		float halfCycle = 1/(freq * 2f);
        TweenParms param = new TweenParms().Prop("color", val)
            .Loops(-1, LoopType.Yoyo)
			.OnStart(Activate, target);
		return HOTween.To(target, halfCycle, param);
	}

    /// <summary>
    /// Runs on tween start and turns on both the renderer and the game object, so a hidden target
    /// becomes visible when its fade or pop begins.
    /// </summary>
    public static void Activate( TweenEvent data ) {
        Component component = data.parms[0] as Component;
        if (component.renderer != null) {
            component.renderer.enabled = true;
        }
        if (component.gameObject.activeSelf == false) component.gameObject.SetActive(true);
    }
    /// <summary>
    /// Destroys the game object when autoDestruct is true, and otherwise only deactivates it so it
    /// can be shown again.
    /// </summary>
    public static void Deactivate(TweenEvent data) {
        Component component = data.parms[0] as Component;
        bool autoDestruct = (bool)data.parms[1];
        if (autoDestruct)   UnityEngine.Object.Destroy(component.gameObject);
        else                component.gameObject.SetActive(false);
    }

	public static void PositionFromBottom(this Component target, float pixelOffset) {
		var pos = target.transform.localPosition;
		var height = 0f;
		
		if (target.renderer != null)	height = target.renderer.bounds.extents.y;
		
		// An orthographic camera shows 2 × orthographicSize world units over Screen.height pixels.
		// With size 5 and height 1000 that is 0.01 per pixel, so extent 0.5 and offset 20 give y =
		// -5 + 0.5 + 0.2 = -4.3, putting the object's bottom edge 20 pixels above the screen
		// bottom.
		var yWorldPerPixel = Camera.main.orthographicSize / Screen.height * 2.0f;
		pos.y = -Camera.main.orthographicSize + height + pixelOffset * yWorldPerPixel;
		target.transform.localPosition = pos;
	}
}	// end class AnimationExt

}
