/*
 * Item data from the server: a compact item, the full owned item with its UID, a unit's two
 * equipped-item UIDs, a purchase result and an item effect result. The constructors set the ID and
 * UID fields to -1.
 */
namespace JClass
{
	public class JItemMinInfo
	{
		public short m_sItemID;
		public byte m_byUpgLv;
		public float m_fValue1;
		public float m_fValue2;
		public long m_nEquipUnitUID;
		public byte m_byEquipIdx;		// JDict.EEquipType of the slot

		public JItemMinInfo()
		{
			m_sItemID = -1;
			m_nEquipUnitUID = -1;
		}
	}

	public class JItemInfo : JItemMinInfo
	{
		public long m_nItemUID;
		public byte m_byOverLimit;
		public float m_fUpgFailBonus;

		public JItemInfo()
		{
			m_nItemUID = -1;
		}
	}

	public class JItemEquipUID
	{
		public long m_nWeaponUID;
		public long m_nAccessoryUID;

		public JItemEquipUID()
		{
			m_nWeaponUID = -1;
			m_nAccessoryUID = -1;
		}
	}

	public class JItemBuyMinInfo
	{
		public short m_sResultID;
		public float m_fValue1;
		public float m_fValue2;
	}
}

namespace JEvtSys
{
	public class JItemEffectResult
	{
		public byte m_byEffectIdx;
		public float m_fValue;
	}
}
