using UnityEngine;

/// <summary>
/// One time attack on the time attack screen: its time limit, its best count and the play button,
/// which sends OnBtnTimeAttackPlay to the scene.
/// </summary>
public class TimeAttackRecordCtrl : MonoBehaviour {
	public tk2dButton btn;

	[SerializeField, HideInInspector]
	tk2dTextMesh textTime;

	[SerializeField, HideInInspector]
	tk2dTextMesh textBest;

	public void SetData(Data.TimeAttack timeAttack)
	{
		btn.targetObject = Scene.FindSceneRoot(gameObject);
		btn.messageName = "OnBtnTimeAttackPlay";

		int seconds = (int)timeAttack.time;
		textTime.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
		textTime.Commit();

		// A count of -1 means the time attack was never played.
		textBest.text = timeAttack.record.count < 0 ? "-" : timeAttack.record.count.ToString();
		textBest.Commit();
	}
}
