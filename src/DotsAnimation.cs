/*
 * Plays a three-step slide with a bounce on a GameObject. MoveTo starts a coroutine through
 * TaskManager. The coroutine waits for beginDelay, then moves the object by distance with
 * EaseOutBack over 0.4 s. It then steps back 0.05 and forward 0.05 again, so the net move stays at
 * distance. While any target is in animateObjects, isAnimating stays true. Each target is removed
 * when its sequence ends or when it is found destroyed after a wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public static class DotsAnimation
{
	public enum DIRECTION
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
		// A popup that starts to the right comes in (moving left), and leaves to the left.
		RIGHT_ELASTIC,
		LEFT_EASEIN,
	};

	/// <summary>
	/// True while at least one target is still registered, so callers can test whether any slide is
	/// running.
	/// </summary>
	public static bool isAnimating = false;
	public static List<GameObject> animateObjects = new List<GameObject>();
	
	public static void MoveTo(GameObject target, DIRECTION direction, float distance, float beginDelay = 0f)
	{
		TaskManager.StartCoroutine(CoAppearFrom(target, direction, distance, beginDelay));
	}
	
	/// <summary>
	/// 向指定方向移动并回弹
	/// </summary>
	static IEnumerator CoAppearFrom(GameObject target, DIRECTION direction, float distance, float beginDelay = 0f)
	{
		if(target == null)
		{
			animateObjects.Remove(target);
			isAnimating = animateObjects.Count > 0;
			yield break;	
		}
		
		isAnimating = true;
		animateObjects.Add(target);

		yield return new WaitForSeconds(beginDelay);
		
		if(target == null)
		{
			animateObjects.Remove(target);
			isAnimating = animateObjects.Count > 0;
			yield break;	
		}

		var pos = target.transform.position;

		// Later steps build on this planned position, not on the live transform. For example, an
		// UP move of distance 1 from y 0 goes to y 1, then 0.95, then back to 1.
		pos = GetDestinationPos(direction, pos, distance, false);
				
		TweenParms parms = new TweenParms().Prop("position",pos).Ease(EaseType.EaseOutBack);
		HOTween.To(target.gameObject.transform, 0.4f, parms);
		
		yield return new WaitForSeconds(0.4f);
		
		// Destroyed Unity objects compare equal to null, so each wait is followed by a check that
		// unregisters the target and recomputes the flag.
		if(target == null)
		{
			animateObjects.Remove(target);
			isAnimating = animateObjects.Count > 0;
			yield break;	
		}

		pos = GetDestinationPos(direction, pos, 0.05f, true);
				
		parms = new TweenParms().Prop("position",pos).Ease(EaseType.EaseOutBack);
		HOTween.To(target.gameObject.transform, 0.1f, parms);

		yield return new WaitForSeconds(0.1f);
		
		if(target == null)
		{
			animateObjects.Remove(target);
			isAnimating = animateObjects.Count > 0;
			yield break;	
		}
		
		pos = GetDestinationPos(direction, pos, 0.05f, false);
				
		parms = new TweenParms().Prop("position",pos).Ease(EaseType.Linear);
		HOTween.To(target.gameObject.transform, 0.1f, parms);
				
		yield return new WaitForSeconds(0.1f);
		
		animateObjects.Remove(target);
		
		if(animateObjects.Count == 0) {
			isAnimating = false;
		}
	}
	
	/// <summary>
	/// Only UP adds to y and only RIGHT adds to x. LEFT, RIGHT_ELASTIC and LEFT_EASEIN all subtract
	/// from x; for example, RIGHT_ELASTIC from x 5 by 2 gives x 3. isReverse flips the sign.
	/// </summary>
	static Vector3 GetDestinationPos(DIRECTION direction, Vector3 originPos, float distance, bool isReverse = false)
	{
		Vector3 result = originPos;
		
		if(isReverse) distance *= -1.0f;
		
		if(direction == DIRECTION.UP ||
		   direction == DIRECTION.DOWN) {
			result.y = direction == DIRECTION.UP ? result.y + distance : result.y - distance;
		} else {
			result.x = direction == DIRECTION.RIGHT ? result.x + distance : result.x - distance;
		}
		
		return result;
	}
}
