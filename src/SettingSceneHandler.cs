/*
 * Runs the settings scene. The sound and label switches flip a stored option, save it and redraw.
 * The theme buttons switch through ChangeThemeCtrl and move the check mark. Restore re-fetches
 * purchases, then grants items for previously bought packages. Reset clears records after
 * confirmation. RefreshSetting redraws every control from the stored options and theme, and runs
 * on Start.
 */
using UnityEngine;

using System;
using Data;

public class SettingSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	Data.Options.Record options;

	[SerializeField]
	[HideInInspector]
	tk2dThemeSprite Form_btn_Sound_btnSound;
	[SerializeField]
	[HideInInspector]
	tk2dButton Form_btn_Theme_White;
	[SerializeField]
	[HideInInspector]
	tk2dSprite Form_btn_Theme_White_check;
	[SerializeField]
	[HideInInspector]
	tk2dButton Form_btn_Theme_Black;
	[SerializeField]
	[HideInInspector]
	tk2dSprite Form_btn_Theme_Black_check;
	[SerializeField]
	[HideInInspector]
	tk2dThemeSprite Form_btn_Labels_btnLabel;
	[SerializeField]
	[HideInInspector]
	tk2dButton Form_btn_Restore;
	[SerializeField]
	[HideInInspector]
	tk2dButton Form_btn_Reset;

	/**
	* interface function
	*/
	void Start ()
	{
		DoDataExchange();
	}
	

	public void DoDataExchange()
	{
		RefreshSetting();
	}	
	

	public void OnEnterScene(object param)
	{
		// The overlay opened here is closed in OnLeaveScene, keeping the pair balanced.
		Scene.ShowOverlay("TopMenuOverlay", "Setting");

	}
	
	public void OnLeaveScene()
	{
		Scene.CloseOverlay("TopMenuOverlay"); 

	}



	/**
	* private function
	*/


	void OnClick_Form_btn_Restore() // @@BM_UIWidget_Signal_Click 
	{
		Sound.Play("sfx3-btn-next");

		// The block is lifted in the restore callback whether or not it succeeded; migration runs
		// only on success.
		Scene.BlockWithMsg("Loading", Scene.SceneCamera);
		StoreService.ProcessRestoreAllPurchases ((bool success) => {
			Scene.UnBlock(Scene.SceneCamera);
			if(success)
			{
				MigrationPackageIapReward();
			}
		});
		
	}


	void OnClick_Form_btn_Reset() // @@BM_UIWidget_Signal_Click 
	{
		Sound.Play("sfx3-btn-next");

       	PriveLio.Platform.SystemAlert("IDM_RESET", "IDM_RESET_MSG", "IDM_YES", "IDM_NO", (bool isOK) => {
			if(isOK)
			{
				DataContainer<Data.Root>.Data.ResetRecord();
			}
		});
		 
	}




	void OnClick_Form_btn_Sound_btnSound( GameObject obj ) // @@BM_UIWidget_Signal_Click 
	{
		Sound.Play("sfx3-btn-next");

		bool bIsOn = !DataContainer<Data.Root>.Data.options.record.sfx;
		// Volume is applied at once as well as saved, matching how Director applies it at start.
		AudioListener.volume = bIsOn ? 1f : 0f;
		DataContainer<Data.Root>.Data.options.record.sfx = bIsOn;
		DataContainer<Data.Root>.Data.options.SaveContext();

		RefreshSetting();
	}


	void OnClick_Form_btn_Labels_btnLabel( GameObject obj ) // @@BM_UIWidget_Signal_Click 
	{
		Sound.Play("sfx3-btn-next");

		bool bIsOn = DataContainer<Data.Root>.Data.options.record.label ;
		DataContainer<Data.Root>.Data.options.record.label = !bIsOn;
		DataContainer<Data.Root>.Data.options.SaveContext();
		RefreshSetting();
	}



	void OnClick_Form_btn_Theme_White() // @@BM_UIWidget_Signal_Click 
	{
		Sound.Play("sfx3-btn-next");

		// White is applied only when the theme is empty or "black"; an empty theme counts as black
		// here and in RefreshCheck.
		if(string.IsNullOrEmpty(ChangeThemeCtrl.currentTheme) || ChangeThemeCtrl.currentTheme == "black")
		{
			ChangeThemeCtrl.SetChange("white");
            RefreshCheck();
		}
		
	}


	void OnClick_Form_btn_Theme_Black()
	{
		Sound.Play("sfx3-btn-next");
		
		// Black is applied for any theme other than "black", including an empty one.
		if( ChangeThemeCtrl.currentTheme != "black")
		{
        ChangeThemeCtrl.SetChange("black");
        RefreshCheck();
		}
	}


	/**
	 * 환경설정 UI 갱신
	 * 
	 * */
	void RefreshSetting()
	{
		// 사운드 설정
		bool bSound = DataContainer<Data.Root>.Data.options.record.sfx;
		
		Form_btn_Sound_btnSound.spriteName = bSound ? "bg_switch_on" : "bg_switch_off" ;
		
		// Each switch has children named "on" and "off", and exactly one is rendered to match the
		// state.
		Transform trBtn = Form_btn_Sound_btnSound.transform.Find("on");
		trBtn.renderer.enabled = bSound;
		trBtn = Form_btn_Sound_btnSound.transform.Find("off");
		trBtn.renderer.enabled = !bSound;


		// label
		bool bLabel = DataContainer<Data.Root>.Data.options.record.label;
		Form_btn_Labels_btnLabel.spriteName = bLabel ? "bg_switch_on" : "bg_switch_off" ;
		
		trBtn = Form_btn_Labels_btnLabel.transform.Find("on");
		trBtn.renderer.enabled = bLabel;
		trBtn = Form_btn_Labels_btnLabel.transform.Find("off");
		trBtn.renderer.enabled = !bLabel;

        RefreshCheck();
	}



	void RefreshCheck()
	{
		if(string.IsNullOrEmpty(ChangeThemeCtrl.currentTheme) || ChangeThemeCtrl.currentTheme == "black")
		{
			Form_btn_Theme_Black_check.renderer.enabled = true;
			Form_btn_Theme_White_check.renderer.enabled = false;
		}
		else
		{
			Form_btn_Theme_Black_check.renderer.enabled = false;
			Form_btn_Theme_White_check.renderer.enabled = true;
		}
		
	}

	void MigrationPackageIapReward()
	{
		// For this bundle identifier, the three fixed set ids map by position to premium_packages1
		// to 3; owning the second, for example, grants premium_packages2.
		if( PriveLio.NativeInterface.GetBundleIdentifier() == "com.privelio.flowlinecross")
		{
			string[] packageIds = {"7x7mania_set" , "8x8mania_set" , "9x9mania_set"} ;
			for(int i = 0 ; i < packageIds.Length ; i++)
			{
				int count = PriveLio.Wallet.GetItemCount(packageIds[i]);
				if(count > 0)
				{
					PriveLio.Wallet.Gain("premium_packages"+(i+1),1);
				}
			}
		}
		else
		{
			Data.Package[] packages = DataContainer<Data.Root>.Data.packageTables.packages;
			foreach(var package in packages)
			{
				int count = PriveLio.Wallet.GetItemCount(package.name);
				
				Debug.Log(package.name + "  " + count);
				
				// Each owned package grants one unit of its package set id.
				if(count > 0 &&  package.name != Data.Const.iapAllPackages)
				{
					PriveLio.Wallet.Gain(package.packageSetId,1);

				}
				else if( count > 0 &&  package.name == Data.Const.iapAllPackages)
				{
					Debug.Log("AllPackage Migraion");
					// Owning the all-packages item grants one of every package whose name contains
					// the more-package marker. The break then ends the loop, so packages listed
					// after it are never checked on their own.
					for(int i = 0 ; i <  packages.Length; i++)
					{	
						if( packages[i].name.Contains(Data.Const.iapMorePackage))
						{
							PriveLio.Wallet.Gain(packages[i].name,1); 
						}
					}

					break;
				}
			}

		}
	}
}
