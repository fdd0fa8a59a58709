/*
 * Shows the time attack menu: the current board size and one record control per time attack of
 * that package, and starts play for the one chosen. RecalcLayout refills both when the scene opens
 * and whenever the board size popup closes.
 */
using System;
using UnityEngine;

public class TimeAttackSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField, HideInInspector]
	tk2dButton ui_btnBoardSize;
	[SerializeField, HideInInspector]
	tk2dTextMesh ui_btnBoardSize_textSize;


	public TimeAttackRecordCtrl[] timeAttackRecordCtrls;

	#region Handler Lifetime
	public void DoDataExchange()
	{

	}

	public void OnEnterScene(object lastScene)
	{
		Scene.ShowOverlay("TopMenuOverlay", "Time Attack");
		RecalcLayout();

		// Show Tutorial popup
		if ( DataContainer<Data.Root>.Data.options.record.isFirstTimeAttack== true )
		{
			Scene.ShowPopup("TutorialTimePopup",null,null);
			DataContainer<Data.Root>.Data.options.record.isFirstTimeAttack=false;
			DataContainer<Data.Root>.Data.options.SaveContext();
		}
	}

	public void OnLeaveScene()
	{
		Scene.CloseOverlay("TopMenuOverlay");
	}

	#endregion

	public void OnChangePackageTable()
	{
		RecalcLayout();
	}

	public void RecalcLayout()
	{
		Data.Package sizeData = DataContainer<Data.Root>.Data.currentTimeAttackPackage;

		// Text is committed only on change.
		if (ui_btnBoardSize_textSize.text != sizeData.name)
		{
			ui_btnBoardSize_textSize.text = sizeData.name;
			ui_btnBoardSize_textSize.Commit();
		}

		// Controls and sizeData.timeAttack are paired by index, so the package needs at least as
		// many entries as there are controls.
		for(int i=0; i<timeAttackRecordCtrls.Length; ++i)
		{
			Data.TimeAttack timeAttack = sizeData.timeAttack[i];
			timeAttackRecordCtrls[i].SetData(timeAttack);

		}
	}

	void OnBtnTimeAttackPlay(GameObject obj)
	{

		// 현재 어떠한 Time Attack이 선택되었는지를 조사한다.
		int idx = Array.FindIndex(timeAttackRecordCtrls, item => item.btn.gameObject == obj);
		// 해당 인덱스를 이용해서, 그에 맞는 데이터를 가져온다??
		Data.TimeAttack timeAttackTable = DataContainer<Data.Root>.Data.currentTimeAttackPackage.timeAttack[idx];

		// 현재 판에 대한 정보를 갱신한다.
		DataContainer<Data.Root>.Data.currentTimeAttackPackage.currentTimeAttack = timeAttackTable;

		// 그리고 이동
		Scene.ChangeTo("TimeAttackPlayScene", null);

	}

	void OnClick_ui_btnBoardSize()
	{
		Sound.Play("sfx3-btn-next");

		Scene.ShowPopup(
			"BoardSizePopup",
			null,
			(object result) => 
			{
				// Runs on any close of the popup, whether a size was picked or not.
				OnChangePackageTable();
			});
	}

}
