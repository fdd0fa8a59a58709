/*
 * A popup whose single button plays the next-button sound and closes the top popup; its enter,
 * leave and data hooks do nothing.
 */
using UnityEngine;


public class TutorialTimePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    [HideInInspector]
    tk2dButton Form_ui_btn;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {

    }

    public void OnLeavePopup()
    {

    }
    void OnClick_Form_ui_btn() // @@BM_UIWidget_Signal_Click 
    {
        Sound.Play("sfx3-btn-next");

        Scene.ClosePopup();
    }

}
