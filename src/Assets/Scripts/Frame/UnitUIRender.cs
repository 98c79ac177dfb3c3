/*
 * Instantiates a unit or monster model under this object as a 3D preview. Enabling the object
 * builds the model through Refresh, and disabling it destroys the model. Refresh removes the
 * previous model first, so at most one such child exists at a time. The model gets a UnitBuilder
 * that plays the stand motion and takes the table data.
 */
using UnityEngine;

// Shows a unit (infoUnit, unitUID) or a monster (viewMon, infoMon) in 3D inside the user interface, as child "_3D".
public class UnitUIRender : MonoBehaviour
{
	public float angleInit = 0f;
	public bool viewMon = false;
	public JDict.JDictMonsterInfo infoMon;
	public JDict.JDictUnitInfo infoUnit;
	public long unitUID = -1L;

	GameObject m_goUnit;

	void OnEnable()
	{
		Refresh();
	}

	void OnDisable()
	{
		RemoveUnit();
	}

	/// <summary>
	/// Call again after changing viewMon, infoMon, infoUnit or unitUID; if the needed info is null,
	/// it only removes the old model.
	/// </summary>
	public void Refresh()
	{
		RemoveUnit();

		string strRes;
		if (viewMon)
		{
			if (infoMon == null)
				return;
			strRes = infoMon.m_strResource;
		}
		else
		{
			if (infoUnit == null)
				return;
			// Info.GetResName chooses the resource name from the unit UID and the table's resource
			// name.
			strRes = Info.GetResName(unitUID, infoUnit.m_strRes);
		}

		GameObject goRes = ContainerSys.UnitContainer.single.GetUnitRes(strRes);
		if (goRes == null)
		{
			Debug.LogError("Requested wrong unit '" + strRes + "'");
			return;
		}

		m_goUnit = (GameObject)Instantiate(goRes);
		m_goUnit.name = "_3D";
		m_goUnit.transform.parent = transform;
		m_goUnit.transform.localPosition = Vector3.zero;
		m_goUnit.transform.localRotation = Quaternion.Euler(0f, angleInit, 0f);
		m_goUnit.transform.localScale = Vector3.one;

		UnitSys.UnitBuilder builder = m_goUnit.AddComponent<UnitSys.UnitBuilder>();
		builder.useStandMotion = true;
		if (viewMon)
		{
			builder.infoDicMonster = infoMon;
		}
		else
		{
			JClass.JUnitInfo jUnit;
			Info.UnitGetInfo(unitUID, out jUnit);
			builder.infoUnit = jUnit;
			builder.infoDicUnit = infoUnit;
		}

		// The model takes this object's layer on every child, so it is drawn under the same layer
		// as the UI object holding it.
		Any.SetLayerChild(m_goUnit.transform, gameObject.layer);
	}

	public void RemoveUnit()
	{
		if (m_goUnit == null)
			return;
		// The model is detached before Destroy, because Destroy only takes effect at the end of
		// the frame and the object would otherwise still be a child until then.
		m_goUnit.transform.parent = null;
		Destroy(m_goUnit);
		m_goUnit = null;
	}
}
