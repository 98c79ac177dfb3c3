/*
 * Runs the costume screen by registering six named event handlers on Awake, removing them on
 * OnDestroy and starting the shop music on Start. The handlers share selection state kept on Info:
 * the chosen unit ID and initial, the chosen unit UID, the chosen costume ID and a preview
 * dictionary keyed by unit UID. After changing that state they reload WorldCostume and refresh the
 * costume page's lists when the page exists. Equip and purchase requests are sent through
 * JNetClient only after local checks pass.
 */
using UnityEngine;

namespace EventSys
{
	public class DispatcherCostume : DispatcherPopup
	{
		protected override void Awake()
		{
			base.Awake();

			_init();
		}
		void _init()
		{
			EventKey.RegisterRunable("costume_unit_clicked", EventCostumeUnitClicked);
			EventKey.RegisterRunable("costume_clicked", EventCostumeClicked);
			EventKey.RegisterRunable("show_list", EventShowList);
			EventKey.RegisterRunable("costume_change", EventCostumeChange);

			EventKey.RegisterRunable("costume_buy", EventCostumeBuy);
			EventKey.RegisterRunable("shop_buy_product_final", EventShopBuyProductFinal);
		}
		protected override void Start()
		{
			base.Start();
			ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Shop);
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();

			EventKey.UnregisterRunable("costume_unit_clicked");
			EventKey.UnregisterRunable("costume_clicked");
			EventKey.UnregisterRunable("show_list");
			EventKey.UnregisterRunable("costume_change");

			EventKey.UnregisterRunable("costume_buy");
			EventKey.UnregisterRunable("shop_buy_product_final");
		}

		void EventCostumeUnitClicked(Transform transUnit, EventKey key)
		{
			// An ID of -1 means no unit type is chosen yet. The first click stores the type and
			// shows the preview, and later clicks read a specific unit UID from cmds[1].
			if (Info._selectedCosUnitID == -1)
			{
				Info._selectedCosInitial = key.cmds[0];
				Info._selectedCosUnitID = (short)(key.values[0]);
				if (Info.pgCostume != null)
					Info.pgCostume.ShowPreview();
			}
			else
			{
				// The previous UID is kept so that both the old and the new unit rows are redrawn.
				long _preUID = Info._selectedCosUnitUID;
				Info._selectedCosUnitUID = long.Parse(key.cmds[1]);

				WorldCostume.single.ReLoad();

				if (Info.pgCostume != null)
				{
					Info.pgCostume.UnitListRefresh(Info._selectedCosUnitUID);
					Info.pgCostume.UnitListRefresh(_preUID);

					// Preview costumes are looked up per unit UID, and -1 stands in when a unit
					// has none.
					short _preCostumeID = -1;
					if (!Info.m_dicCostumePreview.TryGetValue(_preUID, out _preCostumeID))
					{
						_preCostumeID = -1;
					}
					short _selcostume = -1;
					if (!Info.m_dicCostumePreview.TryGetValue(Info._selectedCosUnitUID, out _selcostume))
					{
						_selcostume = -1;
					}

					Info._selectedCostumeID = _selcostume;

					// The -1 row, the new unit's costume and the old unit's costume are refreshed
					// so the highlight moves to match the newly selected unit.
					Info.pgCostume.CostumeListRefresh((short)-1);
					Info.pgCostume.CostumeListRefresh(_selcostume);
					if (_preCostumeID != -1)
					{
						Info.pgCostume.CostumeListRefresh(_preCostumeID);
					}
				}
			}
		}
		void EventCostumeClicked(Transform transUnit, EventKey key)
		{
			// The old ID is read before PreviewCostume runs so that both rows can be refreshed
			// afterwards.
			short _preId = Info._selectedCostumeID;
			short _curId = (short)(key.values[0]);

			Info.PreviewCostume(_curId);
			WorldCostume.single.ReLoad();

			if (Info.pgCostume != null)
			{
				Info.pgCostume.CostumeListRefresh(_preId);
				Info.pgCostume.CostumeListRefresh(_curId);
			}
		}
		void EventShowList(Transform transUnit, EventKey key)
		{
			// Resets every selection to its sentinel and discards all unsaved previews before
			// going back to the list.
			Info._selectedCosInitial = "-";
			Info._selectedCostumeID = -1;
			Info._selectedCosUnitID = -1;
			Info._selectedCosUnitUID = -1;

			Info.m_dicCostumePreview.Clear();
			WorldCostume.single.RemoveUnit();

			if (Info.pgCostume != null)
				Info.pgCostume.ShowList();
		}
		void EventCostumeChange(Transform transUnit, EventKey key)
		{
			short costumeID = (short)(key.values[0]);

			// The unit must be selected and owned. A costume ID of -1 means unequip, so it skips
			// the ownership check.
			if (Info._selectedCosUnitUID == -1 || Info.jAccountInfo.m_dictUnit.ContainsKey(Info._selectedCosUnitUID) == false)
			{
				return;
			}

			// 코스튬 해제가 아닐때..
			if (costumeID != -1 && Info.jAccountInfo.m_listCostume.Contains(costumeID) == false)
			{
				return;
			}

			//reqeust to change costume
			JNetSys.JNetClient.Obj.CostumeChange_REQ(Info._selectedCosUnitUID, costumeID);
		}

		void EventCostumeBuy(Transform transUnit, EventKey key)
		{
			JDict.JDictShopInfo _info;
			if (!DictSys.DictUnity.single.InfoShop.m_dicShopInfo.TryGetValue(key.cmds[0], out _info))
				return;

			// The current page is taken to be the popup just opened, and it is filled with the
			// product info.
			SceneSys.JPage.obj.OpenPopup("PopupMsgBoxBuy");
			GUIPage curpage = SceneSys.JPage.obj.GetCurPage();
			ShopProduct comp = curpage.GetComponent<ShopProduct>();
			comp.Init(_info);
		}
		void EventShopBuyProductFinal(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.ClosePopup();
			string ProdCode = key.cmds[0];

			JDict.JDictShopInfo _Info = new JDict.JDictShopInfo();
			if (!JData.Shop.m_dicShopInfo.TryGetValue(ProdCode, out _Info))
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0447"));
				return;
			}
			// The product name is stored before the checks run, so it is available to any message
			// or response that follows.
			Info.shop_buying = Strings.GetSTR(_Info.m_strName);
			//이미 모두 소지한 코스튬이라면
			if (Info.jAccountInfo.m_listCostume.Contains((short)_Info.m_nProductValue))
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0448"));
				return;
			}
			//비용이 모자르다면
			if (Info.GetMoney(_Info.m_eRequireType) < _Info.m_nRequirePrice)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0449"));
				return;
			}

			JNetSys.JNetClient.Obj.ShopCostumeBuy_REQ(ProdCode);
		}
	}
}
