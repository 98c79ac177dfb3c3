/*
 * Handles the intro screen's nickname creation. It binds "create_nick" in Awake, unbinds it in
 * OnDestroy and stops the music in Start. The handler checks the nickname typed into Info.pgIntro
 * before sending the creation request.
 */
using UnityEngine;
using JNetSys;

namespace EventSys
{
    public class DispatcherIntro : DispatcherPopup
    {
        public DispatcherIntro() : base() { }
	
		protected override void Awake()
        {
			base.Awake();

            _init();
		}
		
		void _init()
        {
			EventKey.RegisterRunable("create_nick", new CallEvent(EventCreateNick));

		}
		
		protected override void Start()
        {
			base.Start();
            ContainerSys.MusicContainer.single.Stop();
		}
		
		#region OVERRIDE
		protected override void OnDestroy()
        {
			base.OnDestroy();

            EventKey.UnregisterRunable("create_nick");
		}
        #endregion
		
		#region NICK
		void EventCreateNick(Transform transUnit, EventKey key)
		{
			if( null == Info.pgIntro )
			{
				Debug.LogError("Intro page is not initialized!");
				return;
			}
			
			// The length must be 1 to 8: "" and a 9-character name are rejected, while 8
			// characters pass.
			if(Info.pgIntro.m_uiNick.value.Length == 0 || Info.pgIntro.m_uiNick.value.Length > 8)
			{
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0394") );
				return;
			}
			
			// A name on the ban list gets a different message and is not sent.
			if(Strings.IsBanWord(Info.pgIntro.m_uiNick.value))
			{
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0682") );
				return;
			}

            JNetSys.JNetClient.Obj.AccountNickCreate_REQ(Info.pgIntro.m_uiNick.value);
			
		}
		#endregion
    }

} // end of namespace EventSys
