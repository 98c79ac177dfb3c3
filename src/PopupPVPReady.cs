/*
 * Holds the 3D render of the arena opponent's unit and opens PopupPVPReadyUI on top of it. The
 * bOpen flag set in OnOpen makes the next OnFocus keep the rendered unit and the popup. Any focus
 * after that one removes the unit and closes the popup. Both paths leave this page inactive until
 * SetUnitRenderID reactivates it and loads a unit.
 */
using UnityEngine;

using JDict;
using ContainerSys;
using SceneSys;

public class PopupPVPReady : GUIPage
{
    [HideInInspector]
    public bool bOpen = false;

    private UnitUIRender    unit3D;

    public void Awake()
    {
        Info.puPVPReady = this;

        Transform trPlayRequest = transform.FindChild("EnemyInfo");
        unit3D = Any.GetChild<UnitUIRender>(trPlayRequest.FindChild("UnitPanel"), "UnitRender");
        // Sets the starting turn angle for the rendered opponent unit.
        unit3D.angleInit = -30f;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        GUIMgr.single.UseTopLayer(true);

        SceneSys.JPage.obj.OpenPopup("PopupPVPReadyUI");

        bOpen = true;
    }

    public override void OnFocus()
    {
        base.OnFocus();

        if (!bOpen)         // 이미 오픈상태면 팝업유닛을 없애지 않는다. 
        {
            unit3D.RemoveUnit();

            SceneSys.JPage.obj.ClosePopup();
        }
        
        bOpen = false;

        Info.puPVPReady.gameObject.SetActive(false);
    }

    public void SetUnitRenderID( long nUnitUID, short sUnitID)
    {
        Info.puPVPReady.gameObject.SetActive(true);

        JDictUnitInfo info = JData.GetUnitInfo( sUnitID);

        // An unknown unit ID leaves the previous render untouched.
        if (info != null && unit3D != null)
        {
            unit3D.unitUID = nUnitUID;
            unit3D.infoUnit = info;
            unit3D.Refresh();
        }
    }
}
