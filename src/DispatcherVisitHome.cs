/*
 * Passes the party-index arrow event to WorldVisitHome. Awake caches the world singleton and
 * registers "change_party_idx", Start plays lobby music, and OnDestroy unregisters the key.
 */
using UnityEngine;
using SceneSys;

namespace EventSys
{
    public class DispatcherVisitHome : DispatcherPopup
    {
        private WorldVisitHome world;
        protected override void Awake()
        {
            base.Awake();
            _init();
        }

        void _init()
        {
            // The singleton is read once here; the handler uses this cached reference.
            world = WorldVisitHome.single;
            EventKey.RegisterRunable("change_party_idx", new CallEvent(EventChangePartyIdx));
        }

        protected override void Start()
        {
            base.Start();
            ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Lobby);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventKey.UnregisterRunable("change_party_idx");
        }

        void EventChangePartyIdx(Transform transUnit, EventKey key)
        {
            // Any cmds[0] other than "right" is passed as false.
            world.ChangeParty(key.cmds[0] == "right");
        }
    }
}
