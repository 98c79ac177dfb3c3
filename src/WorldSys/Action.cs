/*
 * Holds the runtime records the battle world uses for actions, buffs and leader rules. Action
 * starts one unit's attack animation, then answers timing questions in level time: when the camera
 * zoom window opens, when hits land on a given target, and when the attack has ended. AdjustBuff
 * builds an effect from effect data, works out its duration, group and visual effect, and End
 * removes that effect. AdjustLeaderSkill keeps or drops a leader skill depending on party makeup,
 * and AdjustGuildBuff reads the first effect entry of a guild buff.
 */
using UnityEngine;
using System.Collections.Generic;
using UnitSys;
using ContainerSys;
using DictSys;

namespace WorldSys
{
    // Attack Action Container
    public class Action
    {
        public UnitBattle unit;
        public AniCat cat = AniCat.Nor;
        public ContainerSys.AniEvent evt;
        public int charge = 1;
        public float timeToZoom;
        public float timeLengthToZoom;

        float timeStartAct;
        public Action(UnitBattle unitTo, AniCat catTo, int chargeTo)
        {
            unit = unitTo;
            cat = catTo;
            // The event is fetched once here; all later hit and timing queries read this same
            // object.
            evt = unit.GetEvent(cat);
            charge = chargeTo;
        }

        public bool IsInNor()
        {
            return unit.catAni == AniCat.Nor;
        }

        public bool IsTargetFriendly()
        {
            // When the event targets opponents, the target side is friendly only if the attacker
            // isn't; otherwise it is the attacker's own side.
            return unit.friendly != evt.opponent;
        }

        /// <summary>
        /// Call once before CheckEnd or the timing getters: it records timeStartAct, which they all
        /// measure from.
        /// </summary>
        public void Start()
        {
            // 경직 예외처리.
            if (unit.state != UnitBattle.State.Die && unit.state != UnitBattle.State.Zombie)
            {
                unit.StartCoroutine(unit.StartAttack(cat));
            }

            // Recorded even for dead or zombie units, so the timing getters still have a base.
            timeStartAct = Time.timeSinceLevelLoad;

            if (evt.timeHitStart == -1)
                return;

            // The zoom opens 0.4 s before the first hit (never before the start) and lasts until
            // the last hit, at least 0.5 s: a hit from 0.3 to 0.6 gives window 0–0.6 (length 0.6),
            // and a hit from 1.0 to 1.1 gives 0.6–1.1 (length 0.5).
            float start_time = Mathf.Max(0, evt.timeHitStart - 0.4f);
            float end_time = Mathf.Max(start_time + 0.5f, evt.timeHitEnd);
            timeToZoom = timeStartAct + start_time;
            timeLengthToZoom = end_time - start_time;
        }
        
        public bool IsDie()
        {
            return unit.state == UnitBattle.State.Die || unit.gameObject.activeInHierarchy == false;
        }

        /// <summary>
        /// The action is still running while this unit plays this category's animation, while it is
        /// targeting, or until timeHitEnd seconds have passed since Start; once none of these
        /// holds, this calls End and returns true.
        /// </summary>
        public bool CheckEnd()
        {
            if (unit.gameObject.activeInHierarchy && unit.catAni == cat && unit.animation.isPlaying)
            {
                return false;
            }

            if (unit.state == UnitBattle.State.Targeting)
            {
                return false;
            }

            if ((evt.timeHitEnd != -1) && Time.timeSinceLevelLoad - timeStartAct < evt.timeHitEnd)
            {
                return false;
            }

            End();
            return true;
        }

        public void End()
        {
            unit.EndAttack(cat);
        }

        /// <summary>
        /// Seconds from the animation start to the first hit, not level time; 0 when the event has
        /// no hit.
        /// </summary>
        public float GetFirstLocalHitTime()
        {
            if (evt.timeHitStart == -1)
                return 0f;

            return evt.timeHitStart;
        }

        /// <summary>
        /// Level time of the last hit; 0 when there is no hit or when onlyOppTo is set and the
        /// event doesn't target opponents.
        /// </summary>
        public float GetLastHitTime(bool onlyOppTo)
        {
            if (evt.timeHitEnd == -1)
                return 0f;
            if (onlyOppTo && !evt.opponent)
                return 0f;
            return timeStartAct + evt.timeHitEnd;
        }

        /// <summary>
        /// Level time of the last hit on one target; 0 when the target is on the attacker's side
        /// (by default) or isn't hit.
        /// </summary>
        public float GetLastHitTarTime(UnitBattle target, bool onlyFromEnemy = true)
        {
            if (onlyFromEnemy && unit.friendly == target.friendly)
                return 0f;

            float timeLast = 0f;
            int numTarget = unit.GetNumTarget(cat);
            StateSkill skill = unit.GetStateSkill(cat);
            // evt.timesHitEnd is indexed in parallel with skill.tarUnits, and only the first
            // numTarget targets, capped at the list length, are counted.
            numTarget = Mathf.Min(skill.tarUnits.Count, numTarget);
            for (int i = 0; i < numTarget; i++)
            {
                UnitBattle cTarget = skill.tarUnits[i];
                if (cTarget == null)
                    continue;
                if (cTarget != target)
                    continue;
                if (timeLast < evt.timesHitEnd[i])
                {
                    timeLast = evt.timesHitEnd[i];
                }
            }
            if (evt == null || timeLast == 0f)
                return 0f;

            return timeStartAct + timeLast;
        }
        /// <summary>
        /// Level time when the attacker is back: the animation length, or timeBackEnd when it is
        /// set and earlier.
        /// </summary>
        public float GetLastArrivalTime()
        {
            float local_last_time = unit.GetAniLength(cat);
            if (evt.timeBackEnd != -1 && evt.timeBackEnd < local_last_time)
            {
                local_last_time = evt.timeBackEnd;
            }
            return timeStartAct + local_last_time;
        }
    }

    // Grand, Guild 등의 버프
    public class DicBuff
    {
        public string name = "";
        public Stat.BuffType type = Stat.BuffType.Unknown;
        public float timeLength = 0;
        public float value0 = 0;
        public float value1 = 0;
        public string effect = "";
    }

    // 유닛에 부여하는 매턴 체력
    public class AdjustBuff
    {
        /// <summary>
        /// One counter shared by every AdjustBuff; each buff that is built through gets the next
        /// id.
        /// </summary>
        static int new_uid = 0;
        public int uid = -1;
        public int uidEff = -1;

        public UnitBattle builder;
        public UnitBattle target;
        public float timeToStart;
        public bool valide;
        public float lv = 1;
        public string group = "";
        public List<JDict.JDictEffective> listEffective = new List<JDict.JDictEffective>();
        public float timeLength;

        /// <summary>
        /// Self-applied buff with one effect entry and zero duration; the unit is both builder and
        /// target.
        /// </summary>
        public AdjustBuff(UnitBattle unitTo, int typeTo, float valueTo)
        {
            uid = new_uid++;
            JDict.JDictEffective effective = new JDict.JDictEffective();
            builder = unitTo;
            target = unitTo;
            effective.m_nType = typeTo;
            effective.m_fValue = valueTo;
            timeLength = 0;
            listEffective.Add(effective);
            valide = true;
        }

        public AdjustBuff(string id, UnitBattle unitFrom, UnitBattle unitTo, float lvAdjest)
        {
            var jdEf = JData.GetEffectInfo(id);
            // For an unknown effect id the buff keeps uid -1 and valide false.
            if (jdEf == null)
                return;

            uid = new_uid++;
            timeToStart = Time.timeSinceLevelLoad;
            builder = unitFrom;
            target = unitTo;
            lv = lvAdjest;
            
            // 버프 그룹핑
            int pos = id.IndexOf("grp");
            // A group is read only when "grp" is followed by exactly one trailing character: for
            // "atk_grp2" (length 8) pos is 4 = 8-4, so the group is "2".
            if (pos > -1 && pos == id.Length - 4)
            {
                group = id[pos + 3].ToString();
            }

            // The buff holds the effect data's own list, so changes to listEffective also change
            // that data.
            listEffective = jdEf.listEffectiveness;
            timeLength = (float)jdEf.m_fTimeLength;
            foreach (var ef in listEffective)
            {
                if (ef.m_nType == (short)WorldSkillEffect.Duration)
                {
                    // Duration entries lengthen the buff by level: base 3 s, value 0.5 and lv 4
                    // give 5 s.
                    timeLength += (float)ef.m_fValue * lv;
                }
            }

            // 버프 이팩트 붙이기
            string strEffKor = jdEf.m_strEffectName;
            // "@a" stands for the builder's attribute initial; with no builder the visual effect
            // is dropped.
            if (strEffKor.Contains("@a"))
            {
                if (builder == null)
                {
                    strEffKor = "";
                }
                else
                {
                    string attr = "";
                    attr += Stat.colInitial[(int)builder.attr];
                    strEffKor = strEffKor.Replace("@a", attr);
                }
            }
            if (strEffKor.Length > 0 && strEffKor != "none")
            {
                EffectSys.Effect eff = EffectSys.EffManager.single.AddUnitEff(strEffKor, target.transform);
                // Only looping effects keep an id, since only they need removing in End.
                if (eff != null && eff.is_loop)
                {
                    uidEff = eff.uid;
                }
            }
            
            valide = true;
        }

        /// <summary>
        /// Removes the looping effect if there is one and marks the buff invalid; uidEff is reset,
        /// so a second call removes nothing.
        /// </summary>
        public void End()
        {
            if (uidEff > -1)
            {
                EffectSys.EffManager.single.RemoveEff(uidEff);
            }
            uidEff = -1;
            valide = false;
        }
    }


    // Leader Skill
    public class AdjustLeaderSkill
    {
        public JDict.JDictUnitLeaderSkillInfo infoLeader;
        Dictionary<long, JClass.JUnitDequeInfo> dicSelectPartyUnit;
        public JDict.EUnitAttr filterAttr = JDict.EUnitAttr.eNONE;

        // 리더는 스페셜별 오버로딩으로 바꿀 수 있다.
        public AdjustLeaderSkill(JDict.JDictUnitLeaderSkillInfo infoLeaderTo, JDict.EUnitAttr attrFrom, bool friendly)
        {
            infoLeader = infoLeaderTo;
            if (infoLeader == null)
                return;

            // Condition 1 limits the skill to the leader's attribute; condition 2 needs exactly
            // one unit of each of the five attributes, or infoLeader becomes null; with any other
            // condition the skill is kept and filterAttr stays eNONE.
            if (infoLeader.m_byteLeaderCondition == 1)
            {
                filterAttr = attrFrom;
            }
            else if (infoLeader.m_byteLeaderCondition == 2)
            {
                // 속성별 1마리씩
                int[] num = new int[5] { 0, 0, 0, 0, 0 };

                // 아군 유닛
                dicSelectPartyUnit = Info.jAccountInfo.m_dictDequeUnit[Info.m_byteSelectedParty];
                if (friendly == true)
                {
                    if (dicSelectPartyUnit == null)
                    {
                        return;
                    }

                    // A friendly party smaller than five can't have one of each attribute, so the
                    // skill is dropped at once.
                    if (dicSelectPartyUnit.Count < 5)
                    {
                        infoLeader = null;
                        return;
                    }

                    foreach (KeyValuePair<long, JClass.JUnitDequeInfo> aa in dicSelectPartyUnit)
                    {
                        JClass.JUnitInfo cUnitInfo;
                        Info.UnitGetInfo(aa.Value.m_nUnitUID, out cUnitInfo);
                        {
                            if (cUnitInfo == null) 
                                continue;

                            // 유닛 정보 가져오기
                            JDict.JDictUnitInfo jdUnit = JData.GetUnitInfo(cUnitInfo.m_sUnitID);
                            if (jdUnit == null)
                                continue;

                            int nAttr = (int)jdUnit.m_eAttribute;
                            // Attributes outside 0–4 aren't counted, so such a unit can't satisfy
                            // any slot.
                            if (-1 < nAttr && nAttr < 5)
                            {
                                num[nAttr]++;
                            }
                        }
                    }
                    
                }
                // 적군 유닛
                else
                {

                    foreach (KeyValuePair<long, JClass.JPVPUnitInfo> aa in Info.m_dicPVPEnemyUnitList)
                    {
                        JClass.JUnitInfo cUnitInfo;
                        aa.Value.GetUnitInfo(out cUnitInfo);
                        if (cUnitInfo == null) 
                            continue;

                        // 유닛 정보 가져오기
                        JDict.JDictUnitInfo jdUnit = JData.GetUnitInfo(cUnitInfo.m_sUnitID);
                        if (jdUnit == null)
                            continue;

                        int nAttr = (int)jdUnit.m_eAttribute;
                        if (-1 < nAttr && nAttr < 5)
                        {
                            num[nAttr]++;
                        }
                    }
                }

                // Any attribute counted zero times or more than once drops the skill; a party with
                // attributes 0,1,2,3,3 fails at index 3.
                for (int i = 0; i < 5; ++i)
                {
                    if (num[i] != 1)
                    {
                        infoLeader = null;
                        return;
                    }
                }
            }
        }
    }

    public class AdjustGuildBuff
    {
        public int m_nType = -1;
        public float m_fValue = 0.0f;
        
        /// <summary>
        /// Reads only the first effect entry; for an unknown id or an empty list, m_nType stays -1
        /// and m_fValue stays 0.
        /// </summary>
        public AdjustGuildBuff(string strBuffID)
        {
            var jdEf = JData.GetEffectInfo(strBuffID);
            if (jdEf == null)
                return;

            if (jdEf.listEffectiveness.Count == 0)
                return;

            m_nType = jdEf.listEffectiveness[0].m_nType;
            m_fValue = (float)jdEf.listEffectiveness[0].m_fValue;
        }
    }

}
