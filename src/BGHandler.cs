/*
 * Runs a background of colored bars that drift across the camera view. Awake takes genCount bars
 * from the recycler, tints each with a darkened flow color, then calls freeAll; Start then spawns
 * one bar per second, genCount times. Each spawn places a bar distance units from the camera
 * center on one side, at a random depth, and tweens it to the same distance on the opposite side
 * over a random time. When a tween ends, the bar is deactivated and a new spawn replaces it, so
 * the flow keeps going after the coroutine stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class BGHandler : MonoBehaviour 
{
	#region / INNER USE
	[System.Serializable]
	public class Prefabs
	{
		public ObjectRecycler recycleBar;
		
		public void Init()
		{
			this.Init(null);
		}
		
		public void Init(GameObject parent)
		{
			recycleBar.Init(parent);
		}
	}
	/// <summary>
	/// Supplies orthographicSize and aspect, which spread spawn offsets across the visible area.
	/// </summary>
	private Camera viewCamera;
	
	public Prefabs prefabs = new Prefabs();
	
	/// <summary>
	/// Number of bars tinted in Awake and the number the coroutine spawns.
	/// </summary>
	public int genCount = 10;

	public float moveTimeMin = 10f;

	public float moveTimeMax = 30f;

	/// <summary>
	/// Bars start this far from the camera center and travel twice this far.
	/// </summary>
	private float distance = 20f;

	List<GameObject> listBar = new List<GameObject>();
	#endregion

	/// <summary>
	/// 初始化操作
	/// </summary>
	private void Awake()
	{
		// 两个对象需要先赋值
		viewCamera = Camera.mainCamera;
		
		prefabs.Init(gameObject);

		for (int i = 0; i < genCount; i++)
		{
			GameObject obj = prefabs.recycleBar.nextFree;
			listBar.Add(obj);
			var sp = obj.GetComponent<tk2dBaseSprite>();
			// Colors cycle through FlowColors by index; dividing by 5 darkens the color but also
			// scales alpha, so alpha is reset to 1 on the next line.
			var color = Data.Const.FlowColors[i%Data.Const.FlowColors.Length];
			color /= 5f;
			color.a = 1f;
			sp.color = color;
		}

		// 全部回收
		prefabs.recycleBar.freeAll();
	}

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(CoGenerationProcess(1f));
	}
	
	private void OnDestroy()
	{
		// 停止生成协程
		StopCoroutine("CoGenerationProcess");
	}

	/// <summary>
	/// 按间隔依次生成线段
	/// </summary>
	/// <param name="waitTime">Wait time.</param>
	IEnumerator CoGenerationProcess(float waitTime)
	{
		var wait = new WaitForSeconds(waitTime);

		for (int i = 0; i < genCount; i++)
		{
			// 单个的生成操作
			Generation();
			yield return wait;
		}
	}

	private void Generation()
	{
		var obj = prefabs.recycleBar.nextFree;
		
		// 摄像机坐标
		var cameraPos = Camera.mainCamera.transform.position;
		cameraPos.z = Random.Range(10f, 50f);
		
		// Generation Pos
		var directType = Random.Range(0, 4);
		var dir = Vector3.left;
		if (directType == 0)
		{
			dir = Vector3.left;
			cameraPos += Vector3.up * Random.Range(-viewCamera.orthographicSize,viewCamera.orthographicSize);
			// Subtracting the travel direction starts the bar behind it: with camera x at 0 and
			// dir left, the start x is 20 and the tween target is 20 - 40 = -20.
			cameraPos -= Vector3.left * distance;
			obj.transform.localEulerAngles = Vector3.zero;
		}
		else if (directType == 1)
		{
			dir = Vector3.right;
			cameraPos += Vector3.up * Random.Range(-viewCamera.orthographicSize,viewCamera.orthographicSize);
			cameraPos -= Vector3.right * distance;
			obj.transform.localEulerAngles = Vector3.zero;
		}
		else if (directType == 2)
		{
			dir = Vector3.up;
			// Multiplying by aspect widens the half-height range to the half-width, so vertical
			// bars can appear anywhere across the view.
			cameraPos += Vector3.left * Random.Range(-viewCamera.orthographicSize,viewCamera.orthographicSize) * viewCamera.aspect;
			cameraPos -= Vector3.up * distance;
			// Vertical bars are turned 90 degrees about z to lie along their path.
			obj.transform.localEulerAngles = new Vector3(0,0,90);
		}
		else
        {
			dir = Vector3.down;
			cameraPos += Vector3.left * Random.Range(-viewCamera.orthographicSize,viewCamera.orthographicSize) * viewCamera.aspect;
			cameraPos -= Vector3.down * distance;
			obj.transform.localEulerAngles = new Vector3(0,0,90);
		}
		
		// The tween target is this start plus twice distance along dir; the bar itself is passed
		// to OnComplete so the handler can recover it.
		obj.transform.position = cameraPos;
		
		// 移动动画
		HOTween.To(obj.transform, Random.Range(moveTimeMin,moveTimeMax), 
				   new TweenParms().Prop("position", cameraPos + dir * distance * 2.0f)
				   .OnComplete(OnMsgEndAnimation, obj));
	}

	//回收 流效果 并随机生产消失退场
	private void OnMsgEndAnimation(TweenEvent data)
	{
		// parms[0] holds the bar that was passed to OnComplete in Generation.
		GameObject obj = data.parms[0] as GameObject;
		obj.SetActive(false);

		// Spawning a replacement here keeps the number of moving bars steady after the coroutine
		// has run out.
		Generation();
	}
}
