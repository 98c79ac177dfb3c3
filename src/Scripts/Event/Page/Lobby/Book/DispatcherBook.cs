/*
 * Handles the book popup's events. Awake finds the unit list under the default page and registers
 * the sort and story paging handlers by name, and OnDestroy unregisters the same names. Start
 * plays the lobby music.
 */
using UnityEngine;

namespace EventSys
{
    public class DispatcherBook : DispatcherPopup
    {
		private UnitInvenListBook		unitList;

        public DispatcherBook()
        {            
        }

        protected override void Awake()
        {
            base.Awake();

			_init();
        }

		private void _init()
		{
		    // Needs a child named "UnitList" under the default page; without it, the GetComponent
		    // call has nothing to act on.
		    Transform   tUnitList   = m_defaultPage.transform.FindChild("UnitList");
            unitList			= tUnitList.GetComponent<UnitInvenListBook>();

            EventKey.RegisterRunable("sort_unit_list",		new CallEvent(EventSortUnitList));
            EventKey.RegisterRunable("next_story",           new CallEvent(EventNextStory));
            EventKey.RegisterRunable("prev_story",           new CallEvent(EventPrevStory));
		}
		
		protected override void OnDestroy()
        {
            base.OnDestroy();

            EventKey.UnregisterRunable("sort_unit_list");
            EventKey.UnregisterRunable("next_story");
            EventKey.UnregisterRunable("prev_story");
        }
		
		protected override void Start()
		{
			base.Start();

			ContainerSys.MusicContainer.single.Play( ContainerSys.MusicContainer.MusicName.Lobby );
        }

		private void EventSortUnitList( Transform transUnit, EventKey key )
		{
			// The first event value is read as a unit attribute, and the list refresh runs as a
			// coroutine on this dispatcher.
			StartCoroutine(unitList.RefreshUnitInven((JDict.EUnitAttr)(int)key.values[0]));
		}

        private void EventNextStory(Transform transUnit, EventKey key)
        {
            // Info.pgBook is checked because the book page may not be open; true pages forward and
            // false pages back.
            if (Info.pgBook != null)
                Info.pgBook.moveStory(true);
        }

        private void EventPrevStory(Transform transUnit, EventKey key)
        {
            if (Info.pgBook != null)
                Info.pgBook.moveStory(false);
        }
    }
}
