/*
 * Shows queued rewards one at a time in a single product slot. Callers fill the public lists, and
 * each ShowNextProduct call takes the first entry of the first non-empty list in this order:
 * amounts, materials, items, units, unit resources. When all the lists are empty, the call closes
 * the popup; for example, one amount and two items take four calls, and the last one closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using JClass;

public class PopupMultipleReward : GUIPageTiny
{
	DynamicProduct product;

    /// <summary>
    /// Pairs a money type with the amount to show for it.
    /// </summary>
    public struct AmountsMaterial
    {
        public EMoneyType material;
        public int amount;

        public AmountsMaterial(EMoneyType m, int a)
        {
            material = m;
            amount = a;
        }
    }

    public List<AmountsMaterial> listAmountsMaterial = new List<AmountsMaterial>();
    
    public List<EMoneyType> listMaterial = new List<EMoneyType>();
	public List<long> listItem = new List<long>();
	public List<long> listUnit = new List<long>();
	public List<short> listDictUnit = new List<short>();

	void Awake()
	{
		product = Any.GetChild<DynamicProduct>(transform, "Product");
		product.Clear();
	}

	/// <summary>
	/// Empties the product slot and all five queues.
	/// </summary>
	public void Clear()
	{
		product.Clear();
		listAmountsMaterial.Clear();
		listMaterial.Clear();
		listItem.Clear();
		listUnit.Clear();
		listDictUnit.Clear();
	}

	public void ShowNextProduct()
	{
        if (listAmountsMaterial.Count > 0)
        {
            AmountsMaterial amounts = listAmountsMaterial[0];
            product.SetMaterial(amounts.material, amounts.amount);
            listAmountsMaterial.RemoveAt(0);
            ContainerSys.SoundContainer.single.Play("equip");
        }
        else if (listMaterial.Count > 0)
		{
			product.SetMaterial(listMaterial[0]);
			listMaterial.RemoveAt(0);
			ContainerSys.SoundContainer.single.Play("equip");
		}
		else if (listItem.Count > 0)
		{
			product.SetItem(listItem[0]);
			listItem.RemoveAt(0);
			ContainerSys.SoundContainer.single.Play("equip");
		}
		else if (listUnit.Count > 0)
		{
			product.SetUnit(listUnit[0]);
			listUnit.RemoveAt(0);
			ContainerSys.SoundContainer.single.Play("equip");
		}
		else if (listDictUnit.Count > 0)
		{
			product.SetUnitRes(listDictUnit[0]);
			listDictUnit.RemoveAt(0);
			ContainerSys.SoundContainer.single.Play("equip");
		}
		else
		{
			SceneSys.JPage.obj.ClosePopup();
		}
	}
}
