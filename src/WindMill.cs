/*
 * Shows a cell's hole colours as a spinning pie. Init hides every sprite and forgets the cell.
 * SetData shows one slice per hole and then starts the spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindMill : MonoBehaviour {

	public List<tk2dSprite> listSprite;
	[System.NonSerialized]
	public Cell cell;
	
	public void Init() {
		cell = null;
		for(int i=0; i<listSprite.Count; i++)
			listSprite[i].renderer.enabled = false;
	}

	public void SetData(Cell cell) {
		this.cell = cell;
		var num= cell.listFlowHole.Count;
		for(int i=0; i<listSprite.Count; i++) {
			if(i >= num) {
				listSprite[i].renderer.enabled = false;
				continue;
			}
			// With three holes each slice uses "128circle_3piece" and is turned 0, 120 and 240
			// degrees. Sprites beyond the hole count stay hidden.
			listSprite[i].spriteName = string.Format("128circle_{0}piece", num);
			listSprite[i].color = cell.listFlowHole[i].color;
			listSprite[i].renderer.enabled = true;
			listSprite[i].transform.localEulerAngles = Vector3.back * (360f/num * i);
		}

		// Each call starts one endless coroutine; it stops when the windmill is deactivated, as
		// GenerateWindMill does before the pool hands the windmill out again.
		StartCoroutine( Wheeling() );
	}

	IEnumerator Wheeling() {
		// Each start adds a random offset to the current angle. The speed, 20 to 60 degrees per
		// second in a random direction, is fixed for that run.
		this.transform.localEulerAngles += Vector3.back * Random.Range(0f, 360f);
		var angle1 = Random.Range(-20f, -60f);
		var angle2 = Random.Range( 20f,  60f);
		var angle = (Random.value < 0.5f ? angle1 : angle2);
		while( true ) {
			yield return 0;
			this.transform.localEulerAngles += Vector3.back * Time.deltaTime * angle;
		}
	}
}
