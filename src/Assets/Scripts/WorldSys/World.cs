using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UtilSys;
using ContainerSys;
using EventSys;
using EffectSys;
using JNetSys;
using WorldSys;
using UnitSys;
using JDict;
using JClass;
using DictSys;

namespace WorldSys
{
    /// <summary>
    /// `single` resolves the scene instance lazily with FindObjectOfType. Because next_uid is
    /// static, Awake resets it so that unit uids and object names such as Unit000 restart at zero
    /// for each battle.
    /// </summary>
    public class World : MonoBehaviour
    {
        /// <summary>
        /// Each value from Targeting to Dev indexes one slot of timeScales. None is -1, so
        /// Targeting lands on 0, and Max equals the slot count (5); this is why the loops run from
        /// Targeting until Max.
        /// </summary>
        public enum TimeReason
        {
            None = -1, Targeting, Skill, Special, UI, Dev, Max
        }

        /// <summary>
        /// One slowdown request. timeToAdjust is a realtimeSinceStartup deadline, and while it lies
        /// in the future _update_time_scale treats timeScale as a candidate for the global
        /// Time.timeScale.
        /// </summary>
        public struct TimeScale
        {
            public float timeToAdjust;
            public float timeScale;
        }

        /// <summary>
        /// Filled on the first use of `single` and cleared in OnDestroy, so ExistInstance is true
        /// only after some caller has looked the world up.
        /// </summary>
        private static World _instance;

        //////////////////////////////////////////////////////////////////////////
        // Field
        //   completed in Start()
        [HideInInspector]
        public int width;   // block.GetLength(0)

        //   completed in Start()
        private UnitBattle[,] block;
        /// <summary>
        /// Every unit AddUnit created, keyed by its uid. Entries are never removed here, so
        /// GetUnitByUID still finds units that have left the grid or died.
        /// </summary>
        private Dictionary<int, UnitBattle> dicUnit = new Dictionary<int, UnitBattle>();

        /// <summary>
        /// All friendly units, including the friend helper and the external helpers. _complete_load
        /// and the helper methods sort it front-first with _front_sort, and GetMaster walks it by
        /// index, so its order matters.
        /// </summary>
        [HideInInspector]
        public List<UnitBattle> listFriendly = new List<UnitBattle>();

        /// <summary>
        /// Filled only for PvP enemies; dungeon monsters go into block and dicUnit but not here.
        /// </summary>
        [HideInInspector]
        public List<UnitBattle> listOpponent = new List<UnitBattle>();

        /// <summary>
        /// Replaced by the spawned college unit when AddUnit adds an extern unit outside guild raid
        /// or world boss. StartSplitMsg compares against it to label the friend's shot, and
        /// AddFriendHelper brings it into the grid once the party passes boss_interval.
        /// </summary>
        [HideInInspector]
        public UnitBattle unitFriendHelper = new UnitBattle();

        //   related in Boss mode,
        [HideInInspector]
        public List<UnitBattle> listBoss = new List<UnitBattle>();

        /// <summary>
        /// Set the first time _update_battle moves the party past boss_interval, so AddFriendHelper
        /// runs at most once per battle.
        /// </summary>
        [HideInInspector]
        public bool alreadyAddHelper;

        [HideInInspector]
        public bool alreadyRunHelper;

        /// <summary>
        /// Buff uids that AddExternHelper clears on every rotation; entries of -1 are dropped
        /// without a ClearBuff call.
        /// </summary>
        [HideInInspector]
        public List<int> listLeaderSkillUID = new List<int>();

        /// <summary>
        /// Extern helpers spawned in Start for guild raid and world boss. They sit outside the grid
        /// until AddExternHelper places the one at curExternUintIdx.
        /// </summary>
        [HideInInspector]
        public List<UnitBattle> listExternUnit = new List<UnitBattle>();

        /// <summary>
        /// Rotation index into listExternUnit. _update_join_extern advances it and wraps it to 0 at
        /// the mode's maximum user count; an index past the spawned helpers means an empty turn.
        /// </summary>
        [HideInInspector]
        public short curExternUintIdx;

        /// <summary>
        /// The extern helper currently on the field, or null during an empty turn or after a dead
        /// helper's turn; AddExternHelper tags it out before choosing the next one.
        /// </summary>
        [HideInInspector]
        public UnitBattle unitCurExternHelper = new UnitBattle();

        /// <summary>
        /// Level time of the last helper rotation. The next rotation happens
        /// Info.timeToChangeExternHelperSec later, and AddExternHelper derives the UI's remaining
        /// time from this value.
        /// </summary>
        private float timeToCheckExternHelper = 0.0f;

        /// <summary>
        /// Main battle camera, taken from the child named Camera. Its rect is narrowed during split
        /// shots, and its clear flags switch during back-off.
        /// </summary>
        [HideInInspector]
        public Camera cam;

        /// <summary>
        /// May stay null, and every use is guarded. When present, it is hidden during back-off and
        /// told the camera x each frame.
        /// </summary>
        [HideInInspector]
        public Background background;

        /// <summary>
        /// Split-shot rig from CameraSpc. It is shown only while a split runs, and _update_split
        /// moves and turns it for Atk or Buff framing.
        /// </summary>
        private Transform trSpcCam;

        /// <summary>
        /// Camera under the split rig; its viewport rect grows from zero width as the split opens.
        /// </summary>
        private Transform trSpcCamReal;

        /// <summary>
        /// Quad behind the split owner. Its texture is picked by the owner's attribute, and its
        /// pose is blended by rateBackEnergy.
        /// </summary>
        private Transform trBackEnergy;

        /// <summary>
        /// Tilted edge piece placed between the two viewports during a split, mirrored for the
        /// enemy side.
        /// </summary>
        private Transform trClipper;

        /// <summary>
        /// Parent of all spawned unit objects; its GameObject is activated in _complete_load.
        /// </summary>
        private Transform transUnit;

        /// <summary>
        /// Realtime at the end of Start. Update waits at least 2.4 s past it before loading
        /// completes, and CompleteBattle measures timeToFinish from it.
        /// </summary>
        private float timeToStart;

        /// <summary>
        /// Realtime seconds from the end of Start to the first CompleteBattle call; later calls
        /// leave it unchanged.
        /// </summary>
        public float timeToFinish;

        /// <summary>
        /// Stays false until _complete_load; until then Update only polls the load.
        /// </summary>
        private bool ready;

        /// <summary>
        /// One slowdown slot per TimeReason from Targeting to Dev; among the active slots, the one
        /// with the smallest scale wins.
        /// </summary>
        private TimeScale[] timeScales = new TimeScale[(int)TimeReason.Max];

        /// <summary>
        /// When on, _update_time_scale multiplies the result by fTimeBoost. CompleteBattle turns it
        /// off without touching the saved preference.
        /// </summary>
        private bool bBoostOn;

        private float fTimeBoost = 2.0f;

        /// <summary>
        /// Handle of the additive background scene load begun at the end of Start. It is null until
        /// then, so Update cannot finish loading earlier.
        /// </summary>
        private AsyncOperation asyncLoad;

        //   related in Boss mode,
        [HideInInspector]
        public JFloat timeToCheckBossDmg = 0f;

        /// <summary>
        /// Boss damage accumulated in this battle. Boss dungeon reports add it to
        /// Info.m_fCurSelectedBossMyTotalDmg, while guild raid and world boss finishes send it
        /// alone. The field above is the level time of the last periodic report, and zero there
        /// switches reports off.
        /// </summary>
        [HideInInspector]
        public JFloat fBossDmg = 0f;

        //   related in Special Split
        public enum SpcSplit { Atk = 0, Buff, Max }

        /// <summary>
        /// Last unit spawned from the boss pattern. With a multi-unit pattern only the final one
        /// stays here, while listBoss holds the ones _update_moving waits on.
        /// </summary>
        [HideInInspector]
        public UnitBattle unitBoss;

        /// <summary>
        /// Split-shot banner under the GUI panel, with its main and sub labels and two sliding
        /// lines, all driven by UpdateSplitMsg.
        /// </summary>
        private UIWidget uiSplitMsg;

        private UILabel lbSplitMsg;

        private UILabel lbSplitMsgSub;

        private Transform trSplitLineUp;

        private Transform trSplitLineDn;

        //   complete in Awake()
        private FrameWorldHP[] frmWorldHP = new FrameWorldHP[9];

        /// <summary>
        /// HP frame from HelperHP0, used only for friendly units that joined from outside, via
        /// AddFriendlyHP. The array above holds nine enemy frames, WorldHP0 to WorldHP8, one per
        /// enemy slot of the window.
        /// </summary>
        private FrameWorldHP frmHelperHP = new FrameWorldHP();

        /// <summary>
        /// Lets _update_battle run its tutorial and story checks only on the first Battle frame.
        /// </summary>
        private bool bCallOnBattleStartOnce = true;

        /// <summary>
        /// Widgets faded together in _update_victory: each character slot plus the two top menus of
        /// PageBattle.
        /// </summary>
        private List<UIWidget> listWidgetToHide = new List<UIWidget>();

        /// <summary>
        /// Character slot frames created in _complete_load; CompleteBattle hides their HP gauges
        /// and clears the list.
        /// </summary>
        private List<FrameCharSlot> listUICharSlot = new List<FrameCharSlot>();

        public Texture[] tex_dissolve;

        //////////////////////////////////////////////////////////////////////////
        // Effects
        public GameObject prefab_link_effect;
        /// <summary>
        /// Added under each unit only when high shadows are off, which is the same test that
        /// disables the scene light's shadows in Start.
        /// </summary>
        public GameObject prefab_link_shaodw;
        public Shader shd_dissolve;
        public Shader shd_alpha;
        public Shader shd_solid;


        public static string last_log = "";

        /// <summary>
        /// Next uid for AddUnit. It is static, so Awake resets it, and it advances only when a unit
        /// is actually created.
        /// </summary>
        private static int next_uid = 0;
        /// <summary>
        /// Minimum seconds between this side's last hit and the next action's first hit when the
        /// action hits opponents; _pop_action raises it to 0.6 during a split owned by the same
        /// side.
        /// </summary>
        private float bestHitGap = 0.3f;
        /// <summary>
        /// Gap after the other side's last arrival or hit before this action's first hit.
        /// </summary>
        private float bestArrivalHitGap = 0.1f;
        /// <summary>
        /// Gap after the last hit landed on a unit before that unit may start its own action.
        /// </summary>
        private float bestRecoverGap = 0.2f;
        /// <summary>
        /// Blocks _pop_action. It is set while manual targeting and when the enemy front column is
        /// empty, and cleared in EndTargeting and when _update_moving returns to Battle.
        /// </summary>
        private bool stopAction = false;
        /// <summary>
        /// Actions started and still playing; the timing checks in _pop_action read only these.
        /// </summary>
        private List<Action> listActionNow = new List<Action>();
        /// <summary>
        /// Queue of normal attacks, consulted only when listActionSpc is empty.
        /// </summary>
        private List<Action> listActionNor = new List<Action>();
        /// <summary>
        /// Queue of skill and charged actions; its head takes precedence over listActionNor.
        /// </summary>
        private List<Action> listActionSpc = new List<Action>();

        //////////////////////////////////////////////////////////////////////////
        // Adjust Param by Dic Info
        [HideInInspector]
        public float rateDiffHP = 1.0f;

        /// <summary>
        /// Attack and HP multipliers taken from the dungeon, boss or tower tables in Start. Both
        /// stay 1 in PvP, and also when the dim, raid or tower lookup finds nothing.
        /// </summary>
        [HideInInspector]
        public float rateDiffAtk = 1.0f;

        //////////////////////////////////////////////////////////////////////////
        // Field
        [HideInInspector]
        public int active_x;

        /// <summary>
        /// Column where the monster groups end, six columns before the boss pattern. It is set only
        /// for adventure, dim and tower, so it stays -1 elsewhere and blockProgress reports 1.
        /// active_x, declared above, is the left column of the friendly window and only grows.
        /// </summary>
        [HideInInspector]
        public int boss_interval = -1;

        /// <summary>
        /// Set by the first CompleteBattle. Afterwards CheckFinish, boss damage reports and helper
        /// rotation stop, and timeToFinish is not measured again.
        /// </summary>
        [HideInInspector]
        public bool appreciateComplete = false;

        /// <summary>
        /// Marks that a boss dungeon's final damage report was handled, so a later CompleteBattle
        /// without a result page neither resends it nor completes.
        /// </summary>
        [HideInInspector]
        public bool reportResult = false;

        /// <summary>
        /// Result page assigned from outside this class. _update_result shows it once and clears
        /// the field, and for boss dungeons CompleteBattle completes only once it is set.
        /// </summary>
        [HideInInspector]
        public GUIPage resultPage;

        [HideInInspector]
        public string resultError = "";

        /// <summary>
        /// Battle state driven by _update_state; CompleteBattle, StartTargeting, _update_moving and
        /// _update_battle switch it.
        /// </summary>
        public StateBattle state = StateBattle.Moving;

        /// <summary>
        /// Realtime when the victory sequence began. Zero means it has not begun, or it has already
        /// handed off to the result page or the exit prompt.
        /// </summary>
        private float timeStartVictory;

        /// <summary>
        /// Living friendly units in random order, built by inserting each one at a random index.
        /// The victory camera centres on them, and they play the victory animation in this order.
        /// </summary>
        private List<UnitBattle> listVictory = new List<UnitBattle>();

        //////////////////////////////////////////////////////////////////////////
        // Adjust : LeaderSkill and Buff
        public AdjustLeaderSkill[] adjustLeaderSkill = new AdjustLeaderSkill[9];

        /// <summary>
        /// Created only when the guild buff's mode token matches the current battle; otherwise it
        /// stays null. adjustLeaderSkill above uses slot 0 for the party leader, 1 for the friend
        /// unit, 2 for the PvP enemy leader and 3 onward for extern helpers.
        /// </summary>
        public AdjustGuildBuff adjustGuildBuff;

        /// <summary>
        /// Every active buff, keyed by its uid. CalcBuff sums over it to rebuild a unit's stat, so
        /// a buff counts until it is removed from here.
        /// </summary>
        private Dictionary<int, AdjustBuff> dicBuff = new Dictionary<int, AdjustBuff>();

        /// <summary>
        /// Buffs with a positive timeLength, also held in dicBuff. _update_buff ends them after
        /// their time, and ClearAllBuff ends them all without touching dicBuff.
        /// </summary>
        private List<AdjustBuff> listBuffTimeLimit = new List<AdjustBuff>();

        //////////////////////////////////////////////////////////////////////////
        // Camera Param
        public float zoom_dist = 2.0f;

        /// <summary>
        /// Distance StartTeamFocus keeps between the resting camera point and the focus target,
        /// along the line toward the team.
        /// </summary>
        public float zoom_foucs = 4.0f;

        public float zoom_center_dist = 4.0f;

        /// <summary>
        /// Fraction of the remaining distance the camera keeps each frame while focusing: 0.9 moves
        /// it 10% of the way per frame, and the split value 0.7 moves it 30%.
        /// </summary>
        public float cam_spd_rate = 0.9f;

        public float cam_spd_rate_split = 0.7f;

        /// <summary>
        /// Seconds of the cosine ease back to the resting pose after a focus ends; the split value
        /// applies while a split is active.
        /// </summary>
        public float time_recover = 1.0f;

        public float time_recover_split = 0.25f;

        /// <summary>
        /// Default shake amplitude; Shake(bool) gives it a sign to pick the direction.
        /// </summary>
        public float shake_power = 0.3f;

        /// <summary>
        /// Resting camera y (the x field) and z (the y field); the camera's x follows posCam.
        /// </summary>
        public Vector2 basic_pos = new Vector2(9.0f, -17.0f);

        /// <summary>
        /// Lazily built table from an active slot index to (column offset, row). Index i maps to
        /// offset 2 - i/3 and row i%3, so slots 0-2 are the front column. Example: index 4 gives
        /// offset 1, row 1.
        /// </summary>
        private static int[,] preset_idx = null;

        /// <summary>
        /// Camera x, eased toward posBest = active_x + 3.5, which is the midpoint between the
        /// friendly window's start and the enemy window's end.
        /// </summary>
        private float posCam = 3.5f;

        private float posBest = 3.5f;

        /// <summary>
        /// Realtime when the camera starts returning to rest. It is float.MaxValue while a focus
        /// holds the camera, so the recover branch stays off.
        /// </summary>
        private float timeRecoverZoom;

        /// <summary>
        /// End of the return ease; zero means it has not yet been computed for the current
        /// recovery.
        /// </summary>
        private float timeRecoverEnd;

        public float cam_auto_move_speed = 0.5f;

        /// <summary>
        /// False until the first camera update copies the camera's local position into prevCam.
        /// </summary>
        private bool valide_prev_cam;

        /// <summary>
        /// Focus point the camera chases while not recovering.
        /// </summary>
        private Vector3 targetZoom;

        /// <summary>
        /// Camera position when the current recovery started, used as the start of the ease.
        /// </summary>
        private Vector3 recoverZoom;

        /// <summary>
        /// Camera position without shake, carried between frames so that shake offsets never
        /// accumulate.
        /// </summary>
        private Vector3 prevCam;

        /// <summary>
        /// Level time when the solid backdrop ends; zero means no back-off is running.
        /// </summary>
        private float timeToBackOff;

        /// <summary>
        /// Current x shake offset. shake_target is where it is heading, and the target flips and
        /// halves on each arrival.
        /// </summary>
        private float shake = 0.0f;

        private float shake_target = 0.0f;

        private bool down;

        private float posDown = 0.0f;

        /// <summary>
        /// Centroid of listVictory. A y of 0 flags that _victory_cam has not yet computed it, which
        /// is why _start_victory_event resets y to 0.
        /// </summary>
        private Vector3 centerVictory;

        /// <summary>
        /// Camera rotation when the victory shot began, used as the start of the rotation blend.
        /// </summary>
        private Quaternion prevCamRot = Quaternion.identity;

        /// <summary>
        /// Victory camera timing, all in real seconds: blend in over timeBlendCamVic, spin up to
        /// spdMaxCamVic degrees per second by timeMaxSpdCamVic, ease toward spdMinCamVic by
        /// timeMinSpdCamVic, and tilt upward over timeToLookUp.
        /// </summary>
        public float timeBlendCamVic = 0.35f;

        public float timeMaxSpdCamVic = 1.0f;

        public float timeMinSpdCamVic = 10.0f;

        public float timeToLookUp = 5.0f;

        public float spdMaxCamVic = 360.0f;

        public float spdMinCamVic = 240.0f;

        /// <summary>
        /// Accumulated victory orbit angle, in degrees.
        /// </summary>
        private float camRotVic = 0.0f;

        /// <summary>
        /// A queued split may cut into an active one from gap_spc_start seconds before its first
        /// hit, and a split ends gap_spc_end after its last hit.
        /// </summary>
        public float gap_spc_start = 0.5f;

        public float gap_spc_end = 0.3f;

        /// <summary>
        /// Kind of the current split; PopSplit may turn Atk into Buff.
        /// </summary>
        private SpcSplit spcSplit = SpcSplit.Buff;

        /// <summary>
        /// Unit whose skill opened the current split; _pop_action widens the hit gap for actions on
        /// its side.
        /// </summary>
        public UnitBattle ownerSplit;

        /// <summary>
        /// True while the current split is closing; PopSplit will not continue into a queued split
        /// then.
        /// </summary>
        private bool outSplit = false;

        /// <summary>
        /// True for the first split frame only, so the split camera snaps to its pose instead of
        /// easing.
        /// </summary>
        private bool setSplitCam = false;

        /// <summary>
        /// Realtime when the current split began. Zero means no split is running, and many checks
        /// rely on that.
        /// </summary>
        public float timeToSplit;

        /// <summary>
        /// Level time base for the viewport and banner animation. It is moved back 0.5 s when one
        /// split continues another, so the viewport stays open.
        /// </summary>
        private float timeToSplitRect = 0.0f;

        /// <summary>
        /// Level time at which _update_split starts fading the split out.
        /// </summary>
        private float timeToSplitEnd = 0.0f;

        /// <summary>
        /// Orbit angle, in radians, for Buff splits.
        /// </summary>
        private float angleSplitBuff = 0.0f;

        /// <summary>
        /// Blend of the energy quad's pose, from the Atk pose (0) to the Buff pose (1).
        /// </summary>
        private float rateBackEnergy = 0.0f;

        /// <summary>
        /// Point the Atk split camera looks at: the average target position, raised by target
        /// height.
        /// </summary>
        private Vector3 tarSplit = Vector3.zero;

        /// <summary>
        /// Queued split requests in push order; PopSplit takes the head.
        /// </summary>
        private List<SpecialSplit> listSplit = new List<SpecialSplit>();

        /// <summary>
        /// Units moved to layer 11 for the split camera; EndSplit returns each to layer 0.
        /// </summary>
        private List<UnitBattle> listSpcUnit = new List<UnitBattle>();

        //////////////////////////////////////////////////////////////////////////
        // Font Color
        private static string[] text_charge = { "DOUBLE CHARGE", "TRIPLE CHARGE", "EXTREAM CHARGE", "MAX CHARGE" };

        //////////////////////////////////////////////////////////////////////////
        // GUI Helper

        private bool show_charge_power = false;

        /// <summary>
        /// Charge percent the banner counts up to from 100. show_charge_power, declared above, is
        /// set when the banner has no message text.
        /// </summary>
        private int powerToShow = 100;

        /// <summary>
        /// Horizontal offset of the banner lines. StartSplitMsg sets it to 500, and UpdateSplitMsg
        /// eases it toward 0 or -500.
        /// </summary>
        private float splitMsgLine = 300;

        /// <summary>
        /// Atk split camera angles and offsets; rotY and posOffset are reached from rotYStart and
        /// posOffsetStart over the first third of a second.
        /// </summary>
        public float rotX = 20.0f;

        public float rotY = -18.0f;

        public float rotZ = -20.0f;

        public Vector3 posOffset = new Vector3(0, 0, 0.5f);

        /// <summary>
        /// Offset added per unit of closeness when the owner is within 3 units of the target point,
        /// scaled by rateDist.
        /// </summary>
        private Vector3 v_scroll_rate = new Vector3(0.5f, -0.5f, -0.5f);

        private float rotY_by_dist = 10.0f;

        private float rotYStart = -15.0f;

        private Vector3 posOffsetStart = new Vector3(0.5f, -0.3f, 0.0f);

        /// <summary>
        /// Buff split camera settings: height added to the owner's, orbit radius between distMinCam
        /// and distMaxCam, and yaw between rotYMaxCam and rotYCam as the orbit radius changes.
        /// </summary>
        private float heightPlus = -1.1f;

        private float distMinCam = 1.6f;

        private float distMaxCam = 2.5f;

        private float rotXCam = -10.0f;

        private float rotYCam = -75.0f;

        private float rotZCam = -15.0f;

        private float rotYMaxCam = -65.0f;

        //////////////////////////////////////////////////////////////////////////
        // Manual Targeting
        private StateSkill skillTargeting = null;

        /// <summary>
        /// Targeting button, created by StartTargeting and destroyed by EndTargeting;
        /// _update_targeting moves it to the aimed point.
        /// </summary>
        private GameObject uiTargeting;

        /// <summary>
        /// Side being targeted; true means the left (friendly) window.
        /// </summary>
        private bool leftTargeting;

        /// <summary>
        /// Mean world offset of the skill's target pattern, so the aim marker sits at the pattern's
        /// centre instead of at its anchor cell.
        /// </summary>
        private Vector3 centerTargeting;

        /// <summary>
        /// Centre of the chosen pattern, where the button rests when the pointer is not driving it.
        /// </summary>
        private Vector3 posBestTargeting;

        /// <summary>
        /// Level time when manual targeting began, which drives the ramp of the time scale down.
        /// </summary>
        private float timeToStartTargeting;

        /// <summary>
        /// Realtime when manual targeting began, used for the 12 s timeout.
        /// </summary>
        private float realtimeToStartTargeting = 0.0f;

        /// <summary>
        /// Effect uids of the nine area markers, removed in EndTargeting.
        /// </summary>
        private List<int> listEffTarStatic = new List<int>();

        /// <summary>
        /// Effect uids of the current pattern markers, replaced on each target change.
        /// </summary>
        private List<int> listEffTarDynamic = new List<int>();

        /// <summary>
        /// Chosen active slot 0-8, or -1 before a choice is made.
        /// </summary>
        [HideInInspector]
        public int targetManual;

        /// <summary>
        /// When true, the pointer drives the target each frame and the 12 s timeout no longer
        /// applies; this class only resets it.
        /// </summary>
        [HideInInspector]
        public bool pushTargeting;

        //////////////////////////////////////////////////////////////////////////
        // Utility
        public bool bStopUpdate = false;

        private int cntFrame = 0;

        private float timeToCheckFrm = 0.0f;

        private float fps;

        private bool slowed = false;

        /// <summary>
        /// Seconds between periodic boss damage reports.
        /// </summary>
        private float timeToCheckSection = 10.0f;

        //////////////////////////////////////////////////////////////////////////
        // Effect Adjust
        private int idxUnitVictory = 0;

        /// <summary>
        /// Victory slowdown: the time scale falls linearly to a 0.04 floor over timeSlowd real
        /// seconds, and each victory animation starts timeGap later than the previous one.
        /// </summary>
        public float timeSlowd = 2.5f;

        public float timeGap = 0.1f;

        /// <summary>
        /// Alpha of listWidgetToHide during victory; once it reaches 0 the fade stops updating.
        /// </summary>
        public float alphaHide = 1.0f;

        /// <summary>
        /// Cycles 0, 1, 2 to vary victory voice clips. It is static, so it carries over from one
        /// battle to the next.
        /// </summary>
        private static int idx_sound_victory = 0;

        //////////////////////////////////////////////////////////////////////////
        // Temp (might be revised)

        public float blockProgress
        {
            // Fraction of the way from column 0 to boss_interval - 5, capped at 1. Example:
            // boss_interval 25 and active_x 10 give 10 / 20 = 0.5. The float divisor keeps the
            // division from truncating.
            get
            {
                // Any boss_interval of 5 or less counts as complete, including the -1 default
                // outside adventure, dim and tower. This also avoids dividing by zero or by a
                // negative number.
                if(boss_interval <= 5.0f)
                {
                    return 1.0f; // dummy
                }

                return Mathf.Min(1.0f, active_x / (boss_interval - 5.0f));
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Mono

        private void Awake()
        {
            Debug.Log("World Created");

            // Event handlers are registered before anything else so that animation keys fired by
            // units route into this world; _destroy_event undoes this in OnDestroy.
            _init_event();

            // The children Unit, Camera and CameraSpc, plus CameraSpc's RealCamera, BackEnergy and
            // Clipper, must exist. FindChild returns null otherwise, and the member accesses that
            // follow would throw.
            transUnit = transform.FindChild("Unit");
            cam = transform.FindChild("Camera").camera;
            trSpcCam = transform.FindChild("CameraSpc");
            trSpcCamReal = trSpcCam.FindChild("RealCamera");
            trBackEnergy = trSpcCam.FindChild("BackEnergy");
            trClipper = trSpcCam.FindChild("Clipper");

            EffManager.single.SetCamera(cam.transform);

            // Starts at Targeting because None is -1 and has no slot.
            for(TimeReason i = TimeReason.Targeting; i != TimeReason.Max; i++)
            {
                timeScales[(int)i].timeToAdjust = 0.0f;
                timeScales[(int)i].timeScale = 1.0f;
            }

            Transform trPanel = GUIMgr.single.GetPanel().transform;

            // Nine enemy HP frames, matching the nine enemy slots of the active window.
            for (int i = 0; i < 9; ++i)
            {
                frmWorldHP[i] = Any.GetChild<FrameWorldHP>(trPanel, "WorldHP" + i);
            }

            frmHelperHP = Any.GetChild<FrameWorldHP>(trPanel, "HelperHP0");


            uiSplitMsg = Any.GetChild<UIWidget>(trPanel, "SplitMsg");
            lbSplitMsg = Any.GetChild<UILabel>(uiSplitMsg.transform, "Label");
            lbSplitMsgSub = Any.GetChild<UILabel>(uiSplitMsg.transform, "LabelSub");
            trSplitLineUp = uiSplitMsg.transform.FindChild("LineUp");
            trSplitLineDn = uiSplitMsg.transform.FindChild("LineDown");

            next_uid = 0;
        }

        private void OnDestroy()
        {
            // Restores the global time scale, which this class changes during targeting, slowdowns
            // and boost, so the next scene does not inherit it.
            Time.timeScale = 1.0f;
            _destroy_event();
            _instance = null;
        }

        /// <summary>
        /// Runs as a coroutine. Each unit spawn yields once, spreading instantiation over frames
        /// while the waiting popup is shown. All units are placed before the background load starts
        /// at the end.
        /// </summary>
        IEnumerator Start()
        {
            SceneSys.JPage.obj.OpenPopup("PopupWaitingTips");

            if (!Any.IsHighShadow())
            {
                Light lt = transform.FindChild("Light").light;
                lt.shadows = LightShadows.None;
            }

            // Starts with a 128-column grid as working room. PvE shrinks it to the occupied
            // columns in _optimize_block, and PvP lowers width to 8 while keeping the array.
            width = 128;
            block = new UnitBattle[width, 3];

            //////////////////////////////////////////////////////////////////////////
            JAccountInfo jAccount = Info.jAccountInfo;

            // Slots of the selected party. Each is resolved to account data and dictionary data,
            // and missing entries are skipped.
            Dictionary<long, JUnitDequeInfo> dictSelDeque = jAccount.m_dictDequeUnit[Info.m_byteSelectedParty];
            foreach (var jInfo in dictSelDeque)
            {
                JUnitInfo jUnitInfo;

                if (!Info.UnitGetInfo(jInfo.Value.m_nUnitUID, out jUnitInfo))
                {
                    Debug.LogError("can not found unit id '" + jInfo.Value.m_nUnitUID + "'");
                    continue;
                }

                JDictUnitInfo jDictUnitInfo = DictUnity.single.InfoUnit.GetUnitInfo(jUnitInfo.m_sUnitID);

                if (jDictUnitInfo == null)
                {
                    continue;
                }
                
                int y = (int)((float)jInfo.Value.m_byUnitPosition / 3.0f);   // 소수점 버림
                // The position byte counts across three columns per row: y = pos / 3 is the row
                // and pos - 3y the column. x then moves left by fillWidth - 1, so a wide unit
                // extends right from x. Example: pos 7 with fillWidth 2 gives y 2, column 1 and x
                // 0, covering columns 0-1.
                int x = jInfo.Value.m_byUnitPosition - y * 3 - (jDictUnitInfo.fillWidth - 1);

                AddUnit(jUnitInfo, jDictUnitInfo, null, x, y, true, false);

                yield return new WaitForSeconds(0.0f);
            }

            // Helpers are spawned only outside PvP.
            if(!Info.is_pvp)
            {
                if(Info.m_jCollegeUnit != null && Info.m_jCollegeUnit.m_nUnitUID != -1)
                {
                    // A friend (college) unit joins only adventure and dim dungeons. It is spawned
                    // at column 3, row 1 with joinFromExtern, so AddUnit keeps it off the grid
                    // until AddFriendHelper places it.
                    if(Info.m_eCurDunType == JDict.EDunType.eDunAdv || Info.m_eCurDunType == JDict.EDunType.eDunDim)
                    {
                        JUnitInfo jCollegeInfo;
                        Info.m_jCollegeUnit.GetUnitInfo(out jCollegeInfo);

                        if(jCollegeInfo.m_sUnitID != -1)
                        {
                            JDictUnitInfo jDictCollege = JData.Unit.GetUnitInfo(jCollegeInfo.m_sUnitID);

                            if(jDictCollege != null)
                            {
                                AddUnit(jCollegeInfo, jDictCollege, null, 3, 1, true, true);
                            }
                        }
                    }
                }

                if(Info.m_listExternCollegeUnit != null && Info.m_listExternCollegeUnit.Count > 0)
                {
                    // For guild raid and world boss, every extern helper spawns at the same column
                    // 3, row 1. None of them collides with the others because extern units are not
                    // written into block.
                    if(Info.m_eCurDunType == EDunType.eDunGuildRaid || Info.m_eCurDunType == EDunType.eDunWorldBoss)
                    {
                        for(int i = 0; i < Info.m_listExternCollegeUnit.Count; ++i)
                        {
                            JUnitInfo jCollegeInfo;
                            Info.m_listExternCollegeUnit[i].GetUnitInfo(out jCollegeInfo);

                            if(jCollegeInfo.m_sUnitID != -1)
                            {
                                JDictUnitInfo jDictCollege = JData.Unit.GetUnitInfo(jCollegeInfo.m_sUnitID);

                                if(jDictCollege != null)
                                {
                                    AddUnit(jCollegeInfo, jDictCollege, null, 3, 1, true, true);
                                }
                            }
                        }

                        // Places the first helper right away, with first_join set so it starts off
                        // to the left instead of tagging in.
                        AddExternHelper(true, false);
                    }
                }
            }

            // Index into maps and music, 0 to 5; the value 5 stays when no rule below picks
            // another.
            int enviroment = 5;

            if (Info.is_pvp)
            {
                // PvP uses an eight-column field, with friendly columns 0-2 and enemy columns 5-7,
                // and no advancing.
                width = 8;

                int[] numAttrs = new int[6];

                foreach (var jInfo in Info.m_dicPVPEnemyUnitList)
                {
                    JUnitInfo jUnitInfo = new JUnitInfo();
                    jInfo.Value.GetUnitInfo(out jUnitInfo);

                    JDictUnitInfo jDictUnitInfo = JData.Unit.GetUnitInfo(jInfo.Value.m_sUnitID);

                    if (null == jDictUnitInfo)
                    {
                        continue;
                    }

                    int y = (int)((float)jInfo.Value.m_byUnitPosition / 3.0f);   // 소수점 버림
                    // Enemy columns are mirrored: column 0 of the enemy layout becomes x 7, and
                    // column 2 becomes x 5. x is the enemy's front column, so AddUnit extends wide
                    // units toward lower x.
                    int x = 7 - (jInfo.Value.m_byUnitPosition - y * 3);

                    AddUnit(jUnitInfo, jDictUnitInfo, null, x, y, false, false);

                    int attr = (int)jDictUnitInfo.m_eAttribute;
                    // Counts attributes 0-5 among the enemy units to choose the environment.
                    if (-1 < attr && attr < 6)
                    {
                        ++numAttrs[attr];
                    }

                    yield return new WaitForSeconds(0.0f);
                }

                // Picks the most frequent attribute; because the comparison is strict, a tie keeps
                // the lower index. Example: counts {0,2,2,0,1,0} pick 1. If every count is 0, the
                // value 5 stays.
                int last_size = 0;
                for (int i = 0; i < 6; ++i)
                {
                    if (last_size < numAttrs[i])
                    {
                        enviroment = i;
                        last_size = numAttrs[i];
                    }
                }
            }
            else
            {
                //////////////////////////////////////////////////////////////////////////
                // 원정대
                short sSelDunID = -1;
                short sBossID = -1;

                // Column where the next monster group starts; enemy placement may not begin before
                // column 5.
                int posPush = 5;

                // Resolves the dungeon id, the boss id where one applies, and the attack and HP
                // multipliers for the current mode.
                switch (Info.m_eCurDunType)
                {
                    case EDunType.eDunAdv:
                        {
                            sSelDunID = Info.m_sCurSelectedDunID;

                            JDictDunLvInfo infoDiff = JData.Dungeon.GetDunLvInfo(sSelDunID, Info.m_eCurSelectedDunDiff);
                            rateDiffAtk = infoDiff.m_fAtkRate;
                            rateDiffHP = infoDiff.m_fHPRate;
                        }
                        break;

                    case EDunType.eDunBoss:
                        {
                            sSelDunID = Info.m_sCurSelectedBossDunID;

                            JBossListInfo infoBoss = Info.m_dicBossList[Info.m_nCurSelectedBossUID];
                            sBossID = infoBoss.m_sMonsterID;

                            byte byBossLv = infoBoss.m_byBossLv;
                            JDictBossInfo infoDictBoss = JData.Boss.m_dictBossInfo[byBossLv];

                            // Awakened bosses use their own pair of rates from the same boss-level
                            // entry.
                            rateDiffAtk = infoBoss.m_bAwakening ? infoDictBoss.m_fAwaAtkRate : infoDictBoss.m_fAtkRate;
                            rateDiffHP = infoBoss.m_bAwakening ? infoDictBoss.m_fAwaHPRate : infoDictBoss.m_fHPRate;
                        }
                        break;
                    case EDunType.eDunDim:
                        {
                            sSelDunID = Info.m_sCurSelectedWeeklyDunID;

                            JDictDunLvInfo infoDiff = JData.Dungeon.GetDunLvInfo(sSelDunID, Info.m_eCurSelectedDunDiff);

                            if(infoDiff != null)
                            {
                                rateDiffAtk = infoDiff.m_fAtkRate;
                                rateDiffHP = infoDiff.m_fHPRate;
                            }
                        }
                        break;
                    case EDunType.eDunGuildRaid:
                    case EDunType.eDunWorldBoss:
                        {
                            // Guild raid and world boss have one dungeon id per mode, read at easy
                            // level; the boss comes from Info.sExternBossID.
                            sSelDunID = JData.Dungeon.GetDunID(Info.m_eCurDunType);

                            JDictDunLvInfo infoDiff = JData.Dungeon.GetDunLvInfo(sSelDunID, EDunLv.eDUN_EASY);
                            sBossID = Info.sExternBossID;

                            if (infoDiff != null)
                            {
                                rateDiffAtk = infoDiff.m_fAtkRate;
                                rateDiffHP = infoDiff.m_fHPRate;
                            }
                        }
                        break;
                    case EDunType.eDunTower:
                        {
                            sSelDunID = Info.m_sCurTowerFloor;

                            JDictTowerDungeonInfo infoTower;

                            if (JData.Dungeon.GetTowerDungeon(Info.m_sCurTowerFloor, out infoTower))
                            {
                                sBossID = infoTower.m_sBossID;

                                rateDiffAtk = infoTower.m_fAtkRate;
                                rateDiffHP = infoTower.m_fHPRate;
                            }
                        }
                        break;
                }

                //////////////////////////////////////////////////////////////////////////
                // Set Enviroment
                if(Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid || Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
                {
                    // The environment follows the boss's attribute in guild raid and world boss,
                    // the tower floor's background attribute in tower, and the dungeon's attribute
                    // otherwise.
                    JDictMonsterInfo infoMon = JData.GetMonster(sBossID);

                    if (infoMon != null)
                    {
                        enviroment = (int)infoMon.m_eMonAttribute;
                    }
                }
                else if(Info.m_eCurDunType == JDict.EDunType.eDunTower)
                {
                    JDictTowerDungeonInfo infoTower;

                    if(JData.Dungeon.GetTowerDungeon(sSelDunID, out infoTower))
                    {
                        enviroment = (int)infoTower.m_eBgAttr;
                    }
                }
                else
                {
                    JDictDungeonInfo infoDungeon;
                    JData.DungeonList.TryGetValue(sSelDunID, out infoDungeon);

                    if (infoDungeon != null)
                    {
                        enviroment = (int)infoDungeon.eAttr;
                    }
                }

                //////////////////////////////////////////////////////////////////////////
                // Spawn Monster

                if (Info.m_eCurDunType == JDict.EDunType.eDunAdv || Info.m_eCurDunType == JDict.EDunType.eDunDim || Info.m_eCurDunType == JDict.EDunType.eDunTower)
                {
                    // Adventure, dim and tower spawn three monster groups in sequence, each from a
                    // random pattern with a random monster per pattern cell.
                    string strMonGroupID = JData.Dungeon.GetMonsterGroupID(Info.m_eCurDunType, sSelDunID);

                    for (int i = 0; i < 3; ++i)
                    {
                        List<JDictMonRanPattern> listRanPatt;

                        JData.Dungeon.GetJacoPattern(Info.m_eCurDunType, UnityEngine.Random.Range(0, 0x10000), sSelDunID, out listRanPatt);
                        if (listRanPatt.Count == 0)
                        {
                            Debug.LogError("Cannot Get monster Pattern.");
                        }

                        // Sorting by x, then z, makes listRanPatt[0] the pattern's leftmost cell,
                        // which the first-group shift below relies on.
                        listRanPatt.Sort(delegate (JDictMonRanPattern p1, JDictMonRanPattern p2)
                        {
                            if (p1.x < p2.x) return -1;
                            if (p1.x > p2.x) return 1;

                            if (p1.z < p2.z) return -1;
                            if (p1.z > p2.z) return 1;

                            return 0;
                        });

                        if (posPush == 5)
                        {
                            // While posPush still holds its starting 5, the group is shifted so
                            // its leftmost cell lands on column 5. Example: a leftmost x of 2
                            // makes posPush 3, so that cell sits at 3 + 2 = 5. An x below 0 shifts
                            // nothing.
                            posPush -= (Mathf.Max(0, listRanPatt[0].x));
                        }

                        foreach (JDictMonRanPattern jPattern in listRanPatt)
                        {
                            short idMonster = JData.Monster.GetRndMonster(UnityEngine.Random.Range(0, 0x10000), strMonGroupID);

                            if(idMonster == -1)
                            {
                                Debug.LogError("Can not found monster in Group");
                                continue;
                            }

                            JDictMonsterInfo infoMon = JData.GetMonster(idMonster);
                            // Adds fillWidth - 1 because x names the enemy's front column; the
                            // rear column, x + 1 - fillWidth, then lands on posPush + pattern x.
                            // Example: posPush 5, pattern x 0 and fillWidth 2 give x 6, covering
                            // columns 5-6.
                            int x = posPush + jPattern.x + (infoMon.fillWidth - 1);
                            int z = jPattern.z;

                            // Moves z into the three rows and x rightward past occupied cells
                            // before placing, so AddUnit's duplicate check does not reject the
                            // monster.
                            duplicate_enemy_proofreading(infoMon, ref x, ref z);
                            AddUnit(null, null, infoMon, x, z, false, false);

                            yield return new WaitForSeconds(0.0f);
                        }

                        // The next group starts at the first empty column after everything placed
                        // so far, so groups never overlap.
                        posPush = _get_fresh_pos();
                    }

                    // boss_interval records where the groups end; six empty columns separate them
                    // from the boss pattern.
                    boss_interval = posPush;
                    posPush += 6;
                }

                //////////////////////////////////////////////////////////////////////////
                // Spawn Boss

                //////////////////////////////////////////////////////////////////////////
                // Spawn By Boss Table
                List<JDictMonBossPattern> listBossPatt;

                // Every mode places its boss pattern here, including boss, guild raid and world
                // boss, which skip the monster groups.
                JData.Dungeon.GetBossPattern(Info.m_eCurDunType, sSelDunID, out listBossPatt);
                if (listBossPatt.Count == 0)
                {
                    Debug.LogError("Cannot set boss Pattern");
                }

                listBossPatt.Sort(delegate (JDictMonBossPattern p1, JDictMonBossPattern p2)
                {
                    if (p1.x < p2.x) return -1;
                    if (p1.x > p2.x) return 1;

                    if (p1.z < p2.z) return -1;
                    if (p1.z > p2.z) return 1;

                    return 0;
                });

                // Without monster groups posPush is still 5, so the boss pattern is shifted to
                // start at column 5 in the same way.
                if(posPush == 5)
                {
                    posPush -= (Mathf.Max(0, listBossPatt[0].x));
                }

                foreach (JDictMonBossPattern jPattern in listBossPatt)
                {
                    short idMonster = -1;

                    // Adventure, dim and tower take each cell's monster id from the pattern, while
                    // the boss modes put their single boss id in every cell.
                    if(Info.m_eCurDunType == JDict.EDunType.eDunAdv || Info.m_eCurDunType == JDict.EDunType.eDunDim || Info.m_eCurDunType == JDict.EDunType.eDunTower)
                    {
                        idMonster = jPattern.m_sMonID;
                    }
                    else if(Info.m_eCurDunType == JDict.EDunType.eDunBoss || Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid || Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
                    {
                        // 보스 던전 몬스터 하드코딩
                        idMonster = sBossID;
                    }

                    if (idMonster == -1)
                    {
                        Debug.LogError("Can not found boss id");
                        continue;
                    }

                    JDictMonsterInfo infoMon = JData.GetMonster(idMonster);
                    int x = posPush + jPattern.x + (infoMon.fillWidth - 1);
                    int z = jPattern.z;

                    duplicate_enemy_proofreading(infoMon, ref x, ref z);
                    // unitBoss ends up holding the last unit of the pattern.
                    unitBoss = AddUnit(null, null, infoMon, x, z, false, false);
                    
                    // Marking the gauge as already created keeps AddWorldHP from giving raid and
                    // world bosses a floating HP frame.
                    if(Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid || Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
                    {
                        unitBoss.uiGaugeCreated = true;
                    }

                    //////////////////////////////////////////////////////////////////////////
                    // 몬스터 ID 끝자리가 0이 아니면 보스 목록에 담는다
                    if (infoMon.m_sMonID % 10 > 0)
                    {
                        // _update_moving waits while any unit in this list plays its Show
                        // animation. Example: id 1203 is added, and id 1200 is not.
                        listBoss.Add(unitBoss);
                    }

                    yield return new WaitForSeconds(0.0f);
                }

                //////////////////////////////////////////////////////////////////////////
                // Optimize
                _optimize_block();
            }

            /////////////////////////////////////////////////////////////////////////
            // 리더 스킬
            {
                // Leader skills go into adjustLeaderSkill by slot: 0 for the party leader, 1 for
                // the friend unit, 2 for the PvP enemy leader (or null), and 3 onward for the
                // extern helpers.
                long uidLeader = Info.GetLeaderUID(Info.m_byteSelectedParty);
                JUnitInfo infoLeader; Info.UnitGetInfo(uidLeader, out infoLeader);
                short idUnit = infoLeader.m_sUnitID;
                JDictUnitInfo infoDictLeader = JData.GetUnitInfo(idUnit);

                adjustLeaderSkill[0] = new AdjustLeaderSkill(JData.GetLeaderSkillInfo(infoLeader.m_sLeaderSkillID), infoDictLeader.m_eAttribute, true);

                if (Info.m_jCollegeUnit != null && Info.m_jCollegeUnit.m_sUnitID != -1)
                {
                    short idFriendUnit = Info.m_jCollegeUnit.m_sUnitID;
                    JDictUnitInfo infoDictFriendLeader = JData.GetUnitInfo(idFriendUnit);

                    // Read before Info.m_jCollegeUnit is cleared at the end of Start.
                    adjustLeaderSkill[1] = new AdjustLeaderSkill(JData.GetLeaderSkillInfo(Info.m_jCollegeUnit.m_sLeaderSkillID), infoDictFriendLeader.m_eAttribute, true);
                }

                if (Info.is_pvp)
                {
                    short sEnemyLeaderID = -1;
                    short sEnemyLeaderSkillID = -1;

                    // If several enemy units are flagged as leader, the last one enumerated wins.
                    foreach (var pair in Info.m_dicPVPEnemyUnitList)
                    {
                        if (pair.Value.m_bLeader)
                        {
                            sEnemyLeaderID = pair.Value.m_sUnitID;
                            sEnemyLeaderSkillID = pair.Value.m_sLeaderSkillID;
                        }
                    }

                    if (sEnemyLeaderID == -1)
                        Debug.LogError("Enemy has not LeaderUnit!");

                    JDictUnitInfo jDictEnemyLeader = JData.Unit.GetUnitInfo(sEnemyLeaderID);

                    adjustLeaderSkill[2] = new AdjustLeaderSkill(JData.GetLeaderSkillInfo(sEnemyLeaderSkillID), jDictEnemyLeader.m_eAttribute, false);
                }
                else
                {
                    adjustLeaderSkill[2] = null;
                }

                if(Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid || Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
                {
                    // Slots 3 + i are filled up to the mode's maximum user count, and slots with
                    // no matching extern helper are set to null.
                    int maxUserCnt = 0;

                    if(Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid)
                    {
                        maxUserCnt = JData.Statics.m_byGuildRaidJoinMaxUser;
                    }
                    else if(Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
                    {
                        maxUserCnt = JData.Statics.m_byWorldBossJoinMaxUser;
                    }

                    for(int i = 0; i < maxUserCnt; ++i)
                    {
                        if(i >= Info.m_listExternCollegeUnit.Count)
                        {
                            adjustLeaderSkill[3 + i] = null;
                        }
                        else
                        {
                            short idExternUnit = Info.m_listExternCollegeUnit[i].m_sUnitID;
                            JDictUnitInfo infoDictExternLeader = JData.GetUnitInfo(idExternUnit);

                            adjustLeaderSkill[3 + i] = new AdjustLeaderSkill(JData.GetLeaderSkillInfo(Info.m_listExternCollegeUnit[i].m_sLeaderSkillID), infoDictExternLeader.m_eAttribute, true);
                        }
                    }
                }

                // The guild buff applies only in modes matching the second token of its id when
                // split on '_'. adv covers adventure and dim, pvp covers PvP, gr covers guild raid
                // and wb covers world boss; any other token leaves adjustGuildBuff unset.
                if (Info.bJoinGuild && Info.bGuildBuffEnable && Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID.Length > 0)
                {
                    bool bAdjust = false;
                    string strBuffID = Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID;

                    char[] separator = { '_' };         
                    string[] part = strBuffID.Split(separator);

                    switch(part[1]) // adv, pvp, gr, wb
                    {
                        case "adv":
                            bAdjust = ((Info.m_eCurDunType == JDict.EDunType.eDunAdv) || (Info.m_eCurDunType == JDict.EDunType.eDunDim));
                            break;
                        
                        case "pvp":
                            bAdjust = Info.is_pvp;
                            break;

                        case "gr":
                            bAdjust = (Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid);
                            break;

                        case "wb":
                            bAdjust = (Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss);
                            break;
                    }

                    if(bAdjust == true)
                    {
                        adjustGuildBuff = new AdjustGuildBuff(strBuffID);
                    }
                }
            }

            // Both arrays are indexed by the environment 0-5; PvP always plays the PVP track.
            string[] maps = new string[] { "DataBackR", "DataBackB", "DataBackG", "DataBackW", "DataBackD", "DataBackN" };
            MusicContainer.MusicName[] music = new MusicContainer.MusicName[] { MusicContainer.MusicName.FirstTrip, MusicContainer.MusicName.ForestBattle, MusicContainer.MusicName.SweetSmile, MusicContainer.MusicName.Advance, MusicContainer.MusicName.CasualShoes, MusicContainer.MusicName.WinterGames };
            MusicContainer.MusicName musicToPlay = Info.is_pvp ? MusicContainer.MusicName.PVP : music[enviroment];

            MusicContainer.single.Play(musicToPlay);

            // The background scene loads additively. Update waits for progress 1 and for at least
            // 2.4 s from timeToStart before finishing the load.
            asyncLoad = Application.LoadLevelAdditiveAsync(maps[enviroment]);
            timeToStart = Time.realtimeSinceStartup;

            // Both timers start here, so the first boss report and the first helper rotation come
            // a full interval after this point.
            timeToCheckBossDmg = Time.timeSinceLevelLoad;
            timeToCheckExternHelper = Time.timeSinceLevelLoad;

            // Clears the one-battle selections in Info once everything above that reads them has
            // run.
            Info.m_jCollegeUnit = null;
            Info._selectPVEFriendAccountUID = -1;
        }

        /// <summary>
        /// Shrinks the grid to the columns in use. _get_fresh_pos returns the column after the last
        /// occupied one, which becomes the new width, and columns 0 to width-1 are copied. Example:
        /// a last occupied column of 40 gives width 41. Runs only in PvE, after all spawning.
        /// </summary>
        private void _optimize_block()
        {
            width = _get_fresh_pos();

            UnitBattle[,] blockTemp = new UnitBattle[width, 3];

            for (int xx = 0; xx < width; xx++)
            {
                blockTemp[xx, 0] = block[xx, 0];
                blockTemp[xx, 1] = block[xx, 1];
                blockTemp[xx, 2] = block[xx, 2];
            }

            block = blockTemp;
        }

        /// <summary>
        /// Boss 연출, 컷신 연출, Arrival 을 체크 하기 위한 함수.
        /// </summary>
        /// <param name="xStart"></param>
        /// <returns></returns>
        private bool ExistFarEnemy(int xStart)
        {
            // Counts any unit, friendly or enemy, at or beyond xStart that is not Zombie or Die.
            // _update_battle uses it to decide whether there is anything left to advance toward.
            for (int xx = xStart; xx < width; ++xx)
            {
                for (int zz = 0; zz < 3; ++zz)
                {
                    UnitBattle unit = block[xx, zz];
                    if (null == unit) continue;

                    //////////////////////////////////////////////////////////////////////////
                    // 컷신, Boss 등장 연출시 다른 몬스터가 동작하고 있다면 사망 연출일 것이다.
                    if (unit.state == UnitBattle.State.Zombie || unit.state == UnitBattle.State.Die)
                    {
                        continue;
                    }
                    return true;
                }
            }
            return false;
        }

        private int _get_fresh_pos()
        {
            // Scans from the second-to-last column toward column 5 and stops at the first column
            // with any occupied row. The result is the column just after that one, and it is never
            // below 5. Example: width 128 with a last occupied column of 40 returns 41.
            int xFresh = width - 1;

            // NOTE: 무조건 5 이상의 값을 받으므로 하드코딩
            for (int xx = width - 2; xx > 4; --xx)
            {
                if (block[xx, 0] == null && block[xx, 1] == null && block[xx, 2] == null)
                {
                    xFresh = xx;
                    continue;
                }
                break;
            }

            return xFresh;
        }

        /// <summary>
        /// Comparison for List.Sort: higher x first, then lower z, so the front column comes first,
        /// top to bottom. Example: (2,1) sorts before (1,0), and (2,0) before (2,1). A null on
        /// either side compares as equal.
        /// </summary>
        private int _front_sort(UnitBattle unit1, UnitBattle unit2)
        {
            if (unit1 == null || unit2 == null)
            {
                return 0;
            }

            if (unit1.pos[0] < unit2.pos[0])
            {
                return 1;
            }

            if (unit1.pos[0] > unit2.pos[0])
            {
                return -1;
            }

            if (unit1.pos[1] < unit2.pos[1])
            {
                return -1;
            }

            if (unit1.pos[1] > unit2.pos[1])
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Adjusts a monster's placement before AddUnit. For rows, a unit of fillVertical rows at z
        /// is lifted so that it ends by row 2; for example, fillVertical 2 at z 2 gives offset 1,
        /// so z becomes 1. For columns, the footprint from x + 1 - fillWidth to x is slid right one
        /// column at a time until every cell in it is empty. Returns true when either coordinate
        /// changed; a null monster returns false and leaves both unchanged.
        /// </summary>
        private bool duplicate_enemy_proofreading(JDictMonsterInfo infoMonster, ref int x, ref int z)
        {
            if (infoMonster == null)
                return false;

            int org_x = x;
            int org_z = z;

            // 몬스터를 생성, 이동 후 체크를 하면 이전 Block 정보 처리가 힘들기 때문에 미리 보정한다.
            // 랭크 매칭의 경우 전진 배치 이므로 보정 할 필요 없음

            // Z 보정
            int horizonUnit = infoMonster.fillWidth;
            // Rows are capped at three, the grid's height.
            int verticalUnit = Mathf.Min(3, infoMonster.fillVertical);

            int offsetZ = (verticalUnit + z) - 3;

            if (offsetZ > 0)
            {
                Debug.Log(infoMonster.m_strName + " Proofreading Z +" + offsetZ + " for prevent duplicate");
                z -= offsetZ;
            }

            //-----------------------------------------------------------------------
            // X 보정 (fillWidth, fillVertical 이 0이 나오면 치명적 오류 유발)
            int rearFriend = x + 1 - horizonUnit;
            // rearFriend and frontFriend bound the enemy footprint as a half-open column range,
            // the same range AddUnit uses.
            int frontFriend = x + 1;

            bool nonDuplicate = false;

            while (!nonDuplicate)
            {
                nonDuplicate = true;
                for (int xx = rearFriend; xx < frontFriend; ++xx)
                {
                    for (int zz = z; zz < (z + verticalUnit); ++zz)
                    {
                        if (block[xx, zz] != null)
                        {
                            nonDuplicate = false;
                            break;
                        }
                    }

                    if (nonDuplicate == false)
                        break;
                }

                if (nonDuplicate == false)
                {
                    x += 1;
                    ++rearFriend;
                    ++frontFriend;
                }
            }

            if (x > org_x)
                Debug.Log(infoMonster.m_strName + " Proofreading X +" + (x - org_x) + " for prevent duplicate");

            return org_x != x || org_z != z;
        }

        /// <summary>
        /// 에셋의 유무에 따른 안전한 유닛의 생성 및 World Block 업데이트
        /// </summary>
        private UnitBattle AddUnit(JUnitInfo infoUnit, JDictUnitInfo infoDictUnit, JDictMonsterInfo infoMonster, int x, int z, bool friendly, bool joinFromExtern)
        {
            //////////////////////////////////////////////////////////////////////////
            // Create
            string res;
            // Creates one unit and records it. The resource name and footprint come from
            // dictionary unit data when present, otherwise from monster data. With neither, or
            // when the resource is missing, it returns null without placing anything.
            int fillWidth = 1, fillVertical = 1;

            if (null != infoDictUnit)
            {
                // Units without account data pass uid -1 to the resource lookup.
                long uidUnit = infoUnit != null ? infoUnit.m_nUnitUID : -1;
                res = Info.GetResName(uidUnit, infoDictUnit.m_strRes);
                fillWidth = infoDictUnit.fillWidth;
                fillVertical = infoDictUnit.fillVertical;
            }
            else if (null != infoMonster)
            {
                res = infoMonster.m_strResource;
                fillWidth = infoMonster.fillWidth;
                fillVertical = infoMonster.fillVertical;
            }
            else
            {
                Debug.LogError("infoDictUnit = null & infoMonster = null");
                return null;
            }

            GameObject goRes = UnitContainer.single.GetUnitRes(res);
            if (null == goRes)
            {
                Debug.LogError("Requested wrong unit '" + res + "'");
                return null;
            }

            //////////////////////////////////////////////////////////////////////////
            // Set Block

            // Positioning
            int xRear = x + (friendly ? 0 : (1 - fillWidth));
            // Friendly footprints run right from x and enemy footprints run left from x, as
            // half-open ranges [xRear, xPro). Example: an enemy at x 6 with fillWidth 2 covers
            // columns 5-6, and a friendly unit at x 0 with fillWidth 2 covers columns 0-1.
            int xPro = x + (friendly ? fillWidth : 1);

            // Allowed columns are 0-2 for friendly units, 5 up to width-1 for enemies, and only
            // column 3 for extern joiners. Rows must fit in 0-2.
            int min_x = friendly ? 0 : 5;
            int max_x = friendly ? 3 : width;

            if(joinFromExtern == true)
            {
                // [주의] 외부 연합자는 무조건 X의 3번 위치만 차지한다.
                min_x = 3;
                max_x = 4;
            }

            bool bOutOfRange = (xRear < min_x || xPro > max_x || z < 0 || z + fillVertical > 3); // z-axis always 0~2

            if (bOutOfRange)
            {
                Debug.LogError("Out of range Unit Place");
                return null;
            }

            // Any occupied cell in the footprint rejects the unit. The check runs for extern
            // joiners too, although they are never written into the grid.
            bool bDuplicate = false;
            for(int xx = xRear; xx < xPro; xx++)
            {
                for(int zz = z; zz < z + fillVertical; zz++)
                {
                    if(block[xx, zz] != null)
                    {
                        bDuplicate = true;
                    }
                }
            }

            if (bDuplicate)
            {
                Debug.LogError("Duplicate Unit(" + fillWidth.ToString() + "x" + fillVertical.ToString() + ") Place");
                return null;
            }

            // The instance is named by uid with three digits, such as Unit007, and gets a fresh
            // UnitBattle component.
            GameObject unit = (GameObject)Instantiate(goRes);
            unit.name = "Unit" + next_uid.ToString("000");
            UnitBattle script = unit.AddComponent<UnitBattle>();

            // Extern joiners stay off the grid here; AddFriendHelper and AddExternHelper write
            // them in later.
            if(joinFromExtern == false)
            {
                // Update Block
                for(int xx = xRear; xx < xPro; xx++)
                {
                    for (int zz = z; zz < z + fillVertical; zz++)
                    {
                        block[xx, zz] = script;
                    }
                }
            }

            //////////////////////////////////////////////////////////////////////////
            // Set Unit
            script.uid = next_uid;
            // The unit keeps the anchor x and z, and OutUnitInWorld rebuilds the same footprint
            // from pos, horizon and vertical.
            script.friendly = friendly;
            script.infoUnit = infoUnit;
            script.infoDicUnit = infoDictUnit;
            script.infoDicMonster = infoMonster;
            script.horizon = fillWidth;
            script.vertical = fillVertical;
            script.joinFromExtern = joinFromExtern;

            script.SetPos(x, z);

            Vector3 posResetToMyTeam = script.GetVecPos();
            // Friendly units start six units left of their slot, while enemies start on their
            // slot.
            posResetToMyTeam.x += (friendly ? -6.0f : 0.0f); // Myteam

            // Setting Game Object
            unit.transform.parent = transUnit;
            unit.transform.localPosition = posResetToMyTeam;

            //////////////////////////////////////////////////////////////////////////
            // Link Effect
            GameObject link_effect = (GameObject)Instantiate(prefab_link_effect);
            link_effect.name = "LinkEffect";
            link_effect.transform.parent = unit.transform;
            link_effect.transform.localPosition = Vector3.zero;
            link_effect.transform.localRotation = Quaternion.identity;
            // A negative x scale mirrors the link effect for enemies.
            link_effect.transform.localScale = new Vector3(friendly ? 1.0f : -1.0f, 1.0f, 1.0f);

            if (!Any.IsHighShadow())
            {
                GameObject link_shadow = (GameObject)Instantiate(prefab_link_shaodw);
                link_shadow.name = "LinkShadow";
                link_shadow.transform.parent = unit.transform;
            }

            // Extern joiners go into listExternUnit in guild raid and world boss; otherwise the
            // joiner becomes the single friend helper.
            if(joinFromExtern == true)
            {
                if(Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid || Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
                {
                    listExternUnit.Add(script);
                }
                else
                {
                    unitFriendHelper = script;
                }
            }

            //////////////////////////////////////////////////////////////////////////
            // Add List
            if (friendly)
            {
                // All friendly units enter listFriendly, extern joiners included; enemies are
                // listed only in PvP.
                listFriendly.Add(script);
            }
            else if(Info.is_pvp == true)
            {
                listOpponent.Add(script);
            }

            // The uid advances only after a unit is fully created, so failed calls leave no gaps.
            dicUnit.Add(next_uid, script);
            next_uid++;

            return script;
        }

        /// <summary>
        /// Returns the nearest unit before this one in listFriendly, which is sorted front-first,
        /// skipping null, inactive and tagging units. A unit that is not in the list, or is at
        /// index 0, gets null, as does one with no usable unit before it.
        /// </summary>
        public UnitBattle GetMaster(UnitBattle unit)
        {
            if (unit == null)
            {
                return null;
            }

            int idx = listFriendly.IndexOf(unit);
            if (idx < 1)
            {
                return null;
            }

            UnitBattle retUnitBattle = null;
            for (int i = idx - 1; i >= 0; i--)
            {
                UnitBattle unitTemp = listFriendly[i];

                if ((null == unitTemp) || (!unitTemp.gameObject.activeSelf)) continue;
                if (unitTemp.state == UnitBattle.State.Tagin || unitTemp.state == UnitBattle.State.Tagout) continue;

                retUnitBattle = unitTemp;
                break;
            }

            return retUnitBattle;
        }

        /// <summary>
        /// Sets one slowdown slot, whose scale holds until realtime now + timeLength. Example: at
        /// realtime 50, (Skill, 0.4, 0.3) keeps 0.3 as a candidate until 50.4. A later call for the
        /// same reason replaces the earlier one, and None and Max are ignored.
        /// </summary>
        private void StartTimeScale(TimeReason reason, float timeLength, float scale)
        {
            if (reason <= TimeReason.None || reason >= TimeReason.Max)
            {
                return;
            }

            timeScales[(int)reason].timeToAdjust = Time.realtimeSinceStartup + timeLength;
            timeScales[(int)reason].timeScale = scale;
        }

        /// <summary>
        /// Boost is forced off unless Info.bBoostEnable is set. A changed value is saved to Info
        /// and to the BattleBoost preference as 1 or 0.
        /// </summary>
        public void BoostBattle(bool bOn)
        {
            if(!Info.bBoostEnable)
            {
                bOn = false;
            }

            if (bBoostOn == bOn)
            {
                return;
            }

            bBoostOn = bOn;

            Info.saved_BattleBoost = bOn;
            PlayerPrefs.SetInt("BattleBoost", (bOn ? 1 : 0));
        }

        /// <summary>
        /// Rows are two world units apart, and x is used as is. Example: POS(3, 1) is (3, 0, 2).
        /// </summary>
        private const float Z_SCALE = 2.0f;

        public static Vector3 POS(float x, float z)
        {
            return new Vector3(x, 0, z * Z_SCALE);
        }

        public static Vector3 POS(int x, int z)
        {
            return new Vector3(x, 0, z * Z_SCALE);
        }

        public static Vector3 POS(int x, float y, int z)
        {
            return new Vector3(x, y, z * Z_SCALE);
        }

        /// <summary>
        /// Takes a unit's pos array, with [0] as the column and [1] as the row.
        /// </summary>
        public static Vector3 POS(int[] posIn)
        {
            return new Vector3(posIn[0], 0, posIn[1] * Z_SCALE);
        }

        public static bool ExistInstance()
        {
            return (_instance != null);
        }

        /// <summary>
        /// Finds the scene's World on first access and caches it; when none exists it logs an error
        /// and returns null.
        /// </summary>
        public static World single
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(World)) as World;
                    if (_instance == null)
                    {
                        Debug.LogError("Can not found object 'World'");
                        return null;
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Latest hit time among the running actions of the given side, or 0 when that side has
        /// none; onlyOppTo is passed through to each action's GetLastHitTime.
        /// </summary>
        float _get_last_gloval_hit_time(bool friendly, bool onlyOppTo)
        {
            float ret = 0.0f;
            foreach (Action acUnit in listActionNow)
            {
                if (acUnit.unit.friendly != friendly)
                {
                    continue;
                }
                float time_tar = acUnit.GetLastHitTime(onlyOppTo);
                if (ret < time_tar)
                {
                    ret = time_tar;
                }
            }
            return ret;
        }

        /// <summary>
        /// Latest of each running action's last arrival and last hit for the given side, or 0;
        /// _pop_action calls it for the opposing side.
        /// </summary>
        float _get_last_gloval_arrival_time(bool friendly)
        {
            float ret = 0.0f;
            foreach (Action acUnit in listActionNow)
            {
                if (acUnit.unit.friendly != friendly)
                {
                    continue;
                }
                float time_tar = acUnit.GetLastArrivalTime();
                if (ret < time_tar)
                {
                    ret = time_tar;
                }

                float time_end = acUnit.GetLastHitTime(false);
                if (ret < time_end)
                {
                    ret = time_end;
                }
            }
            return ret;
        }

        /// <summary>
        /// Latest time any running action of the opposing side hits this unit, or 0.
        /// </summary>
        float _get_last_gloval_hitme_time(UnitBattle unit)
        {
            float ret = 0.0f;
            foreach (Action acUnit in listActionNow)
            {
                if (acUnit.unit.friendly == unit.friendly)
                {
                    continue;
                }
                float time_me = acUnit.GetLastHitTarTime(unit, false);
                if (ret < time_me)
                {
                    ret = time_me;
                }
            }
            return ret;
        }

        /// <summary>
        /// Removes this unit's first queued action from each queue, so at most one normal and one
        /// special action; running actions are untouched.
        /// </summary>
        public void CancelAction(UnitBattle unit)
        {
            for (int i = 0; i < listActionNor.Count; ++i )
            {
                Action ac = listActionNor[i];
                if (ac.unit != unit)
                {
                    continue;
                }
                listActionNor.RemoveAt(i);
                break;
            }

            for (int i = 0; i < listActionSpc.Count; ++i)
            {
                Action ac = listActionSpc[i];
                if (ac.unit != unit)
                {
                    continue;
                }
                listActionSpc.RemoveAt(i);
                break;
            }
        }

        /// <summary>
        /// Removes only the first queued action of this unit with this exact event, searching the
        /// normal queue before the special one.
        /// </summary>
        public void CancelAction(UnitBattle unit, AniEvent evt)
        {
            for (int i = 0; i < listActionNor.Count; ++i)
            {
                Action ac = listActionNor[i];
                if (ac.unit != unit)
                {
                    continue;
                }
                if (ac.evt != evt)
                {
                    continue;
                }
                listActionNor.RemoveAt(i);
                return;
            }

            for (int i = 0; i < listActionSpc.Count; ++i)
            {
                Action ac = listActionSpc[i];
                if (ac.unit != unit)
                {
                    continue;
                }
                if (ac.evt != evt)
                {
                    continue;
                }
                listActionSpc.RemoveAt(i);
                return;
            }
        }

        /// <summary>
        /// Queues a new action. A charged special (charge above 1, not a normal attack) is inserted
        /// before the last queued same-side action with charge 2 or more, searching from the back.
        /// Otherwise, a friendly unit whose event does not target opponents goes to the front of
        /// its queue, and everything else is appended.
        /// </summary>
        public void AddAction(UnitBattle unitTo, AniCat catTo, int chargeTo)
        {
            Action acUnit = new Action(unitTo, catTo, chargeTo);

            bool bPriorityByTag = false;
            AniEvent eventTo = unitTo.GetEvent(catTo);
            if (eventTo != null && unitTo.friendly && !eventTo.opponent)
            {
                bPriorityByTag = true;
            }

            // If no same-side charged action is queued, the loop finds nothing and the action
            // falls through to the ordinary placement below.
            if (catTo != AniCat.AtkNor && chargeTo > 1)
            {
                for (int i = listActionSpc.Count - 1; i > -1; i--)
                {
                    if (listActionSpc[i].unit.friendly != unitTo.friendly)
                    {
                        continue;
                    }
                    if (listActionSpc[i].charge < 2)
                    {
                        continue;
                    }
                    if (i == listActionSpc.Count)
                    {
                        listActionSpc.Add(acUnit);
                    }
                    else
                    {
                        listActionSpc.Insert(i, acUnit);
                    }

                    return;
                }
            }

            if (bPriorityByTag)
            {
                if (catTo == AniCat.AtkNor)
                {
                    listActionNor.Insert(0, acUnit);
                }
                else
                {
                    listActionSpc.Insert(0, acUnit);
                }
            }
            else
            {
                if (catTo == AniCat.AtkNor)
                {
                    listActionNor.Add(acUnit);
                }
                else
                {
                    listActionSpc.Add(acUnit);
                }
            }
        }

        /// <summary>
        /// Latest time any running action, of either side, hits the target; 0 when none does.
        /// </summary>
        public float GetTimeToLastHitTar(UnitBattle target)
        {
            float ret = 0.0f;
            foreach (Action acUnit in listActionNow)
            {
                float time_me = acUnit.GetLastHitTarTime(target, true);
                if (ret < time_me)
                {
                    ret = time_me;
                }
            }
            return ret;
        }

        /// <summary>
        /// Runs only in Battle. It first drops finished actions, stepping the index back after each
        /// removal so the next action is not skipped, and fires each pending zoom once. Then,
        /// unless actions are stopped, it tries to start the next queued action.
        /// </summary>
        private void _update_action()
        {
            if (state != StateBattle.Battle)
            {
                return;
            }

            //////////////////////////////////////////////////////////////////////////
            // Clear Filish
            for (int i = 0; i < listActionNow.Count; ++i )
            {
                Action acUnit = listActionNow[i];
                if (acUnit.CheckEnd())
                {
                    listActionNow.RemoveAt(i);
                    --i;
                    continue;
                }
                if (acUnit.timeLengthToZoom > 0.0f)
                {
                    if (acUnit.timeToZoom < Time.timeSinceLevelLoad)
                    {
                        StartZoom(acUnit.IsTargetFriendly(), acUnit.timeLengthToZoom);
                        // Zeroing the length makes the zoom fire only once per action.
                        acUnit.timeLengthToZoom = 0.0f;
                    }
                }
            }

            //////////////////////////////////////////////////////////////////////////
            // Find Next Action and queue up if valide, else pass.
            if (stopAction)
            {
                return;
            }

            _pop_action(null);
        }

        /// <summary>
        /// Picks a candidate and starts it if timing allows. With no exclude, the head of
        /// listActionSpc wins over the head of listActionNor. With exclude, it walks listActionSpc
        /// for the first action of another unit, but stops if it reaches an opponent's action
        /// before a same-side one. A dead unit's action is dropped, and a unit that is not ready or
        /// is busy with nowEvent makes the candidate wait.
        /// </summary>
        private void _pop_action(UnitBattle exclude)
        {
            //////////////////////////////////////////////////////////////////////////
            // Get Candidate
            Action acPointed = null;
            bool isSpc = false;

            if (exclude == null)
            {
                if (listActionSpc.Count > 0)
                {
                    isSpc = true;
                    acPointed = listActionSpc[0];
                }
                else if (listActionNor.Count > 0)
                {
                    acPointed = listActionNor[0];
                }
            }
            else
            {
                isSpc = true;
                foreach (Action acUnit in listActionSpc)
                {
                    if (acUnit == null)
                    {
                        continue;
                    }
                    if (acUnit.unit == exclude)
                    {
                        continue;
                    }
                    if (acUnit.unit.friendly != exclude.friendly)
                    {
                        /*
                         * 상대편 유닛이 2랜차지를 했으나 아직 1랜차지의 차례라면
                         * 상대편 액션이 완료될 때까지 기다려야 한다.
                         * 이미 끝나서 기다릴 필요없이 다시 1랜차지를 하고 2랜차지를 진행해야 하는데
                         * 잘못 상대편을 계속 기다리고 있다면 pop을 멈춘다.
                         * listActionSpc.Count > 0 일 때에만 (spc차례)
                         * 상대편 (유닛은 여러명이 있을 수 있다) 유닛이 (에러에 의해 10초동안 타겟을 잡지 못한 상태로)
                         * 액션 리스트에는 들어가 있으나 listActionSpc.Count > 0 이므로 아군 유닛의 놀고있는 것은 관계없이
                         * 연출될 수 있는 모든 부분의 연출이 상대편의 연출이 끝나기만을 기다리게 된다.
                         * */
                        return;
                    }

                    acPointed = acUnit;
                    break;
                }
            }

            if (acPointed == null)
            {
                return;
            }

            if (acPointed.IsDie())
            {
                if (isSpc)
                {
                    listActionSpc.Remove(acPointed);
                }
                else
                {
                    listActionNor.Remove(acPointed);
                }
                return;
            }
            // When the special head's unit is not ready because it already has a running action,
            // one retry excludes that unit so another same-side special can go. The recursion goes
            // only one level deep because exclude is set on the retry.
            if (!acPointed.IsInNor())
            {
                if (isSpc)
                {
                    if (exclude == null)
                    {
                        foreach (Action acUnit in listActionNow)
                        {
                            if (acUnit == null)
                            {
                                continue;
                            }
                            if (acPointed.unit == acUnit.unit)
                            {
                                _pop_action(acPointed.unit);
                                return;
                            }
                        }
                    }
                }
                return;
            }
            if (acPointed.unit.nowEvent != null)
            {
                return;
            }

            //////////////////////////////////////////////////////////////////////////
            // Check Valide to Queue Up

            float timeWaitRef = 0.0f;

            // The own-side gap applies only when the event hits opponents or when a split owned by
            // this side is running.
            bool bHitSelf = acPointed.evt.opponent;
            bool bHitMaster = false;
            if(timeToSplit > 0.0f && ownerSplit != null && ownerSplit.friendly == acPointed.unit.friendly)
            {
                bHitMaster = true;
            }

            if (bHitSelf || bHitMaster)
            {
                float timeHitGap = bestHitGap;
                if (bHitMaster)
                {
                    timeHitGap = 0.6f;
                }

                // Earliest start so that this action's first hit lands timeHitGap after the side's
                // latest hit. Example: a last hit at 10.0, a gap of 0.3 and a first local hit at
                // 0.5 give 9.8. onlyOppTo is true only outside a split.
                timeWaitRef = _get_last_gloval_hit_time(acPointed.unit.friendly, (timeToSplit == 0.0f)) + timeHitGap - acPointed.GetFirstLocalHitTime();
            }

            // The same idea against the other side: its latest arrival or hit plus 0.1, minus this
            // action's first local hit.
            float timeWaitRouter = _get_last_gloval_arrival_time(!acPointed.unit.friendly) + bestArrivalHitGap - acPointed.GetFirstLocalHitTime();
            // The acting unit also waits 0.2 s after the last hit it receives.
            float timeRecoverRouter = _get_last_gloval_hitme_time(acPointed.unit) + bestRecoverGap;

            // The action may start only when all three constraints are met, so the wait is their
            // maximum.
            float timeWait = Mathf.Max(timeRecoverRouter, Mathf.Max(timeWaitRef, timeWaitRouter));

            // A started action moves from its queue to listActionNow. A blocked special gets the
            // same one-level retry, with its unit excluded, when that unit is already acting.
            if (timeWait <= Time.timeSinceLevelLoad)
            {
                acPointed.Start();
                listActionNow.Add(acPointed);
                if (isSpc)
                {
                    listActionSpc.Remove(acPointed);
                }
                else
                {
                    listActionNor.Remove(acPointed);
                }
            }
            else if (isSpc)
            {
                if (exclude == null)
                {
                    foreach (Action acUnit in listActionNow)
                    {
                        if (acUnit == null)
                        {
                            continue;
                        }
                        if (acPointed.unit == acUnit.unit)
                        {
                            _pop_action(acPointed.unit);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Battle 안에서의 승패로 World의 정리가 필요하다.
        /// </summary>
        public void CompleteBattle(bool success)
        {
            // Ends the battle for both sides and reports the result for the current mode. For a
            // boss dungeon, the first call without a result page sends the final damage and enters
            // WaittingResult without completing; only a call made after resultPage is set
            // completes. A completed battle switches to Victory or Fail, plays music, vibrates if
            // enabled, and starts the victory sequence on success or at the end of any boss
            // dungeon.
            Debug.Log("Call CompleteBattle");
            bool completed = false;
            bBoostOn = false;
            if (!appreciateComplete)
            {
                // Measured only on the first call.
                timeToFinish = Time.realtimeSinceStartup - timeToStart;
            }

            appreciateComplete = true;

            if (frmHelperHP != null)
                frmHelperHP.gameObject.SetActive( false );

            foreach (FrameWorldHP worldHP in frmWorldHP)
            {
                if (worldHP == null)
                {
                    continue;
                }
                worldHP.gameObject.SetActive(false);
            }

            // Hp 표시 초기화
            foreach (FrameCharSlot charSlot in listUICharSlot)
            {
                if (charSlot == null)
                {
                    continue;
                }
                charSlot.HideHPGauge();
            }

            listUICharSlot.Clear();
            
            //////////////////////////////////////////////////////////////////////////
            // Report Request
            if(Info.is_pvp == true)
            {
                completed = true;
                JNetClient.Obj.PVPFinish_REQ(success);
            }
            else
            {
                switch(Info.m_eCurDunType)
                {
                    case JDict.EDunType.eDunAdv:
                    {
                        completed = true;

                        JNetClient.Obj.PVEFinish_REQ(Info.m_sCurSelectedDunID, success, (byte)Info.m_eCurSelectedDunDiff);
                    }                        
                    break;

                    case JDict.EDunType.eDunBoss:
                    {
                        if (resultPage != null)
                        {
                            // BossResult에서 보고마침
                            completed = true;
                        }
                        else if (reportResult == false)
                        {
                            // Adds this battle's damage to the running total before the final
                            // report, then zeroes the stored total.
                            float fBossTotalTemp = fBossDmg + Info.m_fCurSelectedBossMyTotalDmg;

                            JNetClient.Obj.BossDamageUpdate_REQ(Info.m_nCurSelectedBossUID, fBossTotalTemp, JDict.EBossPlay.eBP_FINISH);
                            Info.m_fCurSelectedBossMyTotalDmg = 0f;
                            state = StateBattle.WaittingResult;
                        }

                        reportResult = true;
                        // Zero stops the periodic reports in _update_boss_damage.
                        timeToCheckBossDmg = 0f;
                    }
                    break;

                    case JDict.EDunType.eDunDim:
                    {
                        completed = true;

                        JNetClient.Obj.DIMFinish_REQ(Info.m_sCurSelectedWeeklyDunID, success, (byte)Info.m_eCurSelectedDunDiff);
                    }
                    break;

                    case JDict.EDunType.eDunGuildRaid:
                    {
                        completed = true;

                        JNetClient.Obj.GuildRaidFinish_REQ(fBossDmg);
                    }
                    break;

                    case JDict.EDunType.eDunWorldBoss:
                    {
                        completed = true;

                        JNetClient.Obj.WorldBossFinish_REQ(fBossDmg);
                    }
                    break;

                    case JDict.EDunType.eDunTower:
                    {
                        JNetClient.Obj.TowerFinish_REQ(success, Info.m_sCurTowerFloor);
                        completed = true;
                    }
                    break;

                    default:
                    {
                        completed = true;
                    }
                    break;
                }
            }

            // An incomplete boss report keeps the current state, so the result can finish the
            // battle later.
            if(!completed)
            {
                return;
            }

            //////////////////////////////////////////////////////////////////////////
            // End Battle
            state = (success ? StateBattle.Victory : StateBattle.Fail);

            MusicContainer.single.Play(success ? MusicContainer.MusicName.Win : MusicContainer.MusicName.Lose, false);

            if (Any.options[(int)Any.OPT.VIBRATION].on)
            {
                Handheld.Vibrate();
            }

            // Boss dungeons play the victory sequence even on failure.
            if(success == true || (Info.m_eCurDunType == JDict.EDunType.eDunBoss))
            {
                Debug.Log("Call _start_victory_event()");
                _start_victory_event();
            }
        }

        /// <summary>
        /// Starts the victory sequence. It forces the Victory state and gathers active, living
        /// friendly units into listVictory by random insertion, which shuffles them. It then ends
        /// any split, holds the backdrop for 999 s, ends every timed buff and notifies the battle
        /// page.
        /// </summary>
        private void _start_victory_event()
        {
            state = StateBattle.Victory;
            timeStartVictory = Time.realtimeSinceStartup;

            // A y of 0 makes _victory_cam recompute the centroid.
            centerVictory.y = 0;

            foreach (UnitBattle unit in listFriendly)
            {
                if (unit == null)
                {
                    continue;
                }
                if (!unit.gameObject.activeSelf)
                {
                    continue;
                }
                if (unit.state == UnitBattle.State.Zombie || unit.state == UnitBattle.State.Die)
                {
                    continue;
                }
                listVictory.Insert(UnityEngine.Random.Range(0, listVictory.Count + 1), unit);
            }

            EndSplit();
            StartBackOff(999);
            ClearAllBuff();

            Transform trPage = GUIMgr.single.GetPanelChild("PageBattle");
            PageBattle pgBattle = trPage.GetComponent<PageBattle>();
            pgBattle.CompleteBattle();

            SoundContainer.single.Play("wind");
        }

        /// <summary>
        /// Looks for any unit of the given side in the grid, ignoring inactive dead units and
        /// extern helpers; if none is left, the other side wins. Example: after the last enemy is
        /// removed, CheckFinish(false) calls CompleteBattle(true). Does nothing once the battle is
        /// complete.
        /// </summary>
        public void CheckFinish(bool friendly)
        {
            if (appreciateComplete)
            {
                return;
            }

            bool contain = false;

            for (int xx = 0; xx < width; xx++)
            {
                for (int zz = 0; zz < 3; zz++)
                {
                    if (block[xx, zz] == null)
                    {
                        continue;
                    }
                    if (block[xx, zz].friendly != friendly)
                    {
                        continue;
                    }
                    // A unit that is dead but still active still counts as present.
                    if (!block[xx, zz].gameObject.activeSelf && block[xx, zz].state == UnitBattle.State.Die)
                    {
                        continue;
                    }

                    if (this.FindExternHelper(block[xx, zz]) == true)
                    {
                        continue;
                    }

                    contain = true;
                    break;
                }
            }

            if (!contain)
            {
                CompleteBattle(!friendly);
            }
        }

        /// <summary>
        /// A null unit counts as moved.
        /// </summary>
        public bool MoveUnit(UnitBattle unit, int xTo)
        {
            if (unit == null)
                return true;

            return MoveUnit(unit.pos[0], unit.pos[1], xTo);
        }

        /// <summary>
        /// Moves the grid cell at (xFrom, zFrom) to xTo in the same row and updates the unit's
        /// position. It fails only when a living, active unit holds the destination; an empty
        /// source cell succeeds with nothing moved. PvP never moves anything and reports success.
        /// </summary>
        public bool MoveUnit(int xFrom, int zFrom, int xTo)
        {
            /*
             * PVP 의 경우는 (MyTeam이든 OppTeam 몬스터 유닛들이든) 전진할 필요가 없이 한
             * 화면에 다 들어가 있다고 보면 되므로 전진 시키지 않는다.
             */
            if (Info.is_pvp == true)
            {
                return true;
            }

            UnitBattle unitTo = block[xTo, zFrom];
            if (null != unitTo)
            {
                if (unitTo.state != UnitBattle.State.Zombie && unitTo.state != UnitBattle.State.Die && unitTo.gameObject.activeSelf)
                {
                    return false;
                }
            }

            UnitBattle unit = block[xFrom, zFrom];
            if (unit == null)
                return true;

            block[xTo, zFrom] = unit;
            block[xFrom, zFrom] = null;

            unit.SetPos(xTo, zFrom);

            return true;
        }

        public void OutUnitInWorld(UnitBattle unit)
        {
            // Rebuilds the footprint exactly as AddUnit did and clears only the cells that still
            // point at this unit, so a cell since taken by another unit is kept.
            int xRear = unit.pos[0] + (unit.friendly ? 0 : (1 - unit.horizon));
            int xPro = unit.pos[0] + (unit.friendly ? unit.horizon : 1);
            int zRear = unit.pos[1];
            int zPro = unit.pos[1] + unit.vertical;

            for (int xx = xRear; xx < xPro; xx++)
            {
                for (int zz = zRear; zz < zPro; zz++)
                {
                    if (block[xx, zz] == unit)
                    {
                        block[xx, zz] = null;
                    }
                }
            }

            unit.gameObject.SetActive(false);
        }

        /// <summary>
        /// Marks the unit dead, frees its cells and hides it, then checks whether its side has
        /// lost. With its cells cleared, CheckFinish no longer finds it.
        /// </summary>
        public void RemoveUnit(UnitBattle unit)
        {
            unit.state = UnitBattle.State.Die;
            OutUnitInWorld(unit);
            CheckFinish(unit.friendly);
        }

        public UnitBattle GetUnitByUID(int uid)
        {
            UnitBattle script = null;
            dicUnit.TryGetValue(uid, out script);
            return script;
        }

        /// <summary>
        /// Returns null outside the grid instead of throwing.
        /// </summary>
        public UnitBattle GetUnitByPos(int x, int z)
        {
            if (x < 0 || x > width - 1)
            {
                return null;
            }

            if (z < 0 || z > 2)
            {
                return null;
            }

            return block[x, z];
        }

        /// <summary>
        /// Converts an active slot index to a cell through GetActivePos and returns the unit there,
        /// or null when the cell is outside the grid.
        /// </summary>
        public UnitBattle GetActiveUnit(int idx, bool left)
        {
            int xx = 0;
            int zz = 0;

            GetActivePos(idx, left, ref xx, ref zz);

            if (xx < 0 || xx > width - 1)
            {
                return null;
            }

            if (zz < 0 || zz > 2)
            {
                return null;
            }

            return block[xx, zz];
        }

        /// <summary>
        /// Inverse of GetActivePos: the left side gives (active_x + 2 - x) * 3 + y, and the right
        /// side gives (x - active_x - 5) * 3 + y. Example: with active_x 10, the left cell (11, 2)
        /// gives 5, and GetActivePos(5, left) returns (11, 2).
        /// </summary>
        public int GetActiveLocation(bool left, int x, int y)
        {
            if(left)
            {
                return (active_x + 2 - x) * 3 + y;
            }
            else
            {
                return (x - active_x - 5) * 3 + y;
            }
        }

        /// <summary>
        /// Maps slot 0-8 to a cell: on the left x = active_x + offset, on the right x = active_x +
        /// 7 - offset, with the row taken from the table. Example: with active_x 10, slot 4 gives
        /// (11, 1) on the left and (16, 1) on the right. Out-of-range indexes leave the references
        /// as they were.
        /// </summary>
        public void GetActivePos(int idx, bool left, ref int xRef, ref int zRef)
        {
            if (preset_idx == null)
            {
                preset_idx = new int[9, 2];
                int iNo = 0;
                for(int y = 0; y < 3; ++y)
                {
                    for(int z = 0; z < 3; ++z)
                    {
                        preset_idx[iNo, 0] = (2 - y);
                        preset_idx[iNo, 1] = z;

                        ++iNo;
                    }
                }
            }

            if (idx < 0 || idx > 8)
            {
                return;
            }
            xRef = active_x + (left ? preset_idx[idx, 0] : 7 - preset_idx[idx, 0]);
            zRef = preset_idx[idx, 1];
        }

        /// <summary>
        /// 해당 방향에서 살아있는 첫 유닛의 인덱스를 리턴.
        /// </summary>
        public int FindSimpleTarget(bool left)
        {
            // The local width hides the field. The left side and PvP search all nine slots, but
            // dungeon enemies are searched only in slots 0-2, the column at active_x + 5 nearest
            // the party. Returns the first slot holding a unit that is neither dead nor zombie, or
            // -1.
            int width = left ? 9 : (Info.is_pvp ? 9 : 3);

            for (int idx = 0; idx < width; idx++)
            {
                UnitBattle unit = GetActiveUnit(idx, left);

                if (unit == null)
                {
                    continue;
                }
                if (unit.state == UnitBattle.State.Die || unit.state == UnitBattle.State.Zombie)
                {
                    continue;
                }

                return idx;
            }
            return -1;
        }

        /// <summary>
        /// True only in guild raid or world boss, when the unit's account uid matches one of the
        /// extern helpers; units without account data never match.
        /// </summary>
        public bool FindExternHelper(UnitBattle unit)
        {
            if(Info.m_eCurDunType != EDunType.eDunGuildRaid && Info.m_eCurDunType != EDunType.eDunWorldBoss)
            {
                return false;
            }
            if(unit.infoUnit == null)
            {
                return false;
            }
            if(listExternUnit.Count == 0)
            {
                return false;
            }

            bool bRet = false;

            foreach(UnitBattle unitExtern in listExternUnit)
            {
                if(unitExtern.infoUnit.m_nUnitUID == unit.infoUnit.m_nUnitUID)
                {
                    bRet = true;
                    break;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Enemies take the first inactive HP frame, so at most nine frames show. Friendly units
        /// get the helper frame only if they joined from outside, and a unit marked uiGaugeCreated
        /// is skipped.
        /// </summary>
        public void AddWorldHP(UnitBattle unit)
        {
            if (unit == null)
            {
                return;
            }
            if (unit.uiGaugeCreated)
            {
                return;
            }
            if (unit.friendly)
            {
                if(unit.joinFromExtern == true)
                    AddFriendlyHP(unit);

                return;
            }
            foreach (FrameWorldHP worldHP in frmWorldHP)
            {
                if (worldHP.gameObject.activeSelf)
                {
                    continue;
                }
                worldHP.Refresh( unit.gameObject );
                break;
            }
        }

        public void AddFriendlyHP(UnitBattle unit)
        {
            if (unit == null)
            {
                return;
            }
            if (unit.uiGaugeCreated)
            {
                return;
            }

            frmHelperHP.Refresh( unit.gameObject );
        }

        /// <summary>
        /// 버프를 적용하고 uid를 리턴한다.
        /// </summary>
        public int AdjustBuff(UnitBattle unitTo, int typeTo, float valueTo)
        {
            // Direct buff of one type and value. Unlike the named overload, it skips the group
            // check and is never added to the timed list.
            AdjustBuff adjustBuff = new AdjustBuff(unitTo, typeTo, valueTo);
            dicBuff.Add(adjustBuff.uid, adjustBuff);
            CalcBuff(adjustBuff.listEffective, unitTo);
            return adjustBuff.uid;
        }

        public int AdjustBuff(string name, UnitBattle unitFrom, UnitBattle unitTo, float lv)
        {
            //////////////////////////////////////////////////////////////////////////
            // ..grp1    : group이 동일하다면 동시 사용 불가
            int idxGrp = name.IndexOf("grp");
            string group;
            // A name ending in grp plus one character, such as atkgrp1, belongs to group 1. A
            // target that already holds any buff of that group rejects the new one with -1.
            if (idxGrp > -1 && idxGrp == name.Length - 4)
            {
                group = name[idxGrp + 3].ToString();
                foreach (KeyValuePair<int, AdjustBuff> entry in dicBuff)
                {
                    if (entry.Value.target != unitTo)
                    {
                        continue;
                    }
                    if (entry.Value.group != group)
                    {
                        continue;
                    }

                    return -1;
                }
            }
            //////////////////////////////////////////////////////////////////////////

            AdjustBuff adjustBuff = new AdjustBuff(name, unitFrom, unitTo, lv);
            dicBuff.Add(adjustBuff.uid, adjustBuff);
            // Only timed buffs go into listBuffTimeLimit; a timeLength of 0 lasts until cleared.
            if (adjustBuff.timeLength > 0.0f)
            {
                listBuffTimeLimit.Add(adjustBuff);
            }
            // The target's affected stats are rebuilt from every buff it holds, including the new
            // one.
            CalcBuff(adjustBuff.listEffective, unitTo);

            return adjustBuff.uid;
        }

        /// <summary>
        /// Drops the buff from dicBuff and, if it is timed, ends it and removes it from the timed
        /// list; untimed buffs are not ended here.
        /// </summary>
        public void ClearBuff(int uid)
        {
            if (dicBuff.ContainsKey(uid))
            {
                dicBuff.Remove(uid);
            }
            foreach (AdjustBuff adjustBuff in listBuffTimeLimit)
            {
                if (adjustBuff.uid != uid)
                {
                    continue;
                }
                adjustBuff.End();
                listBuffTimeLimit.Remove(adjustBuff);
                break;
            }
        }

        /// <summary>
        /// Rebuilds each stat the buff touches. Regeneration types also schedule the HP gauge 0.9 s
        /// ahead and show the world HP frame.
        /// </summary>
        private void CalcBuff(List<JDictEffective> listEffective, UnitBattle unitTo)
        {
            foreach(JDictEffective info in listEffective)
            {
                int iType = info.m_nType;
                CalcBuff(iType, unitTo);

                if(iType == (int)Stat.Type.GroggySelfRegenerate || iType == (int)Stat.Type.SelfRegenerate)
                {
                    unitTo.timeToShowHPUI = Time.timeSinceLevelLoad + 0.9f;
                    this.AddWorldHP( unitTo );
                }
            }
        }

        /// <summary>
        /// Rebuilds one stat of a unit by summing value times level over every valid buff targeting
        /// it. Stun only records presence, as 1, and type 13 ignores level. Groggy regeneration
        /// from a buff with a builder is further scaled by that builder's attack, (atk +
        /// buffVal[0]) * (1 + buffVal[1]), computed once per buff. Example: a value of 0.1 at level
        /// 2 adds 0.2.
        /// </summary>
        private void CalcBuff(int typeTo, UnitBattle unitTo)
        {
            float cumeVal = 0;
            float timeVal = 0f;
            bool bIsLife = (typeTo == (int)Stat.Type.GroggySelfRegenerate || typeTo == (int)Stat.Type.SelfRegenerate);
            bool bBanStun = (typeTo == (int)Stat.Type.Stun);

            foreach (KeyValuePair<int, AdjustBuff> entry in dicBuff)
            {
                if (unitTo != entry.Value.target)
                {
                    continue;
                }
                if (!entry.Value.valide)
                {
                    continue;
                }

                bool bTemp = entry.Value.timeLength == 0.0f;
                float rateAtkMax = 0f;
                foreach (JDictEffective info in entry.Value.listEffective)
                {
                    if (typeTo != info.m_nType)
                    {
                        continue;
                    }
                    if (bBanStun)
                    {
                        cumeVal = 1f;
                        continue;
                    }

                    float smallFactor = entry.Value.lv;
                    if (typeTo == 13)
                    {
                        smallFactor = 1;
                    }
                    else if (typeTo == (int)Stat.Type.GroggySelfRegenerate && entry.Value.builder)
                    {
                        if (rateAtkMax == 0)
                        {
                            UnitBuilder bui = entry.Value.builder;
                            rateAtkMax = ((float)bui.atk + bui.buffVal[0]) * (1.0f + bui.buffVal[1]);
                        }
                        smallFactor *= rateAtkMax;
                    }

                    // Regeneration from an untimed buff is kept apart, so it goes to
                    // rcvHPG_Infinite or rcvHPX_Infinite rather than to buffVal.
                    if (bTemp && bIsLife)
                    {
                        timeVal += (info.m_fValue * smallFactor);
                    }
                    else
                    {
                        cumeVal += (info.m_fValue * smallFactor);
                    }
                }
            }

            // When stun turns on and the unit held no stun before, its reserved but unstarted
            // skills are removed from the queues and unreserved. The old value is read here,
            // before it is overwritten below.
            if (bBanStun)
            {
                // NOTE: 스턴 해제
                if ((float)unitTo.buffVal[(int)Stat.Type.Stun] <= 0f && cumeVal > 0f)
                {
                    foreach (StateSkill ss in unitTo.stateSkill)
                    {
                        if (null == ss) continue;
                        if (ss.started) continue;
                        if (!ss.reserved) continue;
                        CancelAction(unitTo, ss.evt);
                        ss.reserved = false;
                    }
                }
            }

            // The stat is overwritten, not added to, so the sum above must include every buff.
            unitTo.buffVal[typeTo] = cumeVal;
            if (bIsLife)
            {
                if (typeTo == (int)Stat.Type.GroggySelfRegenerate)
                {
                    unitTo.rcvHPG_Infinite = timeVal;
                }
                else if (typeTo == (int)Stat.Type.SelfRegenerate)
                {
                    unitTo.rcvHPX_Infinite = timeVal;
                }
            }
        }


        /// <summary>
        /// Ends every timed buff and empties the list; the entries stay in dicBuff and stats are
        /// not rebuilt.
        /// </summary>
        private void ClearAllBuff()
        {
            while (listBuffTimeLimit.Count > 0)
            {
                listBuffTimeLimit[0].End();
                listBuffTimeLimit.RemoveAt(0);
            }
        }

        /// <summary>
        /// Ends timed buffs whose level time has run out. It collects their uids first, because the
        /// list cannot change while it is enumerated, then rebuilds each affected stat and removes
        /// the buff. Example: a buff started at 12.0 with length 5 expires on the first frame at or
        /// after 17.0.
        /// </summary>
        private void _update_buff()
        {
            List<int> listTemp = new List<int>();
            foreach (AdjustBuff adjustBuff in listBuffTimeLimit)
            {
                if(Time.timeSinceLevelLoad - adjustBuff.timeToStart < adjustBuff.timeLength)
                {
                    continue;
                }
                adjustBuff.End();
                listTemp.Add(adjustBuff.uid);
            }
            foreach(int i in listTemp)
            {
                AdjustBuff adjustBuff;
                if (!dicBuff.TryGetValue(i, out adjustBuff))
                {
                    continue;
                }
                foreach(JDictEffective info in adjustBuff.listEffective)
                {
                    CalcBuff(info.m_nType, adjustBuff.target);
                }
                listBuffTimeLimit.Remove(adjustBuff);
                dicBuff.Remove(i);
            }
        }

        public void StartZoom(bool left, float timeLength)
        {
            // 신규 배치에 의해 사용하지 않음
        }

        /// <summary>
        /// Holds the camera on one team until EndTeamFocus. The point at active_x + 1 (left) or
        /// active_x + 5 (right), at height -1, is moved along its line from the rest point to
        /// zoom_foucs units away. Example: active_x 10 on the left, with rest y 9 and z -17, gives
        /// roughly (11, 6.97, -13.55).
        /// </summary>
        public void StartTeamFocus(bool left)
        {
            timeRecoverZoom = float.MaxValue;
            timeRecoverEnd = 0.0f;
            targetZoom = new Vector3(left ? active_x + 1.0f : active_x + 5.0f, -1.0f, 0.0f);
            Vector3 center = new Vector3(targetZoom.x, basic_pos.x, basic_pos.y);
            targetZoom = center + (targetZoom - center).normalized * zoom_foucs;
        }

        public void EndTeamFocus()
        {
            // Starts the return to rest on the next camera update; the tiny offset puts the start
            // already in the past.
            timeRecoverZoom = Time.realtimeSinceStartup - 0.001f;
        }

        /// <summary>
        /// Back-off runs first so that it also ends during victory. Victory uses its own camera,
        /// and bStopUpdate freezes the rest.
        /// </summary>
        private void _update_camera()
        {
            _update_back_off();

            if (state == StateBattle.Victory)
            {
                _victory_cam();
                return;
            }
            if (bStopUpdate)
            {
                return;
            }
            _move_cam();
            _update_shake();
            if (!valide_prev_cam)
            {
                valide_prev_cam = true;
                prevCam = cam.transform.localPosition;
            }
            Vector3 camPos = prevCam;
            if (timeRecoverZoom < Time.realtimeSinceStartup)
            {
                if (timeRecoverEnd == 0.0f)
                {
                    // The end time and the start position are computed once per recovery.
                    timeRecoverEnd = timeRecoverZoom + (timeToSplit == 0.0f ? time_recover : time_recover_split);
                    recoverZoom = camPos;
                }
                if (Time.realtimeSinceStartup < timeRecoverEnd)
                {
                    Vector3 toPos = new Vector3(posCam, basic_pos.x, basic_pos.y);
                    float rate = ((Time.realtimeSinceStartup - timeRecoverZoom) / (timeRecoverEnd - timeRecoverZoom));
                    // Cosine ease in and out: a rate of 0.25 becomes 0.15, and 0.5 stays 0.5.
                    rate = 0.5f - Mathf.Cos(rate * Mathf.PI) * 0.5f;
                    camPos = recoverZoom * (1.0f - rate) + toPos * rate;
                }
                else
                {
                    camPos = new Vector3(posCam, basic_pos.x, basic_pos.y);
                }

            }
            else
            {
                Vector3 real = targetZoom;
                if (timeToSplit != 0.0f)
                {
                    real.y += 0.8f;
                }
                // Exponential follow: each frame closes (1 - rate) of the gap, with the target
                // raised 0.8 in y during a split.
                camPos += (real - camPos) * (1.0f - (timeToSplit == 0.0f ? cam_spd_rate : cam_spd_rate_split));
            }
            // prevCam is stored before shake is added, so shake never builds up.
            prevCam = camPos;
            camPos.x += shake;
            cam.transform.localPosition = camPos;

            _update_split();
            if (background)
            {
                background.UpdateCamera(cam.transform.localPosition.x);
            }

            // Pressing S triggers a left shake.
            if (Input.GetKeyDown(KeyCode.S))
            {
                Shake(true);
            }
        }

        public void StartBackOff(float sec)
        {
            StartBackOff(sec, Color.black);
        }

        /// <summary>
        /// Extends a back-off but never shortens one: a request that would end before the current
        /// end is ignored. Example: with the end at 20, a 1 s request at level time 15 ends at 16
        /// and is dropped. While active, the camera clears to the solid colour and the background
        /// is hidden.
        /// </summary>
        public void StartBackOff(float sec, Color col)
        {
            float prepare = (Time.timeSinceLevelLoad + sec);
            if (prepare < timeToBackOff)
            {
                return;
            }
            timeToBackOff = prepare;

            cam.clearFlags = CameraClearFlags.Color;
            cam.backgroundColor = col;
            if (background)
            {
                background.gameObject.SetActive(false);
            }
        }

        public void Shake(bool left)
        {
            Shake(left, left ? shake_power : -shake_power);
        }

        public void Shake(bool left, float power)
        {
            shake_target = power;
        }

        /// <summary>
        /// Moves shake toward its target at 10 units per second. On arrival the target flips and
        /// halves, from 0.3 to -0.15 to 0.075, producing a decaying wobble.
        /// </summary>
        private void _update_shake()
        {
            shake = Mathf.MoveTowards(shake, shake_target, Time.deltaTime * 10.0f);
            if (shake == shake_target)
            {
                shake_target = shake_target * -0.5f;
            }
        }

        private void _update_back_off()
        {
            if (timeToBackOff == 0.0f)
            {
                return;
            }
            // When the end time passes, depth clearing and the background are restored.
            float now = (timeToBackOff - Time.timeSinceLevelLoad);
            if (now < 0.0f)
            {
                timeToBackOff = 0.0f;
                cam.clearFlags = CameraClearFlags.Depth;
                if (background)
                {
                    background.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Moves posCam toward active_x + 3.5 at a speed that grows with distance and with frame
        /// time: (|gap| + 1) * (1 - 0.5^dt). Example: dt 0.016 with a gap of 3 gives about 0.044
        /// per frame. dt has a floor of 0.01.
        /// </summary>
        private void _move_cam()
        {
            posBest = active_x + 3.5f;

            float speed = Mathf.Abs(posBest - posCam) + 1.0f;
            speed = speed * (1.0f - Mathf.Pow(cam_auto_move_speed, Mathf.Max(0.01f, Time.deltaTime)));
            posCam = Mathf.MoveTowards(posCam, posBest, speed);
        }

        /// <summary>
        /// Orbits the camera around listVictory's centroid, 16 units out; the centroid and the
        /// starting pose are captured on the first call. Spin speed rises linearly to spdMaxCamVic
        /// over timeMaxSpdCamVic, then eases toward spdMinCamVic until timeMinSpdCamVic. Pitch goes
        /// from -20 to 10 degrees with a sine ease over timeToLookUp while the centre rises from 1
        /// to 2, and position and rotation blend in from the old pose over timeBlendCamVic.
        /// </summary>
        private void _victory_cam()
        {
            if (listVictory.Count == 0)
            {
                return;
            }

            float dt = (Time.realtimeSinceStartup - timeStartVictory);

            if (centerVictory.y == 0)
            {
                foreach (UnitBattle unit in listVictory)
                {
                    centerVictory += unit.GetVecPos();
                }
                centerVictory /= (float)listVictory.Count;
                centerVictory.y = 0.1f;

                prevCam = cam.transform.localPosition;
                prevCamRot = cam.transform.localRotation;
            }

            float spdRot = 0;

            if (dt < timeMaxSpdCamVic)
            {
                float progress = dt / timeMaxSpdCamVic;
                spdRot = spdMaxCamVic * progress;
            }
            else
            {
                float progress = (dt - timeMaxSpdCamVic) / (timeMinSpdCamVic - timeMaxSpdCamVic);
                progress = Mathf.Min(1.0f, progress);
                spdRot = spdMinCamVic * progress + spdMaxCamVic * (1.0f - progress);
            }
            camRotVic += (spdRot * Time.deltaTime);

            float progressLookUp = Mathf.Min(1.0f, dt / timeToLookUp);
            progressLookUp = Mathf.Sin(Mathf.PI * 0.5f * progressLookUp);
            float rotUp = (-20.0f * (1.0f - progressLookUp)) + (10.0f * progressLookUp);
            centerVictory.y = 1.0f + progressLookUp * 1.0f;

            float progressBlend = Mathf.Min(1.0f, dt / timeBlendCamVic);
            progressBlend = Mathf.Sin(Mathf.PI * 0.5f * progressBlend);

            Quaternion rot = Quaternion.AngleAxis(camRotVic, Vector3.down) * Quaternion.AngleAxis(rotUp, Vector3.left);
            Quaternion real = Quaternion.Lerp(prevCamRot, rot, progressBlend);
            cam.transform.localRotation = real;
            float zoom = 16.0f;
            Vector3 posTar = centerVictory + (rot * (Vector3.back * zoom));
            Vector3 posReal = Vector3.Lerp(prevCam, posTar, progressBlend);
            cam.transform.localPosition = posReal;
        }

        /// <summary>
        /// Each name binds an animation event key to a handler below; the same names are released
        /// in _destroy_event.
        /// </summary>
        private void _init_event()
        {
            EventKey.RegisterRunable("make_eff", EventMakeEffect);
            EventKey.RegisterRunable("hit_target", EventHitTarget);
            EventKey.RegisterRunable("buff_target", EventBuffTarget);
            EventKey.RegisterRunable("dash", EventDash);
            EventKey.RegisterRunable("back_off", EventBackOff);
            EventKey.RegisterRunable("twinkle", EventTwinkle);
            EventKey.RegisterRunable("rot_identity", EventRotIdentity);
            EventKey.RegisterRunable("slow", EventSlow);
            EventKey.RegisterRunable("shake", EventShake);
            EventKey.RegisterRunable("suicide", EventSuicide);
        }

        private void _destroy_event()
        {
            EventKey.UnregisterRunable("make_eff");
            EventKey.UnregisterRunable("hit_target");
            EventKey.UnregisterRunable("buff_target");
            EventKey.UnregisterRunable("dash");
            EventKey.UnregisterRunable("back_off");
            EventKey.UnregisterRunable("twinkle");
            EventKey.UnregisterRunable("rot_identity");
            EventKey.UnregisterRunable("slow");
            EventKey.UnregisterRunable("shake");
            EventKey.UnregisterRunable("suicide");
        }

        /// <summary>
        /// Removes the unit that fired the key.
        /// </summary>
        private void EventSuicide(Transform transUnit, EventKey key)
        {
            UnitBattle unitBattle = transUnit.GetComponent<UnitBattle>();
            if (null == unitBattle)
                return;

            RemoveUnit(unitBattle);
        }

        private void EventRotIdentity(Transform transUnit, EventKey key)
        {
            transUnit.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// values[0] is the duration and values[1] the scale, both for the Skill slowdown slot.
        /// </summary>
        private void EventSlow(Transform transUnit, EventKey key)
        {
            if(key.values.Length < 2)
            {
                return;
            }

            StartTimeScale(TimeReason.Skill, key.values[0], key.values[1]);
        }

        /// <summary>
        /// Adds an effect on the unit. With cmds[1] set to by_attr_0 and an attribute of 0-4, the
        /// attribute's initial is appended to the effect id. values[0] is a bone index (-1 when
        /// absent), and values[1] is a start delay.
        /// </summary>
        private void EventMakeEffect(Transform transUnit, EventKey key)
        {
            if (key.PassFilter(transUnit) == false)
            {
                return;
            }

            string id_eff = key.cmds[0];

            if (null != transUnit && key.cmds.Length > 1 && key.cmds[1] == "by_attr_0")
            {
                UnitBuilder unitBuilder = transUnit.GetComponent<UnitBuilder>();
                if (null != unitBuilder && (int)unitBuilder.attr > -1 && (int)unitBuilder.attr < 5)
                {
                    id_eff += Stat.colInitial[(int)unitBuilder.attr];
                }
            }

            int bone = key.values.Length > 0 ? (int)key.values[0] : -1;
            Effect effCreated = EffManager.single.AddUnitEff(id_eff, transUnit, bone);
            if (null != effCreated && key.values.Length > 1)
            {
                effCreated.SetDelay(key.values[1]);
            }
        }

        /// <summary>
        /// Applies a named buff from the unit's current skill; cmds[0] names the buff, or use_dict
        /// takes the name from the skill's data. values[0] picks the targets: -2 means the caster,
        /// -1 every skill target, and any other value one target index, overridden by key.target
        /// when that is set. An enemy target that avoids shows a zero label and gets no buff.
        /// </summary>
        private void EventBuffTarget(Transform transUnit, EventKey key)
        {
            UnitBattle unitTo = transUnit.GetComponent<UnitBattle>();
            if (unitTo == null)
            {
                return;
            }

            if(key.PassFilter(unitTo) == false)
            {
                return;
            }

            StateSkill ss = unitTo.GetStateSkill(key.ani);

            //////////////////////////////////////////////////////////////////////////
            // 스킬 레벨에 따른 추가 랜차지
            float charge_auto = (float)ss.charged_after_skill;
            // Charge level plus bonusCharge for each level above one. Example: a charge value of 3
            // with bonusCharge 0.5 gives 3 + 2 * 0.5 = 4, which is passed as the buff level.
            if(ss.charged_after_skill > StateSkill.USE_CHARGE.UC_ONE)
            {
                charge_auto += ((int)ss.charged_after_skill - 1) * (float)UnitBattle.bonusCharge;
            }

            string name = key.cmds[0];
            if (name.ToLower() == "use_dict")
            {
                if (ss.info == null)
                {
                    return;
                }
                name = ss.info.m_strBuffID;
            }
            int idxTarget = (int)key.values[0];
            switch (idxTarget)
            {
                case -2:
                    // 자신
                    AdjustBuff(name, unitTo, unitTo, charge_auto);
                    break;

                case -1:
                    // 다수 타겟
                    foreach (UnitBattle tar in ss.tarUnits)
                    {
                        if (tar == null)
                        {
                            continue;
                        }
                        AdjustBuff(name, unitTo, tar, charge_auto);
                    }
                    break;

                default:
                    if (key.target > -1)
                    {
                        idxTarget = key.target;
                    }
                    // An index past the end of the target list applies nothing.
                    if (idxTarget < ss.tarUnits.Count)
                    {
                        UnitBattle tar = ss.tarUnits[idxTarget];
                        if (tar != null)
                        {
                            if (unitTo.friendly != tar.friendly)
                            {
                                if (tar.IsAvoid())
                                {
                                    GameObject goLabel = GUIMgr.single.Create(GUIContainer.single.GetGUI("damagelabel"), tar.gameObject);
                                    if (goLabel)
                                    {
                                        FrameDmgLabel script = goLabel.GetComponent<FrameDmgLabel>();
                                        script.Play(0);
                                    }
                                    return;
                                }
                            }
                            AdjustBuff(name, unitTo, tar, charge_auto);
                        }
                    }
                    break;
            }
        }

        private void EventShake(Transform transUnit, EventKey key)
        {
            UnitBattle unitBattle = transUnit.GetComponent<UnitBattle>();
            if (null == unitBattle)
                return;

            if (key.values.Length < 1)
                return;

            Shake(unitBattle.friendly, key.values[0]);
        }

        /// <summary>
        /// Deals one hit from the unit firing the key to one skill target. It checks the target
        /// index and handles an empty cell, a tagged-out target and avoidance. It then computes
        /// damage, shows labels and effects, and applies reflect and counter damage to the
        /// attacker.
        /// </summary>
        private void EventHitTarget(Transform transUnit, EventKey key)
        {
            UnitBattle unitFrom = transUnit.GetComponent<UnitBattle>();
            if (unitFrom == null)
            {
                return;
            }

            if (key.PassFilter(unitFrom) == false)
            {
                return;
            }

            StateSkill ss = unitFrom.GetStateSkill(key.ani);

            // key.target overrides values[0] as the target index.
            int target = key.target > -1 ? key.target : (int)key.values[0];
            if (target < 0 || ss.tarUnits.Count - 1 < target)
            {
                Debug.LogError(unitFrom.name + " use target " + target + " / " + ss.tarUnits.Count);
                return;
            }

            UnitBattle unitTo = ss.tarUnits[target];
            if (unitTo == null)
            {
                // An empty target cell only gets a miss effect at its recorded position.
                EffManager.single.AddFreeEff("greedhit", ss.tarPoses[target]);
                return;
            }
            if (unitTo.state == UnitBattle.State.Tagout)
            {
                return;
            }
            if (unitTo.IsAvoid())
            {
                GameObject goLabel = GUIMgr.single.Create(GUIContainer.single.GetGUI("damagelabel"), unitTo.gameObject);
                if (goLabel)
                {
                    FrameDmgLabel script = goLabel.GetComponent<FrameDmgLabel>();
                    script.Play(0);
                }
                return;
            }

            // Special attacks shake the camera toward the target's side.
            if(key.ani == AniCat.AtkSpc1 || key.ani == AniCat.AtkSpc2)
            {
                Shake(unitTo.friendly);
            }

            // PER_UNIT => 사격형(다중타수) 타격에 대한 이펙트위치 명시(i.e towerGunFriend_*)
            Vector3 posHitView = ss.evt.perUnit ? Vector3.zero : ss.tarPoses[target];
            // A per-unit event passes a zero hit position.
            unitTo.Hit(unitFrom.transform, posHitView);
            float fAtkCriPower = unitFrom.GetCriticalPower();

            //////////////////////////////////////////////////////////////////////////
            // Actual Dmg
            float charge_auto = (float)ss.charged_after_skill;
            if(ss.charged_after_skill > StateSkill.USE_CHARGE.UC_ONE)
            {
                charge_auto += ((int)ss.charged_after_skill - 1) * (float)UnitBattle.bonusCharge;
            }
            // Skills without data use an attack rate of 1.
            float atkRate = ss.info == null ? 1.0f : ss.info.m_fAtkPower;

            // 일반 공격에만 적용하는 An 버프
            float atkRateNor = 0;
            if (key.ani == AniCat.AtkNor)
            {
                atkRateNor = unitFrom.buffVal[2];
            }

            float rateSmall = unitFrom.buffVal[1];
            float fixedAtk = unitFrom.buffVal[0];
            float rateAttr = unitFrom.GetAttrBonus(unitTo);

            // Example: atk 100, fixed 0, values[1] 1.5, charge 1, atkRate 1, no rate buffs, crit
            // 1, attribute 1, and a target with buffVal[4] 0.2 and buffVal[3] -10 give 150 * 1.2 -
            // 10 = 170. The target's buffVal[4] scales the hit, and its buffVal[3] adds a flat
            // amount.
            JFloat dmg = ((unitFrom.atk + fixedAtk) * key.values[1]) * charge_auto * atkRate * (1.0f + rateSmall + atkRateNor) * fAtkCriPower * rateAttr * (1.0f + unitTo.buffVal[4]) + unitTo.buffVal[3];

            // A negative result, possible through buffVal[3], is clamped to 0.
            if ((float)dmg < 0)
            {
                dmg = 0;
            }

            unitTo.ChangeHP(-(float)dmg);
            AddWorldHP(unitTo);

            unitFrom.totalDmg += (float)dmg;

            // Labels only hits of at least 1 after truncation; any critical power other than 1
            // picks the critical label.
            if ((int)(float)dmg > 0)
            {
                GameObject goLabel = GUIMgr.single.Create(GUIContainer.single.GetGUI(fAtkCriPower != 1.0f ? "damagelabelcritical" : "damagelabel"), unitTo.gameObject);
                if (goLabel)
                {
                    FrameDmgLabel script = goLabel.GetComponent<FrameDmgLabel>();
                    script.Play((int)-(float)dmg);
                }
            }

            string id_eff;
            if (key.cmds.Length > 0)
            {
                id_eff = key.cmds[0];
            }
            else
            {
                id_eff = "sword";
            }
            // Applies the same attribute suffix as EventMakeEffect; the hit effect id is then hit_
            // plus this id.
            if (unitFrom != null && key.cmds.Length > 1 && key.cmds[1] == "by_attr_0")
            {
                if ((int)unitFrom.attr > -1 && (int)unitFrom.attr < 5)
                {
                    id_eff += Stat.colInitial[(int)unitFrom.attr];
                }
            }
            if (id_eff.Length > 0)
            {
                EffManager.single.AddUnitEff("hit_" + id_eff, unitTo.transform);
            }

            //////////////////////////////////////////////////////////////////////////
            // Hit Effect by Key.cmds[0]
            Color colBright = Color.white;
            if (id_eff == "fire" || id_eff == "sword_spcb")
            {
                colBright = Color.yellow;
            }
            else if (id_eff == "ice" || id_eff == "sword_spcb")
            {
                colBright = Color.cyan;
            }
            unitTo.Twinkle(0.08f, colBright);

            //////////////////////////////////////////////////////////////////////////
            // Reflect to me
            float reflect = (float)unitFrom.buffVal[13] * (float)dmg;
            // reflect heals the attacker by its buffVal[13] fraction of the damage dealt. turn is
            // counter damage when the target has buffVal[12], computed from the target's attack in
            // the same way as the formula above. The attacker's HP changes by reflect - turn.
            // Example: reflect 20 and turn 50 take 30 from the attacker and add 30 to the target's
            // total.
            float turn = 0;
            float fixedAtkUnitTo = unitTo.buffVal[12];
            if (fixedAtkUnitTo > 0)
            {
                rateSmall = unitTo.buffVal[1];
                fixedAtk = unitTo.buffVal[0];
                turn = (((float)unitTo.atk + fixedAtk) * fixedAtkUnitTo) *
                       (1.0f + rateSmall) * (1.0f + unitFrom.buffVal[4]) + unitFrom.buffVal[3];
            }

            float value = reflect - turn;
            if (value != 0)
            {
                unitFrom.ChangeHP(value);
                AddWorldHP(unitFrom);
                unitTo.totalDmg -= value;

                if ((int)value != 0)
                {
                    GameObject goLabel = GUIMgr.single.Create(GUIContainer.single.GetGUI("damagelabel"), unitFrom.gameObject);
                    if (goLabel)
                    {
                        FrameDmgLabel script = goLabel.GetComponent<FrameDmgLabel>();
                        script.Play((int)value);
                    }
                }
            }
        }

        /// <summary>
        /// A cmds[0] of line dashes to a point beside the target, and back dashes backward by
        /// values[0]; any other command dashes with values[0] and values[1].
        /// </summary>
        private void EventDash(Transform transUnit, EventKey key)
        {
            UnitBattle unit = transUnit.GetComponent<UnitBattle>();
            if (unit == null)
            {
                return;
            }

            bool bDash = true; // or back dash
            bool bDashLine = false;

            if (key.cmds[0] == "line")
            {
                bDashLine = true;
            }
            else if (key.cmds[0] == "back")
            {
                bDash = false;
            }

            if (!bDash)
            {
                unit.BackDash(key.values[0]);
            }
            else if (bDashLine)
            {
                StateSkill ss = unit.GetStateSkill(key.ani);
                float assistMarin = 0;
                if (key.values.Length > 1)
                {
                    assistMarin = key.values[1];
                }

                float posCoord;
                // Distance_Front dashes to 2 + margin units short of the first target. Otherwise
                // the dash goes to the middle of the field, active_x + 3 for friendly units and
                // active_x + 4 for enemies, shifted back by the margin.
                if (ss.evt.auto_target == AniEvent.AutoTarget.Distance_Front)
                {
                    posCoord = ss.tarPoses[0].x + (unit.friendly ? -2f - assistMarin : 2f + assistMarin);
                }
                else
                {
                    posCoord = unit.friendly ? active_x + 3 - assistMarin : active_x + 4 + assistMarin;
                }

                unit.Dash(key.values[0], new Vector3(posCoord, 0, ss.tarPoses[0].z), key.alg);
            }
            else
            {
                unit.Dash(key.values[0], key.values[1], key.alg);
            }
        }

        /// <summary>
        /// values[0] is the duration. custom with four values uses values[1..3] as the colour, and
        /// by_attr_0 on a Black-attribute unit skips the back-off entirely.
        /// </summary>
        private void EventBackOff(Transform transUnit, EventKey key)
        {
            if (key.values.Length == 0)
            {
                return;
            }

            Color col = Color.black;
            if (key.cmds.Length > 0)
            {
                if (key.cmds[0] == "custom" && key.values.Length > 3)
                {
                    col = new Color(key.values[1], key.values[2], key.values[3]);
                }
                else
                {
                    UnitBuilder unitBuilder = transUnit.GetComponent<UnitBuilder>();
                    if (null != unitBuilder && key.cmds[0] == "by_attr_0" && Stat.UnitAttr.Black == unitBuilder.attr)
                    {
                        return;
                    }
                }
            }

            StartBackOff(key.values[0], col);
        }

        /// <summary>
        /// values[0] is the duration. Four values give a custom colour; otherwise by_attr_0 uses
        /// the attribute colour for attributes 0-4, and the colour is white in all other cases.
        /// </summary>
        private void EventTwinkle(Transform transUnit, EventKey key)
        {
            if (key.values.Length == 0)
            {
                return;
            }

            UnitBattle unitBattle = transUnit.GetComponent<UnitBattle>();
            if (null == unitBattle)
                return;

            Color col = Color.white;
            if (key.values.Length > 3)
            {
                col = new Color(key.values[1], key.values[2], key.values[3]);
            }
            else if (key.cmds.Length > 0 && key.cmds[0] == "by_attr_0")
            {
                if (-1 < (int)unitBattle.attr && (int)unitBattle.attr < 5)
                {
                    col = Stat.colAttr[(int)(unitBattle.attr)];
                }
            }

            unitBattle.Twinkle(key.values[0], col);
        }

        /// <summary>
        /// Opens the split banner. An empty msg shows a charge percentage counting up to charge,
        /// with a sub label for charge_real 2 to 5 (DOUBLE to MAX CHARGE). A message for the friend
        /// helper gets the YOUR FRIEND sub label.
        /// </summary>
        private void StartSplitMsg(int charge_real, int charge, string msg)
        {
            uiSplitMsg.gameObject.SetActive(true);
            show_charge_power = (msg.Length == 0);
            powerToShow = charge;
            splitMsgLine = 500;

            lbSplitMsg.text = msg;
            bool bSub = false;

            if (msg.Length == 0)
            {
                //////////////////////////////////////////////////////////////////////////
                // 스킬
                if (charge_real > 1)
                {
                    bSub = true;
                    lbSplitMsgSub.text = text_charge[charge_real - 2];
                }
            }
            else if (ownerSplit == unitFriendHelper)
            {
                bSub = true;
                lbSplitMsgSub.text = "YOUR FRIEND";
            }
            lbSplitMsgSub.gameObject.SetActive(bSub);

            UpdateSplitMsg(true);
        }

        /// <summary>
        /// Animates the banner from level time and real time since the split: it extends over 1/3
        /// s, counts up over 0.625 s and tilts from 5 to 20 degrees over 2.5 s. Opening scales down
        /// and fades in; closing scales up and fades out.
        /// </summary>
        private void UpdateSplitMsg(bool first)
        {
            float time = Time.realtimeSinceStartup - timeToSplit;
            float gap = Time.timeSinceLevelLoad - timeToSplitRect;

            float extendRate = Mathf.Min(1.0f, gap * 3.0f);
            float fadeRate = Mathf.Min(1.0f, gap * 1.6f);
            float turnRate = Mathf.Min(1.0f, time * 0.4f);

            float realLine = 0f;

            if (outSplit)
            {
                realLine = -500f;
                float scaleTemp = 1.2f + extendRate * 0.7f;
                lbSplitMsg.transform.localScale = Vector3.one * scaleTemp;
                uiSplitMsg.alpha = 1.0f - extendRate; ;
                float distTemp = (4.0f + extendRate * 8.0f);
                lbSplitMsg.effectDistance = (Vector2.one * distTemp);
                lbSplitMsg.effectColor = new Color(1.0f, 0.22f, 0.0f, 0.5f) * (1.0f - extendRate) + new Color(1.0f, 1.0f, 0.0f, 1.0f) * extendRate;
            }
            else
            {
                //////////////////////////////////////////////////////////////////////////
                // Show

                // Counting
                if (show_charge_power)
                {
                    // The percentage eases from 100 to powerToShow; for example, 250 at fadeRate
                    // 0.5 reads 175%.
                    string temp = (Mathf.RoundToInt((100.0f * (1.0f - fadeRate) + (powerToShow * (fadeRate))))) + "%";

                    if (lbSplitMsg.text != temp)
                        lbSplitMsg.text = temp;
                }

                // Scale + Disp Line
                float scaleTemp = 1.2f * extendRate + (1.0f - extendRate) * 1.9f;
                lbSplitMsg.transform.localScale = Vector3.one * scaleTemp; // 커질 걸 대비해 기존 크기)
                uiSplitMsg.alpha = extendRate;
                float distTemp = (4.0f + (1.0f - extendRate) * 8.0f);
                lbSplitMsg.effectDistance = (Vector2.one * distTemp); // 이후 줄어듬
                lbSplitMsg.effectColor = new Color(1.0f, 0.22f, 0.0f, 0.5f) * (extendRate) + new Color(1.0f, 1.0f, 0.0f, 1.0f) * (1.0f - extendRate);
            }


            // Slide
            float pow = Mathf.Pow(0.95f, Mathf.Max(0.5f, Time.unscaledDeltaTime * 60.0f));
            // The slide keeps 95% of the gap per 60 Hz frame, adjusted by frame time, with a floor
            // of half a frame.
            float unpow = (1f - pow);

            splitMsgLine += (realLine - splitMsgLine) * unpow;

            lbSplitMsgSub.transform.localPosition = new Vector3(-splitMsgLine, 110f, 0f);
            trSplitLineUp.localPosition = new Vector3(splitMsgLine, 60f, 0f);
            trSplitLineDn.localPosition = new Vector3(-splitMsgLine, -65f, 0f);

            // Spacing
            lbSplitMsg.spacingX = Mathf.RoundToInt(5.0f); // 아직 추가조건 없음

            // Rotation
            uiSplitMsg.transform.localRotation = Quaternion.AngleAxis(5f + turnRate * 15f, Vector3.forward);
        }

        private void EndSplitMsg()
        {
            uiSplitMsg.gameObject.SetActive(false);
        }

        /// <summary>
        /// Queues a split. Skill splits are dropped when the battle boost option is off, and Atk
        /// requires a skill. The owner goes to layer 11 at once.
        /// </summary>
        public void PushSplit(UnitBattle owner, SpcSplit spcTo, float timeStartHitTo, float timeEndHitTo,StateSkill skillTo)
        {
            if (!Any.options[(int)Any.OPT.BATTLE_BOOST].on && skillTo != null)
            {
                return;
            }
            if (spcTo == SpcSplit.Atk && skillTo == null)
            {
                Debug.LogError("Can not push special split");
                return;
            }
            listSplit.Add(new SpecialSplit(owner, spcTo, timeStartHitTo, timeEndHitTo, skillTo));
            Any.SetLayerChildExcludeCore(owner.transform, 11);
        }

        /// <summary>
        /// 회전 연출
        /// </summary>
        private bool PopSplit(bool force_pop)
        {
            // Starts the next queued split. Returns false when nothing is queued or while the
            // active split closes. Without force, a split already running lets the next one in
            // only from gap_spc_start before its first hit. On success it resets the split state,
            // picks the energy texture by the owner's attribute, may turn Atk into Buff, sets the
            // end time, moves units to layer 11, opens the split camera for a fresh split, and
            // starts the banner for friendly owners.
            if (listSplit.Count == 0)
            {
                return false;
            }

            bool bContinue = timeToSplit > 0.0f;

            if (bContinue && outSplit)
            {
                return false;
            }

            SpecialSplit ss = listSplit[0];
            if (!force_pop)
            {
                if (bContinue)
                {
                    if (Time.timeSinceLevelLoad < ss.timeStartHit - gap_spc_start)
                    {
                        return false;
                    }
                }
            }

            Debug.Log("Force : " + force_pop + ", Continue : " + bContinue);
            Debug.Log("Time : " + Time.timeSinceLevelLoad);
            Debug.Log("StartHit : " + ss.timeStartHit);

            listSplit.RemoveAt(0);
            outSplit = false;
            setSplitCam = !bContinue;
            angleSplitBuff = 0.0f;

            timeToSplit = Time.realtimeSinceStartup;
            timeToSplitRect = Time.timeSinceLevelLoad;
            ownerSplit = ss.owner;
            spcSplit = ss.spcSplit;
            trBackEnergy.renderer.material.mainTexture = UITexContainer.single.GetTex("energy" + Stat.colInitial[(int)ownerSplit.attr]);

            if (bContinue)
            {
                // When continuing from an open split, the rect base is moved back 0.5 s, past the
                // 0.25 s opening, so the viewport stays fully open, and time slows to 0.3 for 0.5
                // s.
                timeToSplitRect -= 0.5f;

                StartTimeScale(TimeReason.Special, 0.5f, 0.3f);
            }

            //////////////////////////////////////////////////////////////////////////
            // Setting


            // Damage
            if (spcSplit == SpcSplit.Atk)
            {
                bool exist = false;
                foreach (UnitBattle unit in ss.skill.tarUnits)
                {
                    if (unit == null)
                    {
                        continue;
                    }
                    if (!unit.gameObject.activeSelf)
                    {
                        continue;
                    }
                    exist = true;
                    break;
                }

                // Atk becomes Buff when none of the skill's targets is active.
                if (!exist)
                {
                    spcSplit = SpcSplit.Buff;
                }
            }

            // Buff - 1/3 확률
            if (SpcSplit.Atk == spcSplit && UnityEngine.Random.Range(0, 3) == 0)
            {
                // Even with active targets, Atk becomes Buff one time in three.
                spcSplit = SpcSplit.Buff;
            }

            // 연출이 끝나는 시간
            timeToSplitEnd = ss.timeEndHit + gap_spc_end;

            //////////////////////////////////////////////////////////////////////////
            // 유닛
            Any.SetLayerChildExcludeCore(ownerSplit.transform, 11);

            listSpcUnit.Add(ownerSplit);
            if (spcSplit == SpcSplit.Atk)
            {
                if (ss.skill != null)
                {
                    Vector3 pos = Vector3.zero;
                    int count = 0;
                    foreach (UnitBattle tarUnit in ss.skill.tarUnits)
                    {
                        if (tarUnit == null)
                        {
                            continue;
                        }
                        _add_split_target(tarUnit);
                        ++count;

                        pos += tarUnit.GetVecPos();
                        pos.y += tarUnit.height;
                    }
                    if (count == 0)
                    {
                        // With no targets counted, the camera aims at the enemy window's middle
                        // column, 1.2 high, in row 1.
                        this.tarSplit = POS(active_x + 6, 1.2f, 1);
                    }
                    else
                    {
                        this.tarSplit = pos / (float)count;
                    }
                }
            }

            if (!bContinue)
            {
                trSpcCam.gameObject.SetActive(true);
                trSpcCamReal.camera.rect = new Rect(0.0f, 0.0f, 0.0f, 1.0f);

                // The main camera focuses on the team opposite the owner.
                StartTeamFocus(!ownerSplit.friendly);
                rateBackEnergy = (spcSplit == SpcSplit.Atk ? 0.0f : 1.0f);
            }

            // GUI
            if (ownerSplit.friendly)
            {
                if (null != ss.skill)
                {
                    int extra_per = (int)ss.skill.charged - 1;
                    // Percentage shown: charge * 100, plus bonusCharge * 100 for each extra level.
                    // Example: charge 3 with bonusCharge 0.5 gives 300 + 100 = 400.
                    extra_per = ((int)ss.skill.charged * 100) + Mathf.RoundToInt(UnitBattle.bonusCharge * 100 * extra_per);

                    StartSplitMsg((int)ss.skill.charged, extra_per, string.Empty);
                }
                else if (ss.owner == unitFriendHelper)
                {
                    StartSplitMsg(0, 0, Strings.GetSTR("JOIN"));
                }
            }

            // Sound
            SoundContainer.single.Play("windsunder", 2);

            return true;
        }

        /// <summary>
        /// Either continues straight into a queued split, or starts closing the current one and
        /// lets the main camera recover.
        /// </summary>
        private void _fade_out_split()
        {
            if (timeToSplit == 0.0f || outSplit)
            {
                return;
            }
            if (PopSplit(true))
            {
                return;
            }
            outSplit = true;
            timeToSplitRect = Time.timeSinceLevelLoad;
            EndTeamFocus();
        }

        /// <summary>
        /// Closes the split. It clears timeToSplit, hides the split camera, returns every split
        /// unit to layer 0, restores the full main viewport and hides the banner.
        /// </summary>
        public void EndSplit()
        {
            if (timeToSplit == 0.0f)
            {
                return;
            }
            timeToSplit = 0.0f;
            trSpcCam.gameObject.SetActive(false);

            foreach (var spe in listSpcUnit)
            {
                Any.SetLayerChildExcludeCore(spe.transform, 0);
            }

            listSpcUnit.Clear();
            cam.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
            EndSplitMsg();
        }

        /// <summary>
        /// Adds a unit to the split layer once; duplicates are ignored.
        /// </summary>
        public void _add_split_target(UnitBattle unit)
        {
            if (listSpcUnit.Contains(unit))
            {
                return;
            }
            Any.SetLayerChildExcludeCore(unit.transform, 11);
            listSpcUnit.Add(unit);
        }

        /// <summary>
        /// Runs every camera frame. It first tries to start a queued split, then, while one is
        /// active, opens or closes the viewports, moves the split camera for Atk or Buff, poses the
        /// energy quad and updates the banner.
        /// </summary>
        public void _update_split()
        {
            PopSplit(false);

            if (timeToSplit == 0.0f)
            {
                return;
            }

            if (timeToSplitEnd <= Time.timeSinceLevelLoad)
            {
                _fade_out_split();
            }

            float time = Time.realtimeSinceStartup - timeToSplit;
            float gap = Time.timeSinceLevelLoad - timeToSplitRect;

            // After 0.5 s, same-side units other than the owner whose animation category is None
            // leave the split layer.
            if (0.5f < time)
            {
                foreach (UnitBattle temp in listSpcUnit)
                {
                    if (null == temp) continue;
                    if (temp.friendly != ownerSplit.friendly) continue;
                    if (temp.catAni != AniCat.None) continue;
                    if (temp == ownerSplit) continue;
                    if (temp.gameObject.layer == 0) continue;

                    Any.SetLayerChildExcludeCore(temp.transform, 0);
                }
            }

            // Opening and closing take 0.25 s each, with a sine ease in and a cosine ease out.
            float gapRate = gap * 4.0f;

            float rateRect = Mathf.Clamp(gapRate, 0.0f, 1.0f);

            if (outSplit)
            {
                rateRect = Mathf.Cos(rateRect * 90.0f * Mathf.Deg2Rad);
            }
            else
            {
                rateRect = Mathf.Sin(rateRect * 90.0f * Mathf.Deg2Rad);
            }

            // At full open, the main view starts 0.28 in and the split view is 0.4 wide, so the
            // two overlap. Friendly owners get the split view on the left, and enemy owners get it
            // on the right.
            float beginZone = Mathf.Clamp(0.28f * rateRect, 0.002f, 0.998f);
            float sizeZone = Mathf.Max(0.002f, 0.4f * rateRect);

            if (beginZone > 1.0f)
            {
                beginZone = 0.998f;
            }

            if (ownerSplit.friendly)
            {
                cam.rect = new Rect(beginZone, 0.0f, 1.0f - beginZone, 1.0f);
                trSpcCamReal.camera.rect = new Rect(0.0f, 0.0f, sizeZone, 1.0f);

                trClipper.localPosition = new Vector3((0.25f + 0.14f * rateRect), 0.0f, 0.5002f);
                trClipper.localRotation = Quaternion.AngleAxis(-9f * rateRect, Vector3.forward);
            }
            else
            {
                cam.rect = new Rect(0.0f, 0.0f, 1.0f - beginZone, 1.0f);
                trSpcCamReal.camera.rect = new Rect(1.0f - sizeZone, 0.0f, sizeZone, 1.0f);

                trClipper.localPosition = new Vector3((-0.25f - 0.14f * rateRect), 0.0f, 0.5002f);
                trClipper.localRotation = Quaternion.AngleAxis(9f * rateRect, Vector3.forward);
            }

            // The split ends when closing completes.
            if (outSplit)
            {
                if (gapRate >= 1.0f)
                {
                    EndSplit();
                    return;
                }
            }

            // Easing keeps 90% of the gap per 60 Hz frame.
            float pow = Mathf.Pow(0.9f, Mathf.Max(0.5f, Time.unscaledDeltaTime * 60.0f));
            float unpow = 1.0f - pow;

            if (spcSplit == SpcSplit.Atk)
            {
                // For Atk, the energy quad fades toward its Atk pose.
                rateBackEnergy *= pow;

                Vector3 posTar = tarSplit - ownerSplit.transform.localPosition;
                posTar.y = 0;

                // Over the first third of a second, the angle and offset move from their start
                // values.
                float turnRate = Mathf.Min(1.0f, time * 3f);

                float rotYInit = this.rotY * turnRate + rotYStart * (1.0f - turnRate);
                Vector3 posOff = posOffset * (turnRate) + posOffsetStart * (1.0f - turnRate);
                // When the owner is within 3 units of the target, the camera pulls back and turns
                // further, in proportion to the closeness.
                float rateDist = (3.0f - Mathf.Min(3.0f, posTar.magnitude));
                Vector3 posRemo = v_scroll_rate * rateDist;
                float rotDefYByDist = rotY_by_dist * rateDist;
                if (!ownerSplit.friendly)
                {
                    rotYInit = -rotYInit;
                    posOff.x = -posOff.x;
                    posRemo.x = -posRemo.x;
                    rotDefYByDist = -rotDefYByDist;
                }
                // The camera sits behind and beside the owner, rotated so its frame faces the
                // targets, and is mirrored for enemy owners.
                Vector3 posTarCam = ownerSplit.friendly ? Quaternion.FromToRotation(Vector3.right, posTar.normalized) * (posOff + new Vector3(-1.37f, ownerSplit.height, -1f - 0.4f) + posRemo) + ownerSplit.transform.localPosition : Quaternion.FromToRotation(Vector3.left, posTar.normalized) * (posOff + new Vector3(1.37f, ownerSplit.height, -1f - 0.4f) + posRemo) + ownerSplit.transform.localPosition;

                if (setSplitCam)
                {
                    trSpcCam.localPosition = posTarCam;
                }
                else
                {
                    trSpcCam.localPosition += (posTarCam - trSpcCam.localPosition) * (unpow);
                }

                Vector3 posTarLook = tarSplit;
                // rot y axis from rotInit, add rot from charge, rotX, rotZ
                Quaternion rotTarCam = Quaternion.FromToRotation(Vector3.forward, posTarLook - trSpcCam.localPosition) * Quaternion.AngleAxis(rotYInit + rotDefYByDist, Vector3.up) * Quaternion.AngleAxis(rotX, Vector3.right) * Quaternion.AngleAxis(ownerSplit.friendly ? rotZ : -rotZ, Vector3.forward);
                if (setSplitCam)
                {
                    trSpcCam.localRotation = rotTarCam;
                }
                else
                {
                    trSpcCam.localRotation = Quaternion.Lerp(trSpcCam.localRotation, rotTarCam, unpow);
                }

                if (setSplitCam)
                {
                    setSplitCam = false;
                }
            }
            else if (spcSplit == SpcSplit.Buff)
            {
                // For Buff, the energy quad eases toward its Buff pose, and the camera orbits the
                // owner at about 12.65 radians per second at first, slowing to 1.15 after one
                // second.
                rateBackEnergy += (1.0f - rateBackEnergy) * unpow;

                float speedRate = 1.0f - Mathf.Sin( Mathf.Min( 1.0f, time ) * 90.0f * Mathf.Deg2Rad );
                angleSplitBuff += (Time.unscaledDeltaTime * 0.5f + Time.unscaledDeltaTime * speedRate * 5f) * 2.3f;

                Vector3 posUnit = ownerSplit.transform.localPosition;
                posUnit.y += ownerSplit.height + heightPlus;

                float rateDistSplit = 0;
                // The radius starts at distMinCam, widens to distMaxCam by 0.5 s, then eases back
                // to distMinCam by 2.5 s.
                if (time < 0.5f)
                {
                    rateDistSplit = 1.0f - Mathf.Sin(time * 180.0f * Mathf.Deg2Rad);
                }
                else
                {
                    rateDistSplit = Mathf.Min(1.0f, (time - 0.5f) * 0.5f) + 1.0f;
                    rateDistSplit = Mathf.Cos(rateDistSplit * 180.0f * Mathf.Deg2Rad) * 0.5f + 0.5f;
                }

                float dist = distMaxCam * (1.0f - rateDistSplit) + distMinCam * (rateDistSplit);
                float dir = ownerSplit.friendly ? 1.0f : -1.0f;
                float dirAng = (angleSplitBuff) * dir;

                // Orbit point at the current angle and radius around the owner's raised position;
                // enemy owners orbit mirrored.
                Vector3 posTar = new Vector3(Mathf.Cos(angleSplitBuff) * dist * dir, 0, Mathf.Sin(angleSplitBuff) * dist) + posUnit;
                if (setSplitCam)
                {
                    trSpcCam.localPosition = posTar;
                }
                else
                {
                    trSpcCam.localPosition += (posTar - trSpcCam.localPosition) * (unpow);
                }

                float rotYCur = (rotYMaxCam * (1.0f - rateDistSplit) + rotYCam * (rateDistSplit));
                float rotZCur = rotZCam;
                if (!ownerSplit.friendly)
                {
                    rotYCur = -rotYCur;
                    rotZCur = -rotZCur;
                }

                Quaternion rotUnit = Quaternion.AngleAxis(rotYCur - (dirAng * Mathf.Rad2Deg), Vector3.up) *
                                    Quaternion.AngleAxis(rotXCam, Vector3.right) *
                                    Quaternion.AngleAxis(rotZCur, Vector3.forward);

                if (setSplitCam)
                {
                    trSpcCam.localRotation = rotUnit;
                }
                else
                {
                    // Rotation eases faster over the first third of a second, after which it
                    // follows exactly.
                    float slow = unpow;
                    float fast = Mathf.Clamp(time * 3.0f, 0.0f, 1.0f);
                    slow = slow * (1.0f - fast) + fast;
                    trSpcCam.localRotation = Quaternion.Lerp(trSpcCam.localRotation, rotUnit, slow);
                }

                if (setSplitCam)
                {
                    setSplitCam = false;
                }
            }


            // The energy quad's position, rotation and stretch blend between the Atk pose (rate 0)
            // and the Buff pose (rate 1).
            Vector3 posBackEnergy = new Vector3(rateBackEnergy * (ownerSplit.friendly ? -1.2f : 1.2f), 1.25f * (Mathf.Sin((rateBackEnergy - 1.0f) * 90.0f * Mathf.Deg2Rad) + 1f), 1.5f * rateBackEnergy);
            trBackEnergy.localPosition = posBackEnergy;

            Quaternion rotBackEnergyInit = Quaternion.AngleAxis(ownerSplit.friendly ? 14 : -14, Vector3.up) * Quaternion.AngleAxis(70f, Vector3.right);
            Quaternion rotBackEnergyTar = Quaternion.AngleAxis(ownerSplit.friendly ? 220 : -220, Vector3.forward);
            trBackEnergy.localRotation = Quaternion.Lerp(rotBackEnergyInit, rotBackEnergyTar, rateBackEnergy);

            trBackEnergy.localScale = Vector3.Lerp(new Vector3(1.0f,30.0f,1.0f), new Vector3(1.0f,10.0f,1.0f), rateBackEnergy);

            UpdateSplitMsg(false);
        }

        /// <summary>
        /// Begins target selection for a skill. When the skill or the account is on auto, it scores
        /// each allowed slot without pausing and returns. Otherwise it enters Targeting, pauses
        /// actions, nearly stops time, focuses the camera, darkens for 0.5 s, draws the area and
        /// pattern markers and opens the targeting button.
        /// </summary>
        public void StartTargeting(bool left, StateSkill ssTo, int defTarget)
        {
            skillTargeting = ssTo;
            leftTargeting = left;

            int xx = 0;
            int zz = 0;
            if (ssTo.auto || Info.autoSkill)
            {
                int idxAuto = -1;
                int cnt = 0;
                float hpLast = -1f;
                for (int idx = 0; idx < 9; idx++)
                {
                    xx = zz = 0;
                    GetActivePos(idx, leftTargeting, ref xx, ref zz);
                    // Allowed columns: on the left, from active_x + 2 + tarLimit[0] up to active_x
                    // + 2 + tarMin[0]; on the right, from active_x + 5 - tarMin[0] up to active_x
                    // + 5 - tarLimit[0]. Allowed rows run from tarMin[1] to tarLimit[1].
                    if (leftTargeting)
                    {
                        int tMarin = active_x + 2 + skillTargeting.evt.tarMin[0];
                        int tLimit = active_x + 2 + skillTargeting.evt.tarLimit[0];

                        if (xx < tLimit)
                        {
                            continue;
                        }
                        if (xx > tMarin)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        int tMarin = active_x + 5 - skillTargeting.evt.tarMin[0];
                        int tLimit = active_x + 5 - skillTargeting.evt.tarLimit[0];

                        if (tLimit < xx)
                        {
                            continue;
                        }
                        if (xx < tMarin)
                        {
                            continue;
                        }
                    }

                    // 임시 추가적인 적 마진
                    if (skillTargeting.evt.tarLimit[1] < zz)
                    {
                        continue;
                    }
                    if (skillTargeting.evt.tarMin[1] > zz)
                    {
                        continue;
                    }

                    // Counts the units and their HP under the pattern anchored at this slot. Each
                    // cell counts separately, so a unit covering two cells counts twice.
                    int tmpCnt = 0;
                    float tmpHp = 0f;
                    foreach (int[] arr in skillTargeting.evt.listTarget)
                    {
                        int xxx = xx + (leftTargeting ? arr[0] : -arr[0]);
                        int zzz = zz + arr[1];
                        if (xxx < 0 || xxx > width - 1)
                        {
                            continue;
                        }
                        if (zzz < 0 || zzz > 2)
                        {
                            continue;
                        }
                        UnitBattle unit = GetUnitByPos(xxx, zzz);
                        if (unit == null)
                        {
                            continue;
                        }
                        ++tmpCnt;
                        tmpHp += unit.hp;
                    }


                    // Keeps the slot that hits the most cells, breaking ties by the lower total
                    // HP. If no slot is allowed, targetManual becomes -1.
                    if (idxAuto == -1 || cnt < tmpCnt)
                    {
                        idxAuto = idx;
                        cnt = tmpCnt;
                        hpLast = tmpHp;
                    }
                    else if (cnt > tmpCnt)
                    {
                        continue;
                    }
                    else
                    {
                        if (tmpHp < hpLast)
                        {
                            idxAuto = idx;
                            cnt = tmpCnt;
                            hpLast = tmpHp;
                        }
                    }
                }

                targetManual = idxAuto;

                return;
            }

            state = StateBattle.Targeting;

            pushTargeting = false;
            stopAction = true;
            targetManual = -1;

            int xTar = -1;

            // The default is slot 4, the middle cell.
            xTar = (defTarget == -1 ? 4 : defTarget);

            // Time almost stops here, and _update_targeting then ramps it down to 0.
            Time.timeScale = 0.02f;
            timeToStartTargeting = Time.timeSinceLevelLoad;
            realtimeToStartTargeting = Time.realtimeSinceStartup;
            StartTeamFocus(left);
            StartBackOff(0.5f);

            //////////////////////////////////////////////////////////////////////////
            // Genera
            listEffTarStatic.Clear();
            listEffTarDynamic.Clear();
            centerTargeting = Vector3.zero;
            foreach (int[] arr in skillTargeting.evt.listTarget)
            {
                centerTargeting.x += leftTargeting ? arr[0] : -arr[0];
                centerTargeting.z += arr[1] * Z_SCALE;
            }
            // Mean pattern offset; its z part uses the row spacing, so it adds directly to world
            // positions.
            centerTargeting = centerTargeting / (float)skillTargeting.evt.listTarget.Count;

            _set_target(xTar, false);

            // Area
            xx = 0;
            zz = 0;
            for (int idx = 0; idx < 9; idx++)
            {
                UnitBattle unit = GetActiveUnit(idx, leftTargeting);
                GetActivePos(idx, left, ref xx, ref zz);
                // Each of the nine cells gets an area marker, a different one when the cell is
                // occupied.
                Effect effCreated = EffManager.single.AddFreeEff(unit == null ? "greedloop" : "greedredloop", POS(xx, 0.01f, zz));
                if (effCreated != null)
                {
                    listEffTarStatic.Add(effCreated.uid);
                }
            }

            // UI
            uiTargeting = GUIMgr.single.Create(GUIContainer.single.GetGUI("BtnTargeting"), this.gameObject);
        }

        /// <summary>
        /// Moves the aim to slot tar; reselecting the same slot does nothing. It marks each unit in
        /// the window as hit or not by the pattern, keeping a unit marked as hit if any of its
        /// cells is. It then replaces the pattern markers and optionally plays a sound.
        /// </summary>
        private void _set_target(int tar, bool sound)
        {
            // Temp
            if (targetManual == tar)
            {
                return;
            }
            targetManual = tar;

            // Highlight Targets
            int xx = 0, zz = 0;
            GetActivePos(tar, leftTargeting, ref xx, ref zz);
            Dictionary<int, bool> dicWillHit = new Dictionary<int, bool>();
            for (int idx = 0; idx < 9; idx++)
            {
                UnitBattle unit = GetActiveUnit(idx, leftTargeting);
                if (unit == null)
                {
                    continue;
                }
                if (!unit.gameObject.activeSelf)
                {
                    continue;
                }
                if (unit.state == UnitBattle.State.Die)
                {
                    continue;
                }
                bool willBeHit = false;
                foreach (int[] arr in skillTargeting.evt.listTarget)
                {
                    if (unit.pos[0] == xx + (leftTargeting ? arr[0] : -arr[0]) && unit.pos[1] == zz + arr[1])
                    {
                        willBeHit = true;
                        break;
                    }
                }

                if (dicWillHit.ContainsKey(unit.uid))
                {
                    if (willBeHit)
                    {
                        dicWillHit[unit.uid] = true;
                    }
                }
                else
                {
                    dicWillHit.Add(unit.uid, willBeHit);
                }
            }

            // Resting point for the targeting button.
            posBestTargeting = POS(xx, zz);
            posBestTargeting += centerTargeting;

            foreach (KeyValuePair<int, bool> er in dicWillHit)
            {
                UnitBattle unit = GetUnitByUID(er.Key);
                if (null == unit) continue;

                unit.RenderInTarget(er.Value);
            }

            // Clear Before
            foreach (int uid in listEffTarDynamic)
            {
                EffManager.single.RemoveEff(uid);
            }
            listEffTarDynamic.Clear();
            // Make Target
            GetActivePos(tar, leftTargeting, ref xx, ref zz);

            foreach (int[] arr in skillTargeting.evt.listTarget)
            {
                int xxx = xx + (leftTargeting ? arr[0] : -arr[0]);
                int zzz = zz + arr[1];

                UnitBattle unit = GetUnitByPos(xxx, zzz);
                Effect effCreated = EffManager.single.AddFreeEff(unit == null ? "greedtargetempty" : "greedtarget", POS(xxx, 0.0f, zzz));
                if (effCreated != null)
                {
                    this.listEffTarDynamic.Add(effCreated.uid);
                }
            }


            if (sound)
            {
                SoundContainer.single.Play("targetchanged");
            }
        }

        /// <summary>
        /// 수동 타겟팅 완료
        /// </summary>
        public void EndTargeting()
        {
            // Closes manual targeting. It restores the world time scale, resumes actions, ends the
            // focus and removes all markers and the button. Every unit returns to normal
            // rendering, and end markers play under the chosen pattern.
            state = StateBattle.TargetSelected;
            Time.timeScale = Info.timeScaleWorld;
            stopAction = false;
            EndTeamFocus();
            foreach (int uid in listEffTarStatic)
            {
                EffManager.single.RemoveEff(uid);
            }
            foreach (int uid in listEffTarDynamic)
            {
                EffManager.single.RemoveEff(uid);
            }
            if (uiTargeting)
            {
                Destroy(uiTargeting);
                uiTargeting = null;
            }

            for (int idx = 0; idx < 9; idx++)
            {
                UnitBattle unit = GetActiveUnit(idx, leftTargeting);
                if (unit == null)
                {
                    continue;
                }
                if (!unit.gameObject.activeSelf)
                {
                    continue;
                }
                if (unit.state == UnitBattle.State.Die)
                {
                    continue;
                }
                unit.RenderInTarget(true);
            }

            // Highlight Targets
            int xx = 0, zz = 0;
            GetActivePos(targetManual, leftTargeting, ref xx, ref zz);

            foreach (int[] arr in skillTargeting.evt.listTarget)
            {
                int xxx = xx + (leftTargeting ? arr[0] : -arr[0]);
                int zzz = zz + arr[1];
                UnitBattle unit = GetUnitByPos(xxx, zzz);
                EffManager.single.AddFreeEff(unit == null ? "greedtargetemptyend" : "greedtargetend", POS(xxx, 0.0f, zzz));

            }
            SoundContainer.single.Play("shotsoft");
        }

        private void _update_targeting()
        {
            // Time-scale ramp: 0.02 at the start, falling to 0 after 0.1 s of scaled time.
            // Example: 0.05 s in gives 0.01.
            float dt = (Time.timeSinceLevelLoad - timeToStartTargeting);
            float dp = (1.0f - Mathf.Min(0.1f, dt) * 10.0f);
            if (dp < 0.0f)
            {
                dp = 0.0f;
            }

            if (!pushTargeting)
            {
                // When the pointer is not driving it, targeting ends by itself after 12 real
                // seconds.
                if (Time.realtimeSinceStartup > realtimeToStartTargeting + 12f)
                {
                    EndTargeting();
                    return;
                }
            }

            // The slot is refreshed every frame, so it stays active only while targeting runs.
            StartTimeScale(TimeReason.Targeting, 0.1f, dp * 0.02f);

            Vector3 posBest = posBestTargeting;
            if (pushTargeting)
            {
                Ray ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f));

                // Intersects the pointer ray with the ground plane y = 0.
                float work = -ray.origin.y / ray.direction.y;
                Vector3 posWork = ray.GetPoint(work);

                // Picks the allowed slot whose pattern centre is nearest the pointer.
                int idxBest = -1;
                float distBest = float.MaxValue;
                for (int idx = 0; idx < 9; idx++)
                {
                    int xx = 0;
                    int zz = 0;
                    GetActivePos(idx, leftTargeting, ref xx, ref zz);
                    if (leftTargeting)
                    {
                        int tMarin = active_x + 2 + skillTargeting.evt.tarMin[0];
                        int tLimit = active_x + 2 + skillTargeting.evt.tarLimit[0];

                        if (xx < tLimit)
                        {
                            continue;
                        }
                        if (xx > tMarin)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        int tMarin = active_x + 5 - skillTargeting.evt.tarMin[0];
                        int tLimit = active_x + 5 - skillTargeting.evt.tarLimit[0];

                        if (tLimit < xx)
                        {
                            continue;
                        }
                        if (xx < tMarin)
                        {
                            continue;
                        }
                    }

                    // 임시 추가적인 적 마진
                    if (skillTargeting.evt.tarLimit[1] < zz)
                    {
                        continue;
                    }
                    if (skillTargeting.evt.tarMin[1] > zz)
                    {
                        continue;
                    }

                    Vector3 posView = POS(xx, zz);
                    posView += centerTargeting;

                    float dist = (posView - posWork).sqrMagnitude;
                    if (dist < distBest)
                    {
                        distBest = dist;
                        idxBest = idx;
                    }
                }
                if (idxBest > -1)
                {
                    _set_target(idxBest, true);
                }
                // The button sits 60% of the way toward the pattern centre and 40% toward the
                // pointer.
                posBest = (posBestTargeting * 0.6f) + (posWork * 0.4f);
            }

            Vector3 sPos = cam.WorldToScreenPoint(posBest);
            Vector3 wPos = GUIMgr.single.cam.ScreenToWorldPoint(new Vector3(sPos.x, sPos.y, 0.0f));
            uiTargeting.collider.enabled = false;
            uiTargeting.transform.position = wPos;
            uiTargeting.collider.enabled = true;
        }

        /// <summary>
        /// Until ready, only checks whether the background scene has loaded, 2.4 s have passed and
        /// effects are ready. After that, each frame runs state, actions, buffs, camera, time
        /// scale, boss reports and helper rotation in that order, so time-scale requests made
        /// during a frame take effect at its end.
        /// </summary>
        private void Update()
        {
            if (!ready)
            {
                if ((null != asyncLoad) && (asyncLoad.progress >= 1.0f) && (timeToStart + 2.4f < Time.realtimeSinceStartup))
                {
                    if ((null != EffManager.single) && (EffManager.single.ready))
                    {
                        _complete_load();
                    }
                }

                if (!ready)
                {
                    return;
                }
            }

            _update_state();

            _update_action();
            _update_buff();
            _update_camera();

            _update_time_scale();

            _update_boss_damage();
            _update_join_extern();
        }

        /// <summary>
        /// Finishes loading: shows the units, fades the waiting popup and sorts listFriendly
        /// front-first. It gives each non-helper a character slot, collects the widgets to fade on
        /// victory, and then tells the battle page.
        /// </summary>
        private void _complete_load()
        {
            ready = true;
            cam.enabled = true;
            transUnit.gameObject.SetActive(true);

            GUIPage curPage = SceneSys.JPage.obj.GetCurPage();

            if (curPage != null && curPage.GetType() == typeof(PopupWaiting))
            {
                ((PopupWaiting)curPage).StartFadeout();
            }

            listFriendly.Sort(delegate (UnitBattle p1, UnitBattle p2)
            {
                return _front_sort(p1, p2);
            });

            foreach (UnitBattle unit in listFriendly)
            {
                if (unitFriendHelper != null)
                {
                    if (unit.infoUnit.m_nUnitUID == unitFriendHelper.infoUnit.m_nUnitUID)
                    {
                        continue;
                    }
                }

                if(FindExternHelper(unit))
                {
                    continue;
                }

                GameObject goSlot = GUIMgr.single.Create(GUIContainer.single.GetGUI("CharSlot"), unit.gameObject);
                listUICharSlot.Add(goSlot.GetComponent<FrameCharSlot>());
                listWidgetToHide.Add(goSlot.GetComponent<UIWidget>());
            }

            Transform trPage = GUIMgr.single.GetPanelChild("PageBattle");
            listWidgetToHide.Add(trPage.FindChild("MenuTopLeft").GetComponent<UIWidget>());
            listWidgetToHide.Add(trPage.FindChild("MenuTopRight").GetComponent<UIWidget>());

            PageBattle pgBattle = trPage.GetComponent<PageBattle>();
            pgBattle.CompleteLoad();
        }

        /// <summary>
        /// The global time scale is the smallest scale among slots whose deadline has not passed,
        /// doubled with boost. Example: Targeting at 0.01 and Skill at 0.5 give 0.01, or 0.02 with
        /// boost. bStopUpdate sets it to 0.
        /// </summary>
        private void _update_time_scale()
        {
            if (bStopUpdate)
            {
                Time.timeScale = 0.0f;
                return;
            }

            float cur = 1.0f;
            for (TimeReason i = TimeReason.Targeting; i != TimeReason.Max; i++)
            {
                if (timeScales[(int)i].timeToAdjust < Time.realtimeSinceStartup)
                {
                    continue;
                }
                if (cur > timeScales[(int)i].timeScale)
                {
                    cur = timeScales[(int)i].timeScale;
                }
            }
            Time.timeScale = cur * (bBoostOn ? fTimeBoost : 1.0f);
        }

        private void _update_system()
        {
        }

        /// <summary>
        /// Runs for boss dungeons only, until the battle is complete. The battle fails after
        /// m_sBossKillLimitTime minutes of level time; otherwise, every timeToCheckSection seconds
        /// the running damage total is reported as still playing.
        /// </summary>
        private void _update_boss_damage()
        {
            if (Info.m_eCurDunType != JDict.EDunType.eDunBoss)
            {
                return;
            }

            if (Info.is_pvp == true)
            {
                return;
            }

            if (true == appreciateComplete)
            {
                return;
            }

            // Failing here zeroes timeToCheckBossDmg through CompleteBattle, so the check below
            // returns.
            if ((JData.Statics.m_sBossKillLimitTime*60) < Time.timeSinceLevelLoad)
                CompleteBattle(false);

            // 보스 데미지일 경우
            if (0 == timeToCheckBossDmg)
                return;

            if ((timeToCheckBossDmg + timeToCheckSection) < Time.timeSinceLevelLoad)
            {
                timeToCheckBossDmg = Time.timeSinceLevelLoad;
                float fBossTotalTemp = fBossDmg + Info.m_fCurSelectedBossMyTotalDmg;
                JNetClient.Obj.BossDamageUpdate_REQ(Info.m_nCurSelectedBossUID, fBossTotalTemp, JDict.EBossPlay.eBP_PLAY);
            }
        }

        /// <summary>
        /// Runs for guild raid and world boss only, until the battle is complete. Every
        /// Info.timeToChangeExternHelperSec the index advances; reaching the maximum user count
        /// wraps it to 0, and an index beyond the spawned helpers makes an empty turn. Example: a
        /// maximum of 4 with two helpers runs helper 0, helper 1, an empty turn, another empty
        /// turn, then helper 0 again.
        /// </summary>
        private void _update_join_extern()
        {
            if (Info.m_eCurDunType != JDict.EDunType.eDunGuildRaid && Info.m_eCurDunType != JDict.EDunType.eDunWorldBoss)
            {
                return;
            }
            if(Info.is_pvp == true)
            {
                return;
            }
            if(true == appreciateComplete)
            {
                return;
            }

            if(timeToCheckExternHelper + Info.timeToChangeExternHelperSec < Time.timeSinceLevelLoad)
            {
                timeToCheckExternHelper = Time.timeSinceLevelLoad;
                curExternUintIdx++;

                bool bAddNew = false; // 새로고침 전에 갯수의 추가 여부
                
                byte maxUserCnt = 0;
                if(Info.m_eCurDunType == EDunType.eDunGuildRaid)
                {
                    maxUserCnt = JData.Statics.m_byGuildRaidJoinMaxUser;
                }
                else if(Info.m_eCurDunType == EDunType.eDunWorldBoss)
                {
                    maxUserCnt = JData.Statics.m_byWorldBossJoinMaxUser;
                }

                if(maxUserCnt <= curExternUintIdx)
                {
                    curExternUintIdx = 0;
                }
                else if (maxUserCnt > curExternUintIdx && listExternUnit.Count <= curExternUintIdx)
                {
                    // 최초 처리에만 발현됨
                    bAddNew = true;
                }

                AddExternHelper(false, bAddNew);
            }
        }

        /// <summary>
        /// Waitting and other states do nothing, and Fail shows the result page when one is set.
        /// </summary>
        private void _update_state()
        {
            switch (state)
            {
                case StateBattle.Moving:        _update_moving();           break;
                case StateBattle.Waitting:      _update_waitting();         break;
                case StateBattle.Battle:        _update_battle();           break;
                case StateBattle.Targeting:     _update_targeting();        break;
                case StateBattle.Victory:       _update_victory();          break;
                case StateBattle.Fail:          _update_result();           break;
                default:                                                    break;
            }
        }

        /// <summary>
        /// The battle begins once every active friendly unit has arrived and no listed boss is
        /// still playing Show; actions then resume and the active cells light up.
        /// </summary>
        private void _update_moving()
        {
            bool motion = false;
            foreach (UnitBattle unit in listFriendly)
            {
                if (!unit.gameObject.activeSelf)
                {
                    continue;
                }
                if (unit.state != UnitBattle.State.Arrived)
                {
                    motion = true;
                    break;
                }
            }

            bool bShowBoss = false;
            foreach (UnitBattle unit in listBoss)
            {
                if (unit.gameObject.activeSelf == false)
                    continue;

                // 적군이 움직임
                if ((unit.catAni == AniCat.Show) && (unit.animation.isPlaying))
                {
                    bShowBoss = true;
                    break;
                }
            }
            
            if (!motion && !bShowBoss)
            {
                state = StateBattle.Battle;
                stopAction = false;
                _show_active_greed();

                //////////////////////////////////////////////////////////////////////////
                // Last Boss Stage의 경우 보이지 않음
                if(Info.pgBattle != null && active_x >= boss_interval)
                {
                    Info.pgBattle.must_show_progress = false;
                }
            }
        }

        /// <summary>
        /// Lights the nine cells on each side, with a hit marker on occupied ones, delayed by 0.2 s
        /// per column to the right and per row. Example: the left cell at active_x + 2, row 2,
        /// starts after 0.8 s.
        /// </summary>
        private void _show_active_greed()
        {
            for (int i = 0; i < 9; ++i)
            {
                string eff = (GetActiveUnit(i, true) == null ? "greed" : "greedhit");

                int x = 0;
                int z = 0;

                GetActivePos(i, true, ref x, ref z);
                Effect curEffect = EffManager.single.AddFreeEff(eff, POS(x, 0.01f, z));
                curEffect.SetDelay( (x - active_x + z) * 0.2f );

                     eff = (GetActiveUnit(i, false) == null ? "greed" : "greedhit");
                GetActivePos(i, false, ref x, ref z);
                curEffect = EffManager.single.AddFreeEff(eff, POS(x, 0.01f, z));
                curEffect.SetDelay( (x - active_x - 5 + z) * 0.2f );
            }
        }

        private void _update_waitting()
        {
        }

        /// <summary>
        /// One battle step, with tutorial and story checks on the first frame. With no enemy in the
        /// front enemy column, actions stop. Once nothing is running, no split is open and enemies
        /// remain beyond active_x + 6, it advances active_x until an enemy fills that column or the
        /// field ends, and moves the party the same distance. It may then bring in the friend
        /// helper, activates the enemies now in the window and returns to Moving.
        /// </summary>
        private void _update_battle()
        {
            if (bCallOnBattleStartOnce == true)
            {
                bCallOnBattleStartOnce = false;

                SceneSys.JTuto.obj.Check(JDict.ETutoCheck.ePVEBattle, Info.m_sCurSelectedDunID.ToString());

                if (Info.is_pvp == false && Info.m_eCurDunType == JDict.EDunType.eDunAdv)
                {
                    SceneSys.JStory.obj.Check(JDict.ETutoCheck.ePVEBattle, Info.m_sCurSelectedDunID, Info.m_eCurSelectedDunDiff);
                }
            }
            
            int findNext = FindSimpleTarget(false);
            if (findNext == -1)
            {
                stopAction = true;
            }

            if (stopAction)
            {
                if (listActionNow.Count > 0)
                {
                    return;
                }
                if (timeToSplit > 0.0)
                {
                    return;
                }
            }

            // 전체 필드에 다른 장소에 하나도 없으면 스킵 (캣신 연출 + Boss 등장을 위해 공간으로 이동.
            if (!ExistFarEnemy(active_x + 6))
            {
                return;
            }

            // With nothing alive at or beyond active_x + 6, the party stays where it is. Example
            // of an advance: with active_x 0 and the nearest enemy at column 9, the party advances
            // four columns.
            int goNext = 0;
            while (Info.is_pvp == false && findNext == -1)
            {
                // active_x never passes width - 6.
                if (active_x >= width - 6)
                {
                    break;
                }
                goNext++;
                active_x++;
                findNext = FindSimpleTarget(false);
            }
            if (goNext > 0)
            {
                foreach (UnitBattle unit in listFriendly)
                {
                    if (!unit.gameObject.activeSelf)
                    {
                        continue;
                    }
                    if (!MoveUnit(unit, unit.pos[0] + goNext))
                    {
                        Debug.LogError("Can not move unit " + unit.name);
                    }
                }

                // Passing boss_interval brings the friend helper in once, placed goNext columns
                // back.
                if (active_x > boss_interval)
                {
                    if (Info.is_pvp == false && Info.m_eCurDunType == EDunType.eDunAdv)
                    {
                        SceneSys.JStory.obj.Check(JDict.ETutoCheck.eArriveBossArea, Info.m_sCurSelectedDunID, Info.m_eCurSelectedDunDiff);
                    }

                    if (!alreadyAddHelper)
                    {
                        alreadyAddHelper = true;
                        if (unitFriendHelper != null)
                        {
                            AddFriendHelper(goNext);
                        }
                    }
                }
                else if (Info.pgBattle != null)
                {
                    Info.pgBattle.must_show_progress = true;
                }

                // 보스로 들어선 경우도 있을 것이다.
                for (int i = 0; i < 9; ++i)
                {
                    // Enemies hidden until the window reaches them are activated with Showing.
                    UnitBattle unit = GetActiveUnit(i, false);
                    if ((null != unit) && (!unit.gameObject.activeSelf))
                    {
                        unit.gameObject.SetActive(true);
                        unit.JoinBattle(UnitBattle.State.Showing);
                    }
                }

                state = StateBattle.Moving;
            }
        }

        /// <summary>
        /// Fades the battle widgets over 0.5 s, slows time and starts the victory animations one by
        /// one. After 3 s it shows the result page if it has arrived; outside PvP, after 30 s
        /// without one, it asks to return home and stops.
        /// </summary>
        private void _update_victory()
        {
            if (timeStartVictory == 0.0f)
            {
                return;
            }

            float time = Time.realtimeSinceStartup - timeStartVictory;

            //////////////////////////////////////////////////////////////////////////
            // Hide
            if (alphaHide > 0)
            {
                alphaHide = Mathf.Max(0.0f, 1.0f - time * 2.0f);
                foreach (UIWidget widget in listWidgetToHide)
                {
                    widget.alpha = alphaHide;
                }
            }
            
            //////////////////////////////////////////////////////////////////////////
            // Time Scale
            timeSlowd = Mathf.Max(timeSlowd, 0.1f);

            // Example: timeSlowd 2.5 at 1 s gives 0.6, and the 0.04 floor is reached at 2.4 s.
            float scale = (timeSlowd - time) / timeSlowd;
            if(scale < 0.04f)
            {
                scale = 0.04f;
            }

            StartTimeScale(TimeReason.UI, 999.0f, scale);
            
            // The first unit also spawns the view effect at the group's centroid.
            if (idxUnitVictory < listVictory.Count && time > idxUnitVictory * timeGap)
            {
                if (idxUnitVictory == 0)
                {
                    Vector3 pos = Vector3.zero;
                    foreach (UnitBattle unitPos in listVictory)
                    {
                        pos += unitPos.GetVecPos();
                    }

                    pos /= listVictory.Count;
                    EffManager.single.AddFreeEff("completeview", pos);
                }

                UnitBattle unit = listVictory[idxUnitVictory];

                unit.PlayAnimation(AniCat.Victory);

                idxUnitVictory++;
                // Only the first and the last unit play a voice clip.
                if (idxUnitVictory == 1 || idxUnitVictory == listVictory.Count)
                {
                    SoundContainer.single.Play(unit.bone_type + "_victory" + idx_sound_victory);
                    ++idx_sound_victory;
                    if (idx_sound_victory > 2) idx_sound_victory = 0;
                }
            }

            if (time > 3.0f)
            {
                if (null != resultPage)
                {
                    _update_result();
                }
                else if (time > 30 && Info.is_pvp == false)
                {
                    // NOTE: 결과 응답이 없으면 강제 종료
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0338"), "dungeon_back_home");
                    timeStartVictory = 0f;
                }
            }
        }

        /// <summary>
        /// Shows the result page once and ends the victory timing.
        /// </summary>
        private void _update_result()
        {
            if (null != resultPage)
            {
                resultPage.gameObject.SetActive( true );
                resultPage = null;

                timeStartVictory = 0f;
            }
        }

        /// <summary>
        /// First empty cell of the friendly window, searched from slot 0 forward or from slot 8
        /// back; null when all nine are taken. Slot 0 is the front column, row 0.
        /// </summary>
        private int[] GetPosFree(bool front)
        {
            for (int i = 0; i < 9; ++i)
            {
                int zz = front ? i : 8 - i;

                UnitBattle unit = GetActiveUnit(zz, true);
                if (null == unit)
                {
                    int[] arr = new int[2];
                    GetActivePos(zz, true, ref arr[0], ref arr[1]);
                    return arr;
                }
            }
            return null;
        }

        /// <summary>
        /// Brings the friend helper in: it activates the helper, darkens the view briefly and
        /// chooses a free friendly cell, front-first for the eGN class and back-first otherwise.
        /// The helper is placed distance columns behind that cell, clamped at 0, and moved forward
        /// into it, then listFriendly is resorted. Example: free column 12 with distance 4 places
        /// it at 8, then moves it to 12.
        /// </summary>
        private void AddFriendHelper(int distance)
        {
            unitFriendHelper.gameObject.SetActive(true);
            unitFriendHelper.JoinBattle(UnitBattle.State.Waiting);
            StartBackOff(1.5f);


            // SE
            SoundContainer.single.Play("addhelper");

            bool bfront = unitFriendHelper.infoDicUnit.m_eClass == JDict.EUnitClass.eGN;

            int[] arr = GetPosFree(bfront);
            int temp = Mathf.Max(0, arr[0] - distance);

            block[temp, arr[1]] = unitFriendHelper;
            unitFriendHelper.SetPos(temp, arr[1]);
            unitFriendHelper.transform.localPosition = unitFriendHelper.GetVecPos();

            if (!MoveUnit(unitFriendHelper, arr[0]))
            {
                Debug.LogError("Can not move unit");
            }

            listFriendly.Sort(delegate (UnitBattle p1, UnitBattle p2)
            {
                return _front_sort(p1, p2);
            });
        }

        /// <summary>
        /// Rotates the extern helper. It updates the page's countdown, tags out the current helper,
        /// clears the previous leader-skill buffs and, except on first join, reapplies leader
        /// skills to every friendly unit. An empty turn or a dead helper leaves no helper on the
        /// field. Otherwise the helper at curExternUintIdx takes a free cell, front-first for eGN;
        /// on first join it starts six units left, and on later turns it tags in.
        /// </summary>
        private void AddExternHelper(bool first_join, bool empty_turn)
        {
            // 공석 턴일 때 어차피 Skip 되지만, 이곳에서도 처리
            float remain = (timeToCheckExternHelper + Info.timeToChangeExternHelperSec - Time.timeSinceLevelLoad);
            Info.pgBattle.ChangeExternHelper(remain, empty_turn);

            if(listExternUnit == null)
            {
                return;
            }

            if(listExternUnit.Count == 0)
            {
                return;
            }

            if(unitCurExternHelper != null)
            {
                unitCurExternHelper.TagOut();
            }

            while(listLeaderSkillUID.Count > 0)
            {
                int uid = listLeaderSkillUID[0];

                if(uid != -1)
                    ClearBuff(uid);

                listLeaderSkillUID.RemoveAt(0);
            }

            if (!first_join)
            {
                foreach (UnitBattle unit in listFriendly)
                {
                    unit.AdjustLeaderSkill();
                }
            }

            // empty_turn이라면 바로 처리하고 return
            if(empty_turn == true)
            {
                unitCurExternHelper = null;
                return;
            }

            // 배치
            UnitBattle nextExtern = listExternUnit[curExternUintIdx];

            if(nextExtern.state == UnitBattle.State.Die)
            {
                unitCurExternHelper = null;
                return;
            }

            nextExtern.gameObject.SetActive(true);
            unitCurExternHelper = nextExtern;

            bool bFront = unitCurExternHelper.infoDicUnit.m_eClass == JDict.EUnitClass.eGN;
            
            int[] arr = GetPosFree(bFront);
            block[arr[0], arr[1]] = nextExtern;
            nextExtern.SetPos(arr[0], arr[1]);

            Vector3 posBase = nextExtern.GetVecPos();

            if(first_join == true)
            {
                posBase.x -= 6.0f;
            }
            else
            {
                nextExtern.JoinBattle(UnitBattle.State.Tagin);
            }

            nextExtern.transform.localPosition = posBase;

            listFriendly.Sort(delegate (UnitBattle p1, UnitBattle p2)
            {
                return _front_sort(p1, p2);
            });
        }
    }
}
