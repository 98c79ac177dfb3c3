/*
 * Handles the achievement popup's events. Awake finds the PageAchieve on the default page and
 * registers the tab and reward handlers by name, and OnDestroy unregisters the same names. Start
 * plays the lobby music.
 */
using UnityEngine;

namespace EventSys
{
	public class DispatcherAchieve : DispatcherPopup
	{
		private PageAchieve		pageAchieve;
		
		public DispatcherAchieve()
		{			
		}
		
		protected override void Awake()
		{
			base.Awake();

			_init();
		}
		
		private void _init()
		{
			pageAchieve			= m_defaultPage.GetComponent<PageAchieve>();

			EventKey.RegisterRunable("select_achieve_tab",	new CallEvent(EventSelectAchieveTab));
			EventKey.RegisterRunable("get_achieve_reward",	new CallEvent(EventGetAchieveReward));
		}
		
		protected override void Start()
		{
			base.Start();

			ContainerSys.MusicContainer.single.Play( ContainerSys.MusicContainer.MusicName.Lobby );
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();

			EventKey.UnregisterRunable("select_achieve_tab");
			EventKey.UnregisterRunable("get_achieve_reward");
		}

		void EventGetAchieveReward(Transform transUnit, EventKey key)
		{
			// The first command is parsed as a short achievement id and sent as a reward request;
			// a non-numeric value makes short.Parse throw.
			JNetSys.JNetClient.Obj.AchieveGetReward_REQ(short.Parse(key.cmds[0]));
		}

		private void EventSelectAchieveTab( Transform transUnit, EventKey key )
		{
			if( pageAchieve == null )
			{
				return;
			}
			
			PageAchieve.EListType	eMenu			= PageAchieve.EListType.eMax;
			
			// Any tab name other than "daily" or "normal" leaves eMax, which is still passed to
			// SetListType unless it is already the current type.
			switch( key.cmds[0] )
			{
			case "daily":
				eMenu = PageAchieve.EListType.eDaily;
				break;
			case "normal":
				eMenu = PageAchieve.EListType.eNormal;
				break;
			default:
				break;
			}
			
			if( pageAchieve.GetCurListType() == eMenu )
			{
				return;
			}
			
			pageAchieve.SetListType( eMenu );
		}
	}
}
