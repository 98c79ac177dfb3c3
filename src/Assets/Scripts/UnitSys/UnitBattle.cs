/*
 * Runs one battle unit, friendly or opponent, as a per-frame state machine. Start reads the unit
 * or monster dictionary entry to fill animation and event names, stats and the stateSkill array,
 * and JoinBattle then puts the unit into its first state. Update applies regeneration and cooldown
 * buffs, then calls the handler for the current State. In Waiting, charged skills are queued with
 * the World, which later drives the StartAttack coroutine and EndAttack. Every HP change goes
 * through ChangeHP, which clamps HP, sets groggy and leads to Zombie or Die, and the dissolve ends
 * by asking the World to remove the unit.
 */
using UnityEngine;
using EventSys;
using WorldSys;
using DictSys;
using JDict;
using JInt = UtilSys.JInt;

namespace UnitSys
{
	/// <summary>
	/// Extends UnitBuilder; animation tables, dictionary info, footprint size (horizon, vertical)
	/// and the shader helpers used here are inherited, not declared in this class.
	/// </summary>
	public class UnitBattle : UnitBuilder
	{
		/// <summary>
		/// Per-frame behaviour states read by Update. Max is never entered; StartAttack uses it as
		/// a "no previous state" marker.
		/// </summary>
		public enum State : int
		{
			Showing = 0,
			Waiting,
			Arrived,
			Moving,
			Targeting,
			Attack,
			Tagin,
			Tagout,
			Zombie,
			Die,
			Max
		}

		/// <summary>
		/// Update has no case for Targeting or Max, so nothing runs per frame while a unit is in
		/// either state.
		/// </summary>
		public State			state = State.Waiting;
		private World			world;
		/// <summary>
		/// Start time of a fade in or out; _on_fade measures the one-second fade against it.
		/// </summary>
		private float			timeToFade					= 0f; // 퇴장연출용
		public bool				friendly					= false;
		public bool				joinFromExtern				= false;
		/// <summary>
		/// Stays -1 until assigned from outside; Update checks it for 0.
		/// </summary>
		public int				uid							= -1;
		/// <summary>
		/// One entry per skill. Entry i belongs to animation category AniCat.Attack_0 + i, and
		/// entry 0 is the normal attack. It is filled at the end of Start.
		/// </summary>
		public StateSkill[]		stateSkill					= null;
		public UtilSys.JFloat totalDmg = (UtilSys.JFloat)0f;
		/// <summary>
		/// Stats are held as JFloat and cast to float wherever arithmetic mixes them with plain
		/// floats.
		/// </summary>
		public UtilSys.JFloat atk = (UtilSys.JFloat)10f, hp = (UtilSys.JFloat)1f, hpMax = (UtilSys.JFloat)10f,
			rateNorCool = (UtilSys.JFloat)1f, criProb = (UtilSys.JFloat)0f, criPwr = (UtilSys.JFloat)1f;
		/// <summary>
		/// Grid cell; pos[1] also sets the render queue in Start.
		/// </summary>
		public int[]			pos							= new int[2];		// x, z.
		// bufs
		public UtilSys.JFloat[] buffVal						= new UtilSys.JFloat[15];
		/// <summary>
		/// Added to the regeneration sum in _on_buff and scaled by frame time, so it acts as HP per
		/// second.
		/// </summary>
		public UtilSys.JFloat	rcvHPG_Infinite				= (UtilSys.JFloat)0f;	// 무한(?) 그로기 힐
		public UtilSys.JFloat	rcvHPX_Infinite				= (UtilSys.JFloat)0f;	// 무한(?) 보통 힐
		// move
		public float			timeToMove					= 0f;				// state moving 시각
		public Vector3			tarLook						= Vector3.zero;		// 시선이 바라볼 대상의 위치
		private Vector3			dirMoveTarget				= Vector3.right;
		/// <summary>
		/// World position of the grid cell being moved to; dirMoveTarget is the unit direction from
		/// the start point towards it.
		/// </summary>
		private Vector3			posMoveTarget				= Vector3.zero;		// normal position
		/// <summary>
		/// Signed distance left along dirMoveTarget; it drops to zero or below once the unit
		/// reaches or passes the target.
		/// </summary>
		private float			distMoveTarget				= 0f;
		private float			timeStartDash				= 0f;
		/// <summary>
		/// Zero means no dash is running; _on_dash returns at once in that case.
		/// </summary>
		private float			timeLengthDash				= 0f;
		private Alg				algDash						= Alg.Linear;
		private Vector3			posStartDash				= Vector3.one;
		private Vector3			posEndDash					= Vector3.one;
		/// <summary>
		/// Set by TagOut and used up by the next _on_waitting, so a tag-out waits until the unit is
		/// back in Waiting.
		/// </summary>
		private bool			mustTagOut					= false;
		// dec mat
		private bool			reportBossHP				= false;
		/// <summary>
		/// True for the guild raid or world boss monster. Its damage only feeds world.fBossDmg and
		/// its attack grows over time in Update.
		/// </summary>
		private bool			reportExternBossHP			= false;
		private short           sExternBossAtkUpTimeSection	= 0;
		private float           fExternBossAtkUpRate		= 0.0f;
		private UtilSys.JFloat timeToExternBossAtkUp = (UtilSys.JFloat)0f;
		private float			timeToTwinkle				= 0f;
		/// <summary>
		/// Second deadline in real time, 0.1 s after Twinkle, so the flash ends even if game time
		/// runs slowly.
		/// </summary>
		private float			timeToTwinkleReal			= 0f;
		public float			timeToDie					= 0f;
		private float			timeShowDieEff				= 0f;
		public bool				uiGaugeCreated				= false;
		public bool				uiHit						= false;
		/// <summary>
		/// Next game time at which a regeneration label may be shown; it keeps labels to one per
		/// second.
		/// </summary>
		public float			timeToShowHPUI				= 0f;
		public float			timeToShowHPUI_Extra		= 0f;
		public static UtilSys.JFloat bonusCharge = (UtilSys.JFloat)0.4f;

		#region life cycle

		protected override void Start()
		{
            // Example: z=0 gives queue 2002 and z=2 gives 2000, so units with a higher z are drawn
            // first.
            renderQueue = 2002 - pos[1];	// batching을 위해서 앞에 나온 놈을 더 늦게 그림.
            // Gives each unit a random first delay of 1 to 10 s before its first label for the
            // second heal source.
            timeToShowHPUI_Extra = Random.Range( 1f, 10f );
			base.Start();
			
			float fScale = 1.0f;
			if ( infoDicMonster != null )
				fScale = infoDicMonster.m_fScale;

			// A negative X scale mirrors opponents so they face the other way. For this reason,
			// rotations elsewhere negate look vectors for opponents.
			transform.localScale = new Vector3( friendly ? fScale : -fScale, fScale, fScale );
			
			GameObject objWorld = GameObject.Find("World");
			// Without a World object, Start stops here and stats and skills are never set up.
			if ( objWorld == null ){
				return;
			}
			world = objWorld.GetComponent<World>();

			if ( infoDicUnit == null && infoDicMonster == null ){
				return;
			}

			// stat
			System.Collections.Generic.List<JDict.JDictSkillInfo> listSkillInfo = new System.Collections.Generic.List<JDict.JDictSkillInfo>();

			// Living unit: the normal attack has no skill entry, so slot 0 gets null, and slots 1
			// and 2 come from the unit's two skill IDs.
			if ( infoDicUnit != null ){ // living unit
                ani_names[(int)AniCat.Sick] = infoDicUnit.m_strResInitial + "sick";
                ani_names[(int)AniCat.Stop] = infoDicUnit.m_strResInitial + "stop";
				ani_names[(int)AniCat.Pain]	= infoDicUnit.m_strResInitial + "pain";
				ani_names[(int)AniCat.Run]	= infoDicUnit.m_strResInitial + "run";
				ani_names[(int)AniCat.Attack_0]		= infoDicUnit.m_strAtkNorAni;
				evt_names[(int)AniCat.Attack_0]		= infoDicUnit.m_strAtkNorEvent;
				listSkillInfo.Add( null );
				listSkillInfo.Add( DictUnity.single.InfoSkill.GetSkillInfo(infoDicUnit.m_strSkillID1) );
				listSkillInfo.Add( DictUnity.single.InfoSkill.GetSkillInfo(infoDicUnit.m_strSkillID2) );
				ani_names[(int)AniCat.Attack_1]		= listSkillInfo[1].m_strAniName;
				evt_names[(int)AniCat.Attack_1]		= listSkillInfo[1].m_strEvtName;
				ani_names[(int)AniCat.Attack_2]		= listSkillInfo[2].m_strAniName;
				evt_names[(int)AniCat.Attack_2]		= listSkillInfo[2].m_strEvtName;
			}
			else { // dictmon
				ani_names[(int)AniCat.Pain] = infoDicMonster.m_strResInitial.ToLower() + "_pain";
				// Monster skill IDs are read in order until the first "-1"; each one maps to
				// Attack_0 + i, with the normal attack included in the list.
				foreach ( string strSkillID in infoDicMonster.listSkillID ){
					if ( strSkillID == "-1" ){
						break;
					}
					listSkillInfo.Add( DictUnity.single.InfoSkill.GetSkillInfo(strSkillID) );
				}
				for ( int i = 0; i < listSkillInfo.Count; i++ ){
					ani_names[(int)AniCat.Attack_0 + i] = listSkillInfo[i].m_strAniName;
					evt_names[(int)AniCat.Attack_0 + i] = listSkillInfo[i].m_strEvtName;
				}

				// Only monster IDs whose last decimal digit is not zero try to load a show clip.
				// Example: 1203 gives 3 and is tried, 1200 gives 0 and is skipped.
				if ( infoDicMonster.m_sMonID % 10 > 0 ){
					string aniNameShow = infoDicMonster.m_strResInitial.ToLower() + "_show";
					if ( ContainerSys.AniContainer.single.isExist(aniNameShow) ){
						ani_names[(int)AniCat.Show] = aniNameShow;
						AddAniClip( AniCat.Show );
					}
					else{
						Debug.LogWarning( "Boss show animation not exist on "+infoDicMonster.m_strName );
					}
				}
			}

			// Has to run after world is assigned, because the leader and guild buff steps read
			// world.
			SetUnitStat();

			// Adds a clip for every category from Pain up to Max except Victory, Idle and Show.
			// Show is added above only when the clip exists.
			for ( AniCat cat = AniCat.Pain; cat < AniCat.Max; cat++ ){
                if (cat == AniCat.Victory || cat == AniCat.Idle || cat == AniCat.Show) continue;
                AddAniClip(cat);
			}

			_set_auto_rotation();


			animation.cullingType = friendly ? AnimationCullingType.AlwaysAnimate : AnimationCullingType.BasedOnRenderers;

			if ( friendly == false ){
				// Opponents that start off screen are hidden. Example: active_x=10, fillWidth=2
				// gives width 1; at pos[0]=19 we get 18 > 17, so the unit is hidden.
				int width = infoDicMonster == null ? 1 : infoDicMonster.fillWidth-1;
				if ( pos[0]-width > world.active_x+7 ){
					gameObject.SetActive( false );
				}
			}

			// Hides this unit if it is the same unit as the friend helper, so it is not on the
			// field twice.
			if (WorldSys.World.single.unitFriendHelper != null && infoUnit != null && infoUnit.m_nUnitUID == WorldSys.World.single.unitFriendHelper.infoUnit.m_nUnitUID)
			{
				gameObject.SetActive(false);
			}

			// Of the external helpers, only the current one stays active.
			if (world.FindExternHelper(this)){
				if (infoUnit.m_nUnitUID == world.unitCurExternHelper.infoUnit.m_nUnitUID){
					gameObject.SetActive(true);
				}
				else{
					gameObject.SetActive(false);
				}
			}

			int skillCount = listSkillInfo.Count;
			stateSkill = new StateSkill[skillCount];
			for ( int i = 0; i < skillCount; i++ ){
				// Slot 0, the normal attack, is always usable. All opponent skills are usable too,
				// but a friendly unit can only use its special skills when it is the friend
				// helper.
				bool usable = i == 0 || friendly == false || world.unitFriendHelper == this;
				stateSkill[i] = new StateSkill( listSkillInfo[i], this, GetEvent( AniCat.Attack_0+i ), usable );
			}

			if ( infoDicMonster != null && friendly == false ){
				if ( Info.m_eCurDunType == JDict.EDunType.eDunBoss ){
					if ( Info.m_dicBossList != null && Info.m_dicBossList.Count > 0 && Info.m_dicBossList[Info.m_nCurSelectedBossUID].m_sMonsterID == infoDicMonster.m_sMonID ){
						reportBossHP = true;
					}
				}
				else if ( Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid || Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss ){
					if(Info.sExternBossID == infoDicMonster.m_sMonID)
					{
						reportExternBossHP = true;
						// Starts the clock for the timed attack increase checked in Update.
						timeToExternBossAtkUp = Time.timeSinceLevelLoad;
					}
					if (Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid)
					{
						sExternBossAtkUpTimeSection = JData.Statics.m_sGuildRaidBossAtkUpTimeSection;
						fExternBossAtkUpRate = JData.Statics.m_fGuildRaidBossAtkUpRate;
					}
					else if (Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
					{
						sExternBossAtkUpTimeSection = JData.Statics.m_sWorldBossAtkUpTimeSection;
						fExternBossAtkUpRate = JData.Statics.m_fWorldBossAtkUpRate;
					}
				}
			}
		}

		/// <summary>
		/// Culling is switched to AlwaysAnimate so a unit that is off screen still plays its attack
		/// and event timing.
		/// </summary>
		public void JoinBattle( State stateTo )
		{
			animation.cullingType = AnimationCullingType.AlwaysAnimate;

			if ( infoDicMonster != null && ExistAnimation( AniCat.Show ) ){
				PlayAnimation( AniCat.Show );
			}
			else{
				PlayAnimation( AniCat.Nor );
				// A random start point in the idle clip keeps units that join together from moving
				// in step.
				float pos = UnityEngine.Random.Range( 0f, GetAniLength(AniCat.Nor) );
				SetAniPos( pos );
			}

			_set_auto_rotation();

			// Only Showing and Tagin start a fade. Any other requested state falls back to
			// Waiting.
			switch ( stateTo ){
				case State.Showing	:
					_start_showing();
					break;
				case State.Tagin	:
					_start_tag_in();
					break;
				default				:
					state = State.Waiting;
					break;
			}

			// Skills are put on cooldown on entry; friendly units that join from outside get half
			// cooldown instead.
			for ( int i = 0; i < stateSkill.Length; i++ ){
				if ( joinFromExtern && friendly ){
					stateSkill[i].ResetHalfCool();
				}
				else{
					stateSkill[i].ResetCool();	// 들어오자 마자 바로 사용 금지.
				}
			}
		}

		/// <summary>
		/// Only has an effect on friendly units, because _start_moving returns at once for
		/// opponents.
		/// </summary>
		public void RemoveBattle()
		{
			_start_moving();
		}

		/// <summary>
		/// Order per frame: base update, then buffs (which can kill the unit through ChangeHP),
		/// then the state handler, then the end of a twinkle and the boss attack growth.
		/// </summary>
		protected override void Update()
		{
			base.Update();
			_on_buff();

			switch ( state ){
				case State.Waiting	:
					_on_waitting();
					break;
				case State.Moving	:
					_on_moving();
					break;
				case State.Attack	:
					_on_attack();
					break;
				case State.Arrived	:
					_on_arrived();
					break;
				case State.Die		:
					_on_die();
					break;
				case State.Zombie	:
					_on_zombie();
					break;
				case State.Showing	:
					_on_showing();
					break;
				case State.Tagin	:
					_on_tag_in();
					break;
				case State.Tagout	:
					_on_tag_out();
					break;
			}

			if ( timeToTwinkle > 0f ){
				// The flash ends at whichever deadline comes first, game time or real time, and
				// the normal shader is restored.
				if ( timeToTwinkle < Time.timeSinceLevelLoad || timeToTwinkleReal < Time.realtimeSinceStartup ){
					_recover_shader();
					timeToTwinkle = 0f;
				}
			}

			// Every sExternBossAtkUpTimeSection seconds the attack grows by fExternBossAtkUpRate
			// of its current value, which compounds. Example: 100 at a rate of 0.1 becomes 110,
			// then 121.
			if (reportExternBossHP && (float)timeToExternBossAtkUp + (float)sExternBossAtkUpTimeSection < Time.timeSinceLevelLoad)
			{
				timeToExternBossAtkUp = Time.timeSinceLevelLoad;
				float addAttckValue = (float)atk * fExternBossAtkUpRate;
				atk = (UtilSys.JFloat)((float)atk + addAttckValue);
			}

			// Pressing E plays a sword hit effect on the friendly unit whose uid is 0.
			if ( Input.GetKeyDown( KeyCode.E )  &&  uid == 0 &&  friendly ){
				EffectSys.EffManager.single.AddUnitEff( "hit_sword", transform );
			}
		}

		#endregion

		#region position

		/// <summary>
		/// tarLook is placed one unit ahead in the facing direction, which is +X for friendly units
		/// and -X for opponents.
		/// </summary>
		public void SetPos( int x, int z )
		{
			pos[0] = x;
			pos[1] = z;
			tarLook = GetVecPos();
			tarLook.x += friendly ? 1f : -1f;
		}

		public float GetHPRate()
		{
            return hp / hpMax;
		}

		/// <summary>
		/// Centres units that take up several cells. Example: horizon=3 gives addX=1, which becomes
		/// -1 for mirrored opponents; vertical=2 moves z by 0.5.
		/// </summary>
		public Vector3 GetVecPos()
		{
			float addX = ( horizon - 1 ) * 0.5f;
			if ( !friendly ) addX = -addX;
			return World.POS( pos[0] + addX, pos[1] + (vertical-1) * 0.5f );
		}

		#endregion

		#region hp

		/// <summary>
		/// For the guild raid or world boss, damage is only added to world.fBossDmg and never
		/// lowers hp; healing still goes through below.
		/// </summary>
		public void ChangeHP( float change )
		{
			if ( change < 0f && reportExternBossHP ){
				world.fBossDmg += (-change);
				return;
			}

			// Dead or zombie units ignore all HP changes, healing included.
			if ( state == State.Die || state == State.Zombie ) return;

			hp += change;
			if ( change < 0f && reportBossHP ) {
				world.fBossDmg += (-change);
			}

			if ( hp <= 0f ){
				hp = 0;
				// If the World reports a hit on this unit still to land, the unit becomes a Zombie
				// and dies in _on_zombie once that time has passed.
				if ( Time.timeSinceLevelLoad < world.GetTimeToLastHitTar(this) ){
					state = State.Zombie;
				}
				else{
					_start_die();
				}
			}
			else if ( hp > hpMax ){
				hp = hpMax;
			}
			else if ( hp < hpMax * 0.3f ){
				if ( groggy == false ){
					groggy = true;
				}
			}
			else{
				if ( groggy == true ){
					groggy = false;
				}
			}
		}

		#endregion

		#region skill

		/// <summary>
		/// Turns an attack category into a stateSkill index, Attack_0 + i giving i, and logs an
		/// error and returns null when the index is out of range.
		/// </summary>
		public StateSkill GetStateSkill( AniCat ani )
		{
			int idxSkill = ani-AniCat.Attack_0;
			if ( idxSkill < 0 || idxSkill >= stateSkill.Length ){
				Debug.LogError( "overflow stateSkill #"+idxSkill );
				return null;
			}

			if ( stateSkill[idxSkill] == null ) return null;
			return stateSkill[idxSkill];
		}

		/// <summary>
		/// Number of cells in the target pattern of this category's event, or 0 if there is no
		/// event.
		/// </summary>
		public int GetNumTarget( AniCat ani )
		{
			ContainerSys.AniEvent evt = GetEvent( ani );
			if ( evt == null ) return 0;

			return evt.listTarget.Count;
		}

		#endregion

		#region state control

		private void _on_zombie()
		{
			if ( Time.timeSinceLevelLoad < world.GetTimeToLastHitTar(this) ){
				return;
			}
			_start_die();
		}

		/// <summary>
		/// The guard keeps a second death call from restarting the dissolve. The Pain clip at 0.1
		/// speed acts as a near-frozen death pose while the dissolve shader runs.
		/// </summary>
		private void _start_die()
		{
			if ( state == State.Die ) return;
			state = State.Die;
			timeToDie = Time.timeSinceLevelLoad;
			timeToTwinkle = 0f;

			PlayAnimation( AniCat.Pain );
			SetAniSpd( AniCat.Pain, 0.1f );
			_change_shader( world.shd_dissolve );
			_set_shader_tex( "_DissolveTex", world.tex_dissolve[(int)attr] );
			_set_shader_val( "_Cutoff", 1f );
			_set_shader_val( "_FireCutoff", 1f );

			ContainerSys.SoundContainer.single.Play( bone_type + "_die" );
		}

		/// <summary>
		/// Timeline from timeToDie: dissolve particles until 0.8 s, shader fade until 1.1 s, then
		/// the World removes the unit.
		/// </summary>
		private void _on_die()
		{
			float wait = Time.timeSinceLevelLoad - timeToDie;

			// after die
			if ( wait > 1.1f ){
				world.RemoveUnit( this );
				return;
			}

			// dissolve
			float curCutoff = Mathf.Min( 1f, 1.1f - wait );
			_set_shader_val( "_Cutoff", curCutoff );
			curCutoff = Mathf.Min( 1f, 1f - wait );
			_set_shader_val( "_FireCutoff", Mathf.Max( 0f, curCutoff ) );
			_set_shader_emi_rate( Mathf.Max( 0f, 1f - wait*1.2f ) );

			if ( transShadow ){
				transShadow.renderer.material.SetColor( "_TintColor", new Color(0f,0f,0f,Mathf.Max(0f,1f - wait)*0.5f) );
			}

			if ( wait > 0.8f ) return;

			// spawn die effect
			Vector3 center, size;
			CalcBoneBound( out size, out center );
			center.y = (height-0.2f) * 0.5f;
			size.y = center.y;
			size.x = Mathf.Max( horizon*0.25f, size.x );

			float volume = size.x*height;
			if ( volume < 0.01f ) return;

			// Particles come out at a steady rate per volume. Example: volume 1.3 gives one
			// particle every 0.01 s; the while loop catches up on all intervals passed since the
			// last frame.
			float timeInterval = 0.013f / volume;
			while ( wait >= timeShowDieEff ){
				timeShowDieEff += timeInterval;

				// Random direction within ±90° around X and Y from Vector3.back, scaled by the
				// bone bounds to give a point on the body's shell.
				Vector3 ori = Quaternion.AngleAxis( Random.Range(-90f,90f), Vector3.right ) * Quaternion.AngleAxis( Random.Range(-90f,90f), Vector3.up ) * Vector3.back;

				Vector3 pos = center + new Vector3( ori.x*size.x, ori.y*size.y, ori.z*size.z );
				pos.y += 0.4f;
				pos.z--;

				EffectSys.EffManager.single.AddFreeEff( "dissolve"+Stat.colInitial[(int)attr], pos );
			}
		}

		/// <summary>
		/// Example: criProb 0.1 plus a 0.05 buff gives a 15% chance of returning criPwr plus its
		/// buff; otherwise the multiplier is 1.
		/// </summary>
		public float GetCriticalPower()
		{
			if ( Random.Range( 0f, 1f ) < ( criProb + buffVal[(int)Stat.Type.CriticalHitChance] ) ){
				return criPwr + buffVal[(int)Stat.Type.CriticalHitPower];
			}
			return 1f;
		}

        /// <summary>
        /// Dodges only through the AvoidChance buff; the chance is its value taken as a fraction
        /// from 0 to 1.
        /// </summary>
        public bool IsAvoid()
        {
            if (Random.Range(0f, 1f) < buffVal[(int)Stat.Type.AvoidChance])
            {
                return true;
            }
            return false;
        }

		#endregion

		#region buff

		/// <summary>
		/// Regeneration values are HP per second and are multiplied by the frame time before being
		/// passed to ChangeHP.
		/// </summary>
		private void _on_buff()
		{
			float hpGroggy = buffVal[(int)Stat.Type.GroggySelfRegenerate] + buffVal[(int)Stat.Type.SelfRegenerate];
			float hpInfinite = rcvHPG_Infinite + rcvHPX_Infinite;
			float sum = hpGroggy + hpInfinite;
			if ( sum != 0f ) {
				ChangeHP( sum*Time.deltaTime );
			}

			if ( hp > 0f ){
				if ( hpGroggy != 0f ) {
					if ( timeToShowHPUI <= Time.timeSinceLevelLoad ){
						// The label value is cut to a whole number but shows at least 1 in size.
						// Example: 0.4 shows 1 and -2.7 shows -2.
						int dmg = hpGroggy > 0 ? Mathf.Max(1,(int)hpGroggy) : Mathf.Min(-1,(int)hpGroggy);
						GameObject objLabel = GUIMgr.single.Create( ContainerSys.GUIContainer.single.GetGUI("damagelabel"), gameObject );
						if ( objLabel ){
							FrameDmgLabel dmgLabel = objLabel.GetComponent<FrameDmgLabel>();
							dmgLabel.Play( dmg );
						}
						timeToShowHPUI = Time.timeSinceLevelLoad + 1f;
					}
				}

				if ( hpInfinite != 0f ){
					if ( timeToShowHPUI_Extra <= Time.timeSinceLevelLoad ){
						// Every 10 s the label shows ten times the per-second rate. Example: 0.35
						// shows 3.
						float dmg1 = hpInfinite * 10f;
						int dmg2 = dmg1 > 0 ? Mathf.Max(1,(int)dmg1) : Mathf.Min(-1,(int)dmg1);
						GameObject objLabel = GUIMgr.single.Create( ContainerSys.GUIContainer.single.GetGUI("damagelabel"), gameObject );
						if ( objLabel ){
							FrameDmgLabel dmgLabel = objLabel.GetComponent<FrameDmgLabel>();
							dmgLabel.Play( dmg2 );
						}
						timeToShowHPUI_Extra = Time.timeSinceLevelLoad + 10f;
					}
				}
			}

			// While stunned, every skill's cool start is moved forward by the frame time.
			if ( buffVal[(int)Stat.Type.Stun] > 0 ){
				foreach ( StateSkill skill in stateSkill ){
					skill.AdvanceCoolStart( Time.deltaTime );
				}
			}
			else{
				float chargeSpeed = buffVal[(int)Stat.Type.UpSkillCharge];

				if ( chargeSpeed != 0f ){
					// The charge-speed buff is negated first, so it moves cool start the other
					// way, and only for skills marked atkNor.
					chargeSpeed = -chargeSpeed;
					foreach ( StateSkill skill in stateSkill ){
						if ( skill.atkNor == false ) continue;

						skill.AdvanceCoolStart( Time.deltaTime*chargeSpeed );
					}
				}
			}
		}

		#endregion

		#region unit action

		/// <summary>
		/// Being hit plays Pain and sends any unit that is not dead or zombie back to Waiting, so
		/// an attack in progress is cut off.
		/// </summary>
		public void Hit( Transform transAtker, Vector3 posGreed )
		{
			if ( state == State.Die ) return;

			uiHit = true;

			PlayAnimation( AniCat.Pain );

			if ( state != State.Die && state != State.Zombie ){
				state = State.Waiting;
			}

			// greed effect
			if ( posGreed == Vector3.zero ){
				// With no hit point given, each cell under the unit gets a ground effect with a
				// delay. Example: horizon=2, vertical=1 gives a delay of 0.2 s for x=0 and 0 s for
				// x=1.
				for ( int y = 0; y < vertical; y++ ){
					for ( int x = 0; x < horizon; x++ ){
						Vector3 posEff = new Vector3( pos[0]-x, 0.005f, (pos[1]+y) * 2f );
						EffectSys.Effect eff = EffectSys.EffManager.single.AddFreeEff( "greedhit", posEff );
						if ( eff ) eff.SetDelay( ((horizon-x-1)+y) * 0.2f );
					}
				}
			}
			else{
				if ( posGreed == Vector3.zero ) posGreed = GetVecPos();
				posGreed.y = 0.005f;
				EffectSys.EffManager.single.AddFreeEff( "greedhit", posGreed );
			}

			// rotation to attaker
			if ( horizon == vertical ){
				Vector3 atkerPos = transAtker.localPosition - transform.localPosition;
				if ( !friendly ) atkerPos = -atkerPos;
				transform.localRotation = Quaternion.FromToRotation( Vector3.right, atkerPos.normalized );
			}
		}

		protected override void _set_auto_rotation()
		{
			// Units with a non-square footprint turn only while attacking.
			if ( horizon != vertical && state != State.Attack ) return;

			switch ( state ){
				case State.Waiting  :
					Vector3 look = tarLook - transform.localPosition;
					if ( !friendly ) look = -look;
					transform.localRotation = Quaternion.FromToRotation( Vector3.right, look );
					break;
				case State.Moving	:
					if ( distMoveTarget > 0.1f ) {
						// Not negated for opponents, because moving only happens to friendly units
						// (_start_moving returns for opponents).
						look = posMoveTarget - transform.localPosition;
						transform.localRotation = Quaternion.FromToRotation( Vector3.right, look );
					}
					break;
				case State.Attack	:
					look = tarLook - transform.localPosition;
					if ( !friendly ) look = -look;
					transform.localRotation = Quaternion.FromToRotation( Vector3.right, look );
					break;
				default				:
					break;
			}
		}

		private void _on_waitting()
		{
			// Returns to idle once a one-shot clip such as Pain has finished.
			if ( catAni != AniCat.Nor && !animation.isPlaying ){
				PlayAnimation( AniCat.Nor );
			}

			// A pending tag-out comes before any skill use.
			if ( mustTagOut ){
				mustTagOut = false;
				_start_tag_out();
				return;
			}
			switch ( world.state ){
				case StateBattle.Battle		:
					if ( (float)buffVal[(int)Stat.Type.Stun] > 0 ) break;

					for ( int idxSkill = 0; idxSkill < stateSkill.Length; idxSkill++ ){
						// Skills without auto use only fire here when the player has auto skill
						// switched on.
						if ( stateSkill[idxSkill].auto == false && !Info.autoSkill )  continue;
						if ( stateSkill[idxSkill].reserved == true || stateSkill[idxSkill].started ) continue;

						stateSkill[idxSkill].CalcCharge();

						if ( stateSkill[idxSkill].charged == 0 ) continue;

						// Skills are queued with the World only when their charge is above zero
						// and pass_ai allows them.
						if ( !pass_ai( stateSkill[idxSkill].info ) )
							continue;

						stateSkill[idxSkill].Push();
						world.AddAction( this, AniCat.Attack_0+idxSkill, stateSkill[idxSkill].charged );
					}
					break;
				case StateBattle.Moving		:
					_start_moving();
					break;
			}
		}

		/// <summary>
		/// Decides whether a living unit should use a skill now. A null skill info (the normal
		/// attack) and all monsters always pass.
		/// </summary>
		private bool pass_ai( JDictSkillInfo info )
		{
			if ( info == null ) return true;

			// 몬스터는 그냥 패스.
			if ( infoDicMonster != null ) return true;

			// 큐아, 구세주, 리자나이트 그랑 경우.
			if ( info.m_iSkillID == 95 || info.m_iSkillID == 147 || info.m_iSkillID == 148 ){
				// These three skill IDs are blocked in normal non-PvP dungeons while
				// world.active_x has not gone past world.boss_interval.
				if ( Info.is_pvp == false && Info.m_eCurDunType == JDict.EDunType.eDunNormal && world.active_x <= world.boss_interval ) return false;

                float hp = 0;
                float totalHP = 0;
                System.Collections.Generic.List<UnitBattle> listCalc = friendly ? world.listFriendly : world.listOpponent;
                foreach ( UnitBattle unit in listCalc ){
                    if ( unit == null ) continue;

                    hp += (float)unit.hp;
                    totalHP += (float)unit.hpMax;
                }

                if ( totalHP == 0 ) return true;

                // Passes when the whole side is below half its total HP. Example: 900 of 2000 is
                // 0.45, so the skill is used.
                if ( hp / totalHP < 0.5f )
                    return true;

				return false;
			}
			else if ( (info.m_iSkillID >= 91 && info.m_iSkillID <= 93) ||
					  (info.m_iSkillID >= 97 && info.m_iSkillID <= 102) ||
					  (infoDicUnit != null && infoDicUnit.m_eClass == EUnitClass.ePR && (float)info.m_fAtkPower <= 0f)){
				for ( int i = 0; i < 9; i++ ){
					UnitBattle unit = world.GetActiveUnit( i, friendly );
					
					if ( unit == null ) continue;
					if ( unit.gameObject.activeSelf == false ) continue;
					if ( unit.hp < unit.hpMax * 0.9f ){
						return true;
					}
				}
				return false;
			}

			return true;
		}

		private void _on_moving()
		{
			_set_auto_rotation();

			// Base speed is 3 units per second. Units with a stop clip slow down near the target.
			// Example: 0.4 left gives speed 1.4.
			float spdMove = 3f;
			bool runController = string.IsNullOrEmpty( ani_names[(int)AniCat.Stop] ) == false;
			if ( runController && distMoveTarget < 1f ){
				spdMove = 1f + distMoveTarget;
			}
			Vector3 pos = transform.localPosition;
			// Moves along the current rotation, which _set_auto_rotation points at posMoveTarget,
			// not along dirMoveTarget itself.
			pos += transform.localRotation * Vector3.right * spdMove * Time.deltaTime;
			transform.localPosition = pos;

            Vector3 vecdist = posMoveTarget - pos;
            // A dot product with the start direction gives the distance still ahead, which turns
            // negative after overshooting.
            distMoveTarget = Vector3.Dot(dirMoveTarget, vecdist);

			bool jump = distMoveTarget <= 0f;

			if ( runController ){
				// Units with a stop clip arrive when the stop clip ends, not by distance; the stop
				// clip starts once less than 1 unit is left.
				if ( animation.isPlaying == false ){
					state = State.Arrived;
					PlayAnimation( AniCat.Nor );
					jump = true;
				}
				else if ( distMoveTarget < 1f && catAni == AniCat.Run ){
					PlayAnimation( AniCat.Stop );
				}
			}
			else if ( jump ){
				state = State.Arrived;
				PlayAnimation( AniCat.Nor );
			}

			if ( jump ){
				// Snaps to the exact grid position to remove overshoot left by per-frame steps.
				transform.localPosition = GetVecPos();
			}
		}

		private void _on_arrived()
		{
			if ( world.state == StateBattle.Setup || world.state == StateBattle.Battle ){
				state = State.Waiting;
			}
		}

		private void _on_attack()
		{
			// The attack ends when its clip stops, unless Pain took over; the unit then snaps back
			// to its grid position from any dash.
			if ( !animation.isPlaying && catAni != AniCat.Pain ){
				state = State.Waiting;
				PlayAnimation( AniCat.Nor );
				transform.localPosition = GetVecPos();
			}
			else{
				_on_dash();
			}
		}

		private void _on_dash()
		{
			if ( timeLengthDash <= 0f ) return;

			float passed = Time.timeSinceLevelLoad - timeStartDash;
			if ( passed < timeLengthDash ){
				// Easing at t=0.5: Linear 0.5, Inc 0.293, Bnc 0.5, and the default sine ease (used
				// by Dec) 0.707.
				float t = passed / timeLengthDash;
				switch ( algDash ){
					case Alg.Linear	:
						break;
					case Alg.Inc	:
						t = 1f-Mathf.Cos( t * Mathf.PI*0.5f );
						break;
					case Alg.Bnc	:
						t = 0.5f - Mathf.Cos( t * Mathf.PI*1f ) * 0.5f;
						break;
					default			:
						t = Mathf.Sin( t * Mathf.PI*0.5f );
						break;
				}
				
				transform.localPosition = posStartDash*(1f-t) + posEndDash*t;
			}
			else{
				timeLengthDash = 0f;
				transform.localPosition = posEndDash;
			}
		}

		private void _on_fade( bool fadein )
		{
			float passed = Time.timeSinceLevelLoad - timeToFade;
			// Fades last 1 s. After a fade-out the unit is switched off and handed back to the
			// World.
			if ( passed >= 1f ){
				// exit
				_recover_shader();
				state = State.Waiting;
				if ( !fadein ){
					gameObject.SetActive( false );
					world.OutUnitInWorld( this );
				}
			}
			else{
				float t = fadein ? passed : 1f - passed;
				_set_shader_alpha( t );

				if ( transShadow ){
					transShadow.renderer.material.SetColor( "_TintColor", new Color(0f,0f,0f,Mathf.Max(0f,t*0.5f)) );
				}
			}
		}

		private void _on_showing()
		{
			_on_fade( true );
		}

		private void _on_tag_in()
		{
			_on_fade( true );
		}

		private void _on_tag_out()
		{
			_on_fade( false );
		}

		/// <summary>
		/// Coroutine that picks a target slot, clamps it to the skill's range, waits for manual
		/// targeting if needed, fills skill.tarUnits and skill.tarPoses, then starts the attack
		/// clip and skill.
		/// </summary>
		public System.Collections.IEnumerator StartAttack( AniCat cat )
		{
			State statePrev = State.Max;
			ContainerSys.AniEvent evt = GetEvent( cat );
			int idxSkill = cat-AniCat.Attack_0;
			StateSkill skill = stateSkill[idxSkill];
			if ( evt != null ){
				int target = -1;

				skill.useTarUnitPos = evt.perUnit;

				// left is the side whose units are searched: opponents of this unit when
				// evt.opponent is true, its own side otherwise.
				bool left = evt == null ? !friendly : !(evt.opponent == friendly);
				// auto targeting
				switch ( evt.auto_target ){
					case Stat.AutoTargeting.Simple			:
						target = world.FindSimpleTarget( left );
						break;
					case Stat.AutoTargeting.FeedBack		:
						target = world.GetActiveLocation( friendly, pos[0], pos[1] );
						break;
					// Strict > keeps the lowest slot when values tie; if every attack is 0, target
					// stays -1 and all slots are taken.
					case Stat.AutoTargeting.HighAtker		:
						float maxAtk = 0f;
						for ( int i = 0; i < 9; i++ ){
							UnitBattle unit = world.GetActiveUnit( i, left );
							if ( unit == null || unit.state == State.Zombie || unit.state == State.Die ) continue;
                            if ((float)unit.atk > maxAtk){
								target = i;
                                maxAtk = unit.atk;
							}
						}
						break;
					case Stat.AutoTargeting.LowHP			:
						float rate = float.MaxValue;
						for ( int i = 0; i < 9; i++ ){
							UnitBattle unit = world.GetActiveUnit( i, left );
							if ( unit == null || unit.state == State.Zombie || unit.state == State.Die ) continue;
							// Enemies are ranked by absolute HP and allies by HP rate.
							float rateNow = evt.opponent ? (float)unit.hp : unit.GetHPRate();
							if ( rateNow < rate ){
								target = i;
								rate = rateNow;
							}
						}
						break;
					case Stat.AutoTargeting.Healer			:
						// Takes the first living slot, but switches to the first living ePR-class
						// unit if there is one.
						for ( int i = 0; i < 9; i++ ){
							UnitBattle unit = world.GetActiveUnit( i, left );
							if ( unit == null || unit.state == State.Zombie || unit.state == State.Die ) continue;

							if ( target == -1 ){
								target = i;
								continue;
							}
							if ( unit.infoDicUnit != null && unit.infoDicUnit.m_eClass == EUnitClass.ePR ){
								target = i;
								break;
							}
						}
						break;
					case Stat.AutoTargeting.CenterSameZ		:
						// Example: pos[1]=5 gives slot 3 + 2 = 5.
						target = 3 + pos[1]%3;
						break;
					case Stat.AutoTargeting.All 			:
						// nothing
						break;
					default									:
						// Any other targeting mode aims at slot 4.
						target = 4;
						break;
				}

				if ( target > -1 ){
					// target 초기 위치 조정
					int x=0, z=0;
					world.GetActivePos( target, left, ref x, ref z );

					if ( left ){
						// Clamps x between the pattern's limit and minimum, measured from
						// active_x+2. Example: active_x=10, tarLimit 1, tarMin 3 gives a range of
						// 13 to 15, so 12 becomes 13 and 16 becomes 15.
						int xMin = world.active_x+2+evt.tarMin[0];
						int xLimit = world.active_x+2+evt.tarLimit[0];

						if ( x < xLimit ){
							x = xLimit;
						}
						else if ( x > xMin ){
							x = xMin;
						}

					}
					else{
						// The same clamp for the other side, measured from active_x+5.
						int xMin = world.active_x+5-evt.tarMin[0];
						int xLimit = world.active_x+5-evt.tarLimit[0];

						if ( xLimit < x ){
							x = xLimit;
						}
						else if ( xMin > x ){
							x = xMin;
						}
					}

					if ( evt.tarLimit[1] < z ){
						z = evt.tarLimit[1];
					}
					else if ( evt.tarMin[1] > z ){
						z = evt.tarMin[1];
					}

					// The clamped cell is turned back into a slot index for the steps below.
					target = world.GetActiveLocation( left, x, z );
				}

				//targeting
				if ( evt.manualTargeting ){
					while ( world.state == StateBattle.Targeting ) yield return null;

					world.StartTargeting( left, skill, target );
					statePrev = state;
					state = State.Targeting;
					while ( world.state == StateBattle.Targeting ) yield return null;
					target = world.targetManual;
					world.state = StateBattle.Battle;
				}

				// pick targets
				skill.tarUnits.Clear();
				skill.tarPoses.Clear();

				// With no target all 9 slots are tried; with a target, one cell is tried per entry
				// of the event's pattern around it.
				int maxTarNum = 9;
				int xCenter = 0;
				int zCenter = 0;
				if ( target > -1 ){
					maxTarNum = evt.listTarget.Count;
					world.GetActivePos( target, left, ref xCenter, ref zCenter );
				}
				for ( int t = 0; t < maxTarNum; t++ ){
					int xTar = 0;
					int zTar = 0;
					UnitBattle unit = null;
					if ( target > -1 ){
						int[] posLocal = evt.listTarget[t];
						// Pattern offsets are mirrored in x for the right side. With line3Target,
						// cells past the edge are pulled to the last column. Example: width=8 and
						// xTar=9 gives 7.
						xTar = xCenter + (left ? posLocal[0] : -posLocal[0]);
						if ( evt.line3Target && xTar >= world.width ) {
							xTar -= xTar - world.width + 1;
						}
						zTar = posLocal[1] + zCenter;
						unit = world.GetUnitByPos( xTar, zTar );
					}
					else{
						unit = world.GetActiveUnit( t, left );
						world.GetActivePos( t, left, ref xTar, ref zTar );
					}

					// For per-unit events, a unit already hit by an earlier pattern cell is not
					// counted twice.
					if ( skill.useTarUnitPos && skill.tarUnits.IndexOf(unit) > -1 ){
						unit = null;
					}

					if ( unit ){
						if ( !unit.gameObject.activeSelf || unit.state == State.Die || unit.state == State.Zombie ){
							unit = null;
						}
					}

					if ( unit )
					{
						switch (evt.target_filter)
						{
						case Stat.TargetFilter.SameAttr:
							if (attr != unit.attr)
							{
								unit = null;
							}

							break;
						}
					}

					// In all-slot mode an empty slot is skipped, but a null placeholder is kept
					// when the pattern has more than one cell. In pattern mode, null units stay
					// with their positions so both lists line up.
					if ( unit == null && target == -1 ){
						if ( evt.listTarget.Count > 1 ){
							// for apply skill type 7
							skill.tarUnits.Add( null );
						}
						continue;
					}
					else{
						skill.tarUnits.Add( unit );
						skill.tarPoses.Add( World.POS(xTar,zTar) );
					}
				}

				// look to target position
				if ( target > -1 ){
					int x=0, z=0;
					world.GetActivePos( target, left, ref x, ref z );
					float zTargetUnit = -1f;
					if ( evt.perUnit ){
						UnitBattle found = world.GetActiveUnit( target, left );
						if ( found ){
							zTargetUnit = found.GetVecPos().z;
						}
					}
					
					tarLook = World.POS( x, z );
					
					// Targeting the unit's own cell would give a zero look vector, so tarLook is
					// moved one unit forward.
					if ( x == pos[0] && z == pos[1] ){
						tarLook.x += friendly ? 1f : -1f;
					}
					// -1 marks that no per-unit z was found; otherwise the look point uses the
					// target unit's z centre.
					if ( zTargetUnit != -1f ) tarLook.z = zTargetUnit;
				}
				else{
					tarLook = GetVecPos();
					tarLook.x += friendly ? 1f : -1f;
				}
			}

			state = State.Attack;

			// Clears any dash left over from the last attack before the new clip starts.
			timeLengthDash = 0f;

			PlayAnimation( cat );

			if ( skill != null ){
				skill.Start();

				// Special skills charged above 1 that have a hit window push a split event to the
				// World for that window, marked Atk or Buff by the event side.
				if ( idxSkill > 0 && skill.charged > 1 && skill.evt != null && skill.evt.timeHitStart != -1f && skill.evt.timeHitEnd != -1f ){
					World.SpcSplit spc = World.SpcSplit.Buff;
					if ( skill.evt.opponent == true ){
						spc = World.SpcSplit.Atk;
					}
					world.PushSplit( this, spc, Time.timeSinceLevelLoad+skill.evt.timeHitStart, Time.timeSinceLevelLoad+skill.evt.timeHitEnd, skill );
				}
			}

			_set_auto_rotation();

			//재설정
			if ( state == State.Targeting ) state = statePrev;
		}

		public void EndAttack( AniCat cat )
		{
			// Only the attack whose clip is still playing resets state and position; the skill's
			// End is called in either case.
			if ( cat == catAni ){
				if ( state != State.Die && state != State.Zombie ){
					state = State.Waiting;
				}

				PlayAnimation( AniCat.Nor );
				_set_auto_rotation();

				transform.localPosition = GetVecPos();
			}

			int idxSkill = cat-AniCat.Attack_0;
			if ( stateSkill[idxSkill] != null ){
				stateSkill[idxSkill].End();
			}
		}

		private void _start_moving()
		{
			if ( friendly == false ) return;

			UnitBattle master = world.GetMaster( this );
			if ( master != null ){
				// A follower starts only once its master has been Moving for at least 0.1 s, or
				// after the master has Arrived.
				if ( master.state != State.Moving || Time.timeSinceLevelLoad < master.timeToMove + 0.1f ){
					if ( master.state != State.Arrived ) return;
				}
			}

			state = State.Moving;
			PlayAnimation( AniCat.Run );

			// The friend helper's first run pushes a 1.5 s buff split once per battle, guarded by
			// world.alreadyRunHelper.
			if ( this == world.unitFriendHelper && world.alreadyRunHelper == false ){
				world.alreadyRunHelper = true;
				world.PushSplit( this, World.SpcSplit.Buff, Time.timeSinceLevelLoad, Time.timeSinceLevelLoad+1.5f, null );
			}

			timeToMove = Time.timeSinceLevelLoad;

			posMoveTarget = World.POS( pos );
			dirMoveTarget = posMoveTarget - transform.localPosition;
			dirMoveTarget.Normalize();
		}

		private void _start_tag_in()
		{
			state = State.Tagin;
			_start_fade( true );

			// Shows a "JOIN" text label over the unit as it tags in.
			GameObject objLabel = GUIMgr.single.Create( ContainerSys.GUIContainer.single.GetGUI("damagelabel"), gameObject );
			if ( objLabel ){
				FrameDmgLabel dmgLabel = objLabel.GetComponent<FrameDmgLabel>();
				dmgLabel.Play( "JOIN" );
			}
		}
			
		private void _start_tag_out()
		{
			state = State.Tagout;
			_start_fade( false );
		}

		/// <summary>
		/// Cancels queued World actions now, but the fade-out waits for the next Waiting frame.
		/// </summary>
		public void TagOut()
		{
			mustTagOut = true;
			world.CancelAction( this );
		}

		private void _start_showing()
		{
			state = State.Showing;
			_start_fade( true );
		}

		private void _start_fade( bool fadein )
		{
			// Swaps to the alpha shader and the start opacity; _on_fade runs the ramp from
			// timeToFade.
			_change_shader( world.shd_alpha );
			_set_shader_alpha( fadein ? 0f : 1f );

			if ( transShadow ){
				transShadow.renderer.material.SetColor( "_TintColor", new Color(0f,0f,0f,fadein ? 0f : 0.5f) );
			}

			timeToFade = Time.timeSinceLevelLoad;
		}

		public void Dash( float timeLength, float distFromEnemy, Alg alg )
		{
			Vector3 dir = tarLook - transform.localPosition;
			
			float fScale = 1f;
			if ( infoDicMonster != null )
				fScale = infoDicMonster.m_fScale;
			
			// Stops distFromEnemy, scaled by monster size, short of tarLook. Example: distance 5,
			// distFromEnemy 1 and scale 1.5 gives a move of 3.5.
			float distMove = Mathf.Max( 0f, dir.magnitude-distFromEnemy*fScale );

			Vector3 posTarget = transform.localPosition + dir.normalized*distMove;

			Dash( timeLength, posTarget, alg );
		}

		public void Dash( float timeLength, Vector3 posEnd, Alg alg )
		{
			timeStartDash = Time.timeSinceLevelLoad;
			// With no dash running, the dash starts from the grid position; a dash that interrupts
			// another starts from where the unit is now.
			posStartDash = timeLengthDash == 0f ? GetVecPos() : transform.localPosition;
			posEndDash = posEnd;
			timeLengthDash = timeLength;
			algDash = alg;
		}

		public void BackDash( float timeLength )
		{
			timeStartDash = Time.timeSinceLevelLoad;
			timeLengthDash = timeLength;
			posStartDash = transform.localPosition;
			posEndDash = GetVecPos();
			// Alg.Dec has no own case in _on_dash, so it uses the default sine ease, which is fast
			// first and slow at the end.
			algDash = Alg.Dec;
		}

		public void Twinkle( float timeLength, Color col )
		{
			if ( state == State.Die ) return;

			// The flash ends at timeToTwinkle in game time or 0.1 s in real time, whichever comes
			// first (checked in Update).
			timeToTwinkle = Time.timeSinceLevelLoad + timeLength;
			timeToTwinkleReal = Time.realtimeSinceStartup + 0.1f;
			_change_shader( world.shd_solid );
			_set_shader_col( "_SolidColor", col );
		}

		public void RenderInTarget( bool inTarget )
		{
			// Units that are not valid targets during manual targeting are drawn at 30% opacity;
			// valid ones get the normal shader back.
			if ( inTarget ){
				_recover_shader();
			}
			else{
				_change_shader( world.shd_alpha );
				_set_shader_alpha( 0.3f );
			}
		}

		#endregion

		#region unit stat

		/// <summary>
		/// Leader and guild buffs are applied first. Base attack and max HP are then set from level
		/// and upgrade, and item stats are added.
		/// </summary>
		private void SetUnitStat()
		{
			AdjustLeaderSkill();
			AdjustGuildBuff();

			float monHPset = 0f;
			if ( infoUnit != null ){ // living unit
				int lv = JData.UnitGetLevel( infoDicUnit.m_byGrade, infoUnit.m_nUnitExp );
				atk = (UtilSys.JFloat)JData.Unit.GetUnitAtkPow( infoUnit.m_sUnitID, infoUnit.m_byUpgLv, (byte)lv );
				hpMax = (UtilSys.JFloat)JData.Unit.GetUnitHP( infoUnit.m_sUnitID, infoUnit.m_byUpgLv, (byte)lv );
				// Example: attack speed 30 gives rateNorCool 2.
				rateNorCool = (UtilSys.JFloat)(60f / infoDicUnit.m_fAtkSpeed);
				criProb = infoDicUnit.m_fCriRate;
				criPwr = infoDicUnit.m_fCriPower;

				// item
				if ( friendly ) {
					long iUIDWeapon = Info.ItemGetEquip( infoUnit.m_nUnitUID, JDict.EEquipType.eITEM_WEAPON );
					long iUIDAccery = Info.ItemGetEquip( infoUnit.m_nUnitUID, JDict.EEquipType.eITEM_ACCESSORY );

					AddItemStat( iUIDWeapon );
					AddItemStat( iUIDAccery );
				} else if ( Info.is_pvp ) {
					JClass.JItemMinInfo equipWeapon = Info.ItemGetPVPEnemyEquip( infoUnit.m_nUnitUID, JDict.EEquipType.eITEM_WEAPON );
					JClass.JItemMinInfo equipAccery = Info.ItemGetPVPEnemyEquip( infoUnit.m_nUnitUID, JDict.EEquipType.eITEM_ACCESSORY );

					AddItemStat( equipWeapon );
					AddItemStat( equipAccery );
				}
				// Example: 2000 max HP plus a LifeUp of 200 gives 2200, and PvP then raises it to
				// 3300.
				hpMax += buffVal[(int)Stat.Type.LifeUp];


				if ( Info.is_pvp){
					hpMax *= 1.5f;
				}
			}
			else if ( infoDicMonster != null ){ // dictmon
				atk = (UtilSys.JFloat)(infoDicMonster.m_fAtkPow * World.single.rateDiffAtk);
				hpMax = (UtilSys.JFloat)(infoDicMonster.m_nMaxHP * World.single.rateDiffHP);
				rateNorCool = (UtilSys.JFloat)(60f / infoDicMonster.m_fAtkSpeed);
				criProb = (UtilSys.JFloat)infoDicMonster.m_fCriRate;
				criPwr = (UtilSys.JFloat)infoDicMonster.m_fCriPower;

				if ( Info.m_eCurDunType == EDunType.eDunBoss && infoDicMonster.m_sMonID == Info.m_dicBossList[Info.m_nCurSelectedBossUID].m_sMonsterID ){
					// In boss dungeons the selected boss starts at max HP minus the stored HP
					// change.
					monHPset = Info.m_fCurSelectedBossChangeHp;
				}
			}
			else{
				Debug.LogError( "Cannot found unit or dictmonster" );
			}

			// Units start at full HP minus monHPset, which is only non-zero for that boss.
			hp = (UtilSys.JFloat)((float)hpMax - monHPset);
		}

		public void AdjustLeaderSkill()
		{
			if ( infoDicUnit == null ) return;

			//리더, 서브 스킬 조절.
			int[] adjust = new int[friendly ? 2 : 1];
			if ( friendly ){
				adjust[0] = 0;
				if ( Info.m_eCurDunType == EDunType.eDunGuildRaid || Info.m_eCurDunType == EDunType.eDunWorldBoss ){
					adjust[1] = 3 + world.curExternUintIdx; // + 외부 1, 외부 2, 외부 3
				}
				else{
					adjust[1] = 1;
				}
			}
			else{
				adjust[0] = 2;
			}

			if ( world.adjustLeaderSkill == null )  return;
            foreach (int idx in adjust)
            {
				WorldSys.AdjustLeaderSkill info = world.adjustLeaderSkill[idx];
				if (info == null) continue;
				if (info.infoLeader == null) continue;
				// Leader skills with an attribute filter only apply to units of that attribute.
				if (info.filterAttr != JDict.EUnitAttr.eNONE && info.filterAttr != infoDicUnit.m_eAttribute) continue;

				// The buff id returned by the World is stored in world.listLeaderSkillUID.
				int uid = world.AdjustBuff(this, info.infoLeader.m_jEffective.m_nType, (float)info.infoLeader.m_jEffective.m_fValue);

				world.listLeaderSkillUID.Add(uid);
            }
		}
		public void AdjustGuildBuff()
		{
			// Only friendly living units get the guild bonus.
			if(infoDicUnit == null)
				return;
			//길드보너스 조절.
			if ( friendly == false ) return;

			if ( world.adjustGuildBuff != null ){
				WorldSys.AdjustGuildBuff info = world.adjustGuildBuff;
				world.AdjustBuff( this, info.m_nType, info.m_fValue );
			}
		}
		private void AddItemStat( long nItemUID )
		{
			// -1 means no item is equipped in that slot.
			if ( nItemUID == -1 ) return;

			JClass.JItemInfo info;
			if ( !Info.ItemGetInfo( nItemUID, out info ) ) return;

			// Copies the owned item into the same record type that PvP enemy equipment uses, so
			// both go through one overload.
			JClass.JItemMinInfo tempInfo = new JClass.JItemMinInfo();
			tempInfo.m_sItemID = info.m_sItemID;
			tempInfo.m_byUpgLv = info.m_byUpgLv;
			tempInfo.m_fValue1 = info.m_fValue1;
			tempInfo.m_fValue2 = info.m_fValue2;
			AddItemStat( tempInfo );
		}

		private void AddItemStat( JClass.JItemMinInfo infoItem )
		{
			if ( infoItem == null ) return;

			JDict.JDictItemInfo dictinfo = JData.Item.GetItemInfo( infoItem.m_sItemID );
			if ( dictinfo == null ) return;

			// Each of the item's two effects is worked out from its type, value, grade and upgrade
			// level, then applied as a buff.
			float ability1 = JData.Item.CalcItemAbility( dictinfo.m_jEffect1.m_nType
													, infoItem.m_fValue1
													, dictinfo.m_byGrade
													, infoItem.m_byUpgLv );
			float ability2 = JData.Item.CalcItemAbility( dictinfo.m_jEffect2.m_nType
													, infoItem.m_fValue2
													, dictinfo.m_byGrade
													, infoItem.m_byUpgLv );

			World.single.AdjustBuff( this, dictinfo.m_jEffect1.m_nType, ability1 );
			World.single.AdjustBuff( this, dictinfo.m_jEffect2.m_nType, ability2 );
		}

		public string GetStatStr ()
		{
			return "  [ATK]"+atk+"\n"+"  [MAXHP]"+hpMax+"\n";
		}

        /// <summary>
        /// Living units use their attribute and monsters use their monster attribute.
        /// </summary>
        public EUnitAttr eUnitAttr
		{
            get { return infoDicUnit != null ? infoDicUnit.m_eAttribute : infoDicMonster.m_eMonAttribute; }
		}

		public float GetAttrBonus( UnitBattle tarUnit )
		{
			// PvP and dungeon types other than normal or Dim use the very difficult table; those
			// two use the selected difficulty.
			EDunLv eDunLv = EDunLv.eDUN_VERYDIFFICULT;	// pvp
			if ( !Info.is_pvp ){
				if ( Info.m_eCurDunType == EDunType.eDunNormal || Info.m_eCurDunType == JDict.EDunType.eDunDim ){
					eDunLv = Info.m_eCurSelectedDunDiff;
				}
			}

			// 1 for friendly units and 0 for opponents, passed on as the first bonus argument.
			int normal_over = friendly ? 1 : 0;

			return JData.Settings.GetAttrBonus( normal_over, eDunLv, eUnitAttr, tarUnit.eUnitAttr );
        }

        #endregion
    }
}
