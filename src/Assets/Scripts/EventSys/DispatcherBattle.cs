using UnityEngine;
using UnitSys;
using WorldSys;

namespace EventSys
{
	// Keys of the battle scene: the skill buttons (use_skill), leaving a battle whose result never came (dungeon_back_home)
	// and the auto and boost toggles (battle_auto, battle_boost; cmds { "true" | "false" }).
	public class DispatcherBattle : DispatcherPopup
	{
		protected override void Awake()
		{
			base.Awake();
			_init();
		}

		void _init()
		{
			EventKey.RegisterRunable("use_skill", new CallEvent(this.EventUseSkill));
			EventKey.RegisterRunable("dungeon_back_home", new CallEvent(this.EventDungeonBackHome));
			EventKey.RegisterRunable("battle_auto", new CallEvent(this.EventBattleAuto));
			EventKey.RegisterRunable("battle_boost", new CallEvent(this.EventBattleBoost));
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			EventKey.UnregisterRunable("use_skill");
			EventKey.UnregisterRunable("dungeon_back_home");
			EventKey.UnregisterRunable("battle_auto");
			EventKey.UnregisterRunable("battle_boost");
		}

		// cmds { unit uid, skill index }: a charged skill of a living unit is queued, as the unit's own AI queues it.
		void EventUseSkill(Transform transUnit, EventKey key)
		{
			if (World.single.state != StateBattle.Battle)
				return;

			UnitBattle unit = World.single.GetUnitByUID(int.Parse(key.cmds[0]));
			if (unit == null || unit.state == UnitBattle.State.Die || unit.state == UnitBattle.State.Zombie)
				return;

			int idxSkill = int.Parse(key.cmds[1]);
			StateSkill ss = unit.stateSkill[idxSkill];
			if (ss.reserved || ss.started)
				return;

			ss.CalcCharge();
			if (ss.charged == 0)
				return;

			ss.Push();
			World.single.AddAction(unit, AniCat.Attack_0 + idxSkill, ss.charged);
		}

		void EventDungeonBackHome(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.ClosePopup();
			SceneSys.SceneMgr.single.OpenScene("Home");
		}

		void EventBattleAuto(Transform transUnit, EventKey key)
		{
			if (Info.pgBattle)
				Info.pgBattle.AutoBattle(bool.Parse(key.cmds[0]));
		}

		void EventBattleBoost(Transform transUnit, EventKey key)
		{
			if (Info.pgBattle)
				Info.pgBattle.BoostBattle(bool.Parse(key.cmds[0]));
		}
	}
}
