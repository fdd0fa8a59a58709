/*
 * Lets the player pick the board size used by time attack. DoDataExchange shows the highlight icon
 * and renderer only on the btnBoards entry whose index equals the current time attack package's
 * num. Every size button's click handler funnels into OnBtnBoardSize, which maps the clicked
 * object to its index in btnBoards, makes the trial package at that index current, saves the index
 * in the record and closes the popup.
 */
using System;
using UnityEngine;

public class BoardSizePopupHandler : MonoBehaviour,IHandlerBase, IPopupWnd
{
	[SerializeField, HideInInspector]
	tk2dButton Form_ui_btnSizeItem_9x9;
	[SerializeField, HideInInspector]
	tk2dButton Form_ui_btnSizeItem_8x8;
	[SerializeField, HideInInspector]
	tk2dButton Form_ui_btnSizeItem_7x7;
	[SerializeField, HideInInspector]
	tk2dButton Form_ui_btnSizeItem_6x6;
	[SerializeField, HideInInspector]
	tk2dButton Form_ui_btnSizeItem_5x5;

	public GameObject ui;
	public GameObject[] btnBoards;
	#region Handler Lifetime
	public void DoDataExchange()
	{
		for(int i=0;i<btnBoards.Length;i++)
		{

			// The order of btnBoards must match the package num values; e.g. num 2 lights only
			// btnBoards[2] and darkens the rest.
			if (DataContainer<Data.Root>.Data.currentTimeAttackPackage.num == i)
			{
				btnBoards[i].transform.Find("icon").GetComponent<tk2dSprite>().gameObject.renderer.enabled=true;
				btnBoards[i].renderer.enabled=true;
			}
			else
			{
				btnBoards[i].transform.Find("icon").GetComponent<tk2dSprite>().gameObject.renderer.enabled=false;
				btnBoards[i].renderer.enabled=false;
			}
		}

	}

	public void OnEnterPopup(object param)
	{
		// Scales the panel up from zero height over half a second each time the popup opens.
		iTween.ScaleFrom(ui, new Vector3(1,0,1), 0.5f);
	}

	public void OnLeavePopup()
	{
	}
	#endregion

	void OnBtnBoardSize(GameObject obj)
	{
		Sound.Play("sfx3-btn-next");

		// 현재 어떠한 보드 크기가 선택되었는지를 조사한다.
		int idx = Array.FindIndex(btnBoards, item => item == obj);

		// 그에 맞춰 실제 데이터의 인덱스를 교체한다. 
		if (idx < 0)
		{
			// A sender not found in btnBoards changes nothing and only closes the popup.
			Scene.ClosePopup ();
			return;
		}

		// The same index selects from trialPackages, so that array and btnBoards must line up
		// entry for entry.
		DataContainer<Data.Root>.Data.currentTimeAttackPackage = DataContainer<Data.Root>.Data.packageTables.trialPackages[idx];

		// 저장
		DataContainer<Data.Root>.Data.packageTables.record.trialPackage = idx;		
		DataContainer<Data.Root>.Data.packageTables.SaveContext();

		Scene.ClosePopup();
	}

	#region Objects Event Methods
	void OnClick_Form_ui_btnSizeItem_9x9(GameObject obj)
	{
		OnBtnBoardSize (obj);
	}

	void OnClick_Form_ui_btnSizeItem_8x8(GameObject obj)
	{
		OnBtnBoardSize (obj);
	}

	void OnClick_Form_ui_btnSizeItem_7x7(GameObject obj)
	{
		OnBtnBoardSize (obj);
	}

	void OnClick_Form_ui_btnSizeItem_6x6(GameObject obj)
	{
		OnBtnBoardSize (obj);
	}

	void OnClick_Form_ui_btnSizeItem_5x5(GameObject obj)
	{
		OnBtnBoardSize (obj);
	}
	#endregion
}
