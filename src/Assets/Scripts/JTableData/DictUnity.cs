/*
 * Holds every game data table and loads them at startup, then checks unit and monster data against
 * the resource containers. Awake keeps only the first instance across scene loads. Start is a
 * coroutine: it makes sure Strings is loaded first, because table loaders such as the world boss
 * table call Strings.GetSTR. It then loads each table from "Balance/" in a fixed order, moves the
 * loading gauge and gives up a frame between steps when a LoadingState exists. A failed table is
 * only logged, and loading goes on. OnDestroy shuts down both network clients, but only for the
 * instance that survived Awake.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using JNetSys;

namespace DictSys
{
    public class DictUnity : MonoBehaviour
    {
		// Tables
		public JDict.JDictSkill				InfoSkill				= new JDict.JDictSkill();
        public JDict.JDictUnit				InfoUnit				= new JDict.JDictUnit();
        public JDict.JDictMonster			InfoMonster				= new JDict.JDictMonster();
        public JDict.JDictBuffEffect		InfoBuffEffect			= new JDict.JDictBuffEffect();
        public JDict.JDictSettings			InfoSettings			= new JDict.JDictSettings();
        public JDict.JDictShop				InfoShop				= new JDict.JDictShop();
        public JDict.JDictDungeon			InfoDungeon				= new JDict.JDictDungeon();
        public JDict.JDictItem				InfoItem				= new JDict.JDictItem();
        public JDict.JDictBoss				InfoBoss				= new JDict.JDictBoss();
        public JDict.JDictReward			InfoReward				= new JDict.JDictReward();
        public JDict.JDictPVP				InfoPVP					= new JDict.JDictPVP();
        public JDict.JDictAchieve			InfoAchieve				= new JDict.JDictAchieve();
        public JDict.JDictTuto				InfoTutorial			= new JDict.JDictTuto();
		public JDict.JDictGuild             InfoGuild				= new JDict.JDictGuild();
        public JDict.JDictTips				InfoTip					= new JDict.JDictTips();
		public JDict.JDictGoogleService		InfoGoogleService		= new JDict.JDictGoogleService();
        public JDict.JDictStory				InfoStory				= new JDict.JDictStory();
        public JDict.JDictWorldBoss			InfoWorldBoss			= new JDict.JDictWorldBoss();
		
		// Data
		private static bool bCreated = false;

        /// <summary>
        /// Text assets searched by GetData.
        /// </summary>
        public TextAsset[] tas;
		
		/// <summary>
		/// Set only on the surviving instance, so a duplicate destroyed in Awake does not shut down
		/// the network clients in OnDestroy.
		/// </summary>
		protected bool		m_bInit		= false;
		public DictUnity()
		{
		}
		private static DictUnity _instance = null;
		private void Awake()
		{
			// Check before set destroy object
			if( true == bCreated )
			{
				Destroy(gameObject);
				return;
			}

			bCreated = true;
			DontDestroyOnLoad(gameObject);

			m_bInit		= true;
		}
		
        IEnumerator Start()
        {
			string success = "Complete to load ";
			string fail = "Failed to load ";

			// Without a LoadingState the coroutine never yields, so every table loads inside the
			// first Start call.
			bool bAsync = (LoadingState.single != null);

			// Uses Strings.single, which is null when no Strings component exists in any loaded
			// scene.
			if (!Strings.bInit)
			{
				Strings.single.Init();
			}

			// The gauge goes 0.1, 0.2 and on up to 1. Some tables share one step with no yield
			// between them: Boss and PVP, then Achieve through WorldBoss.
			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.1f);
			// WaitForSeconds(0) hands control back to Unity for a frame so the gauge can redraw
			// before the next table loads.
			if (bAsync)
				yield return new WaitForSeconds(0);

			#region LOAD DATA
			// Every table gets the same "Balance/" prefix; a false result only logs an error, and
			// later tables still load.
			if (InfoSkill.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Skill.txt'\n" + InfoSkill.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Skill.txt'");
			}

			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.2f);
			if (bAsync)
				yield return new WaitForSeconds(0);

			if (InfoUnit.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Unit.txt'\n" + InfoUnit.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Unit.txt'");
			}
			
			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.3f);
			if (bAsync)
				yield return new WaitForSeconds(0);
			
			if (InfoMonster.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Monster.txt'\n" + InfoMonster.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Monster.txt'");
			}
			
			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.4f);
			if (bAsync)
				yield return new WaitForSeconds(0);
			
			if (InfoBuffEffect.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.BuffEffect.txt'\n" + InfoBuffEffect.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.BuffEffect.txt'");
			}
			
			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.5f);
			if (bAsync)
				yield return new WaitForSeconds(0);
			
			if( InfoSettings.LoadInfo("Balance/") )
			{
				Debug.Log(success + "from 'xls.Settings.txt'\n" + InfoSettings.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "from 'xls.Settings.txt'");
			}
			
			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.6f);
			if (bAsync)
				yield return new WaitForSeconds(0);
			
			if (InfoShop.LoadInfo("Balance/"))
			{
				Debug.Log(success + " 'xls.Shop.txt'\n" + InfoShop.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Shop.txt'");
			}
			
			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.7f);
			if (bAsync)
				yield return new WaitForSeconds(0);
			
			if (InfoDungeon.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Dungeon.txt'\n" + InfoDungeon.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Dungeon.txt'");
			}
			
			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.8f);
			if (bAsync)
				yield return new WaitForSeconds(0);
			
			if (InfoItem.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Item.txt'\n" + InfoItem.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Item.txt'");
			}
			
			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.85f);
			if (bAsync)
				yield return new WaitForSeconds(0);

			if (InfoBoss.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Boss.txt'\n" + InfoBoss.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Boss.txt'");
			}

			// Loads in the same frame as Boss, with no gauge update.
			if (InfoPVP.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.PVP.txt'\n" + InfoPVP.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.PVP.txt'");
			}

			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.9f);
			if (bAsync)
				yield return new WaitForSeconds(0);
			
			if (InfoReward.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Reward.txt'\n" + InfoReward.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Reward.txt'");
			}

			LoadingState.SetGaugeRate(LoadingState.Category.Data, 0.95f);
			if (bAsync)
				yield return new WaitForSeconds(0);
			
			if (InfoAchieve.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Achieve.txt'\n" + InfoAchieve.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Achieve.txt'");
			}

			// Tutorial through WorldBoss load back to back within one frame, after the 0.95 gauge
			// step.
			if (InfoTutorial.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Tutorial.txt'\n" + InfoTutorial.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Tutorial.txt'");
			}

			if (InfoGuild.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.Guild.txt'\n" + InfoGuild.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.Guild.txt'");
			}

			if (InfoTip.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.LoadingTip.txt'\n" + InfoTip.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.LoadingTip.txt'");
			}

			if (InfoGoogleService.LoadInfo("Balance/"))
			{
				Debug.Log(success + "'xls.InfoGoogleService.txt'\n" + InfoGoogleService.ShowDataCount());
			}
			else
			{
				Debug.LogError(fail + "'xls.InfoGoogleService.txt'");
			}

            if (InfoStory.LoadInfo("Balance/"))
            {
                Debug.Log(success + "'xls.Story.txt'\n" + InfoStory.ShowDataCount());
            }
            else
            {
                Debug.LogError(fail + "'xls.Story.txt'");
            }

            if (InfoWorldBoss.LoadInfo("Balance/"))
            {
                Debug.Log(success + "'xls.WorldBoss.txt'\n" + InfoWorldBoss.ShowDataCount());
            }
            else
            {
                Debug.LogError(fail + "'xls.WorldBoss.txt'");
            }
			#endregion

			// Sets the gauge to full once every table has been tried, whether or not each one
			// loaded.
			LoadingState.SetGaugeRate(LoadingState.Category.Data, 1f);
			if (bAsync)
				yield return new WaitForSeconds(0);

		}

		private void OnDestroy()
		{
			if(true == m_bInit)
			{
				// NetClient Close
				JChatNetClient.Obj.Shutdown();
				JNetClient.Obj.Shutdown();
				
			}
		}

        /// <summary>
        /// Case-insensitive match of the name against the asset names; the first match wins, and no
        /// match logs an error and returns an empty string.
        /// </summary>
        public string GetData(string name)
        {
            name = name.ToLower();

            foreach (TextAsset ta in tas)
            {
                if (name == ta.name.ToLower())
                {
                    return ta.text;
                }
            }

            Debug.LogError("Cannot found TextAsset - " + name);
            return string.Empty;
        }


        /// <summary>
        /// Same cached lookup as single, but it reports absence as false without logging an error.
        /// </summary>
        public static bool exist_single
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(DictUnity)) as DictUnity;
                    if (!_instance)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Singleton
        /// </summary>
        public static DictUnity single
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(DictUnity)) as DictUnity;
                    // The Unity object test also treats a destroyed component as missing.
                    if (!_instance)
                    {
                        Debug.LogError("Can not found object 'DictUnity unity'");
                        return null;
                    }
                }
                return _instance;
            }
        }


        // *** Check Data Valid ***
        public bool CheckDataValid()
        {
            // Starts true and is only cleared, so every unit and monster is checked and every
            // problem is logged before the result is returned.
            bool bResult = true;

            foreach (System.Collections.Generic.KeyValuePair<short, JDict.JDictUnitInfo> pairTmp in InfoUnit.m_dicUnit)
            {
                // Units marked upgrade-only or exp-only are skipped, since they are not checked
                // for any resources.
                if (pairTmp.Value.m_bOnlyUpg == true || pairTmp.Value.m_bOnlyExp == true)
                    continue;

                List<string> listAni = new List<string>();
                List<string> listEvt = new List<string>();

                // Animation names are the unit's resource initial plus fixed suffixes, e.g.
                // initial "ab" gives "absick", "abstop" and so on.
                listAni.Add(pairTmp.Value.m_strResInitial + "sick");
                listAni.Add(pairTmp.Value.m_strResInitial + "stop");
                listAni.Add(pairTmp.Value.m_strResInitial + "pain");
                listAni.Add(pairTmp.Value.m_strResInitial + "run");
                listAni.Add(pairTmp.Value.m_strResInitial + "stand");
                listAni.Add(pairTmp.Value.m_strResInitial + "normal");
                listAni.Add(pairTmp.Value.m_strResInitial + "victory");
                listAni.Add(pairTmp.Value.m_strResInitial + "idle");
                listAni.Add(pairTmp.Value.m_strAtkNorAni);

                listEvt.Add(pairTmp.Value.m_strAtkNorEvent);

                JDict.JDictSkillInfo infoSkill = InfoSkill.GetSkillInfo(pairTmp.Value.m_strSkillID1);

                // A missing skill 1 or 2 only warns and does not fail the check, unlike an unknown
                // monster skill below.
                if (infoSkill == null)
                {
                    Debug.LogWarning("Unit '" + pairTmp.Value.m_strRes + "' don't have skill 1");
                }
                else
                {
                    listAni.Add(infoSkill.m_strAniName);
                    listEvt.Add(infoSkill.m_strEvtName);
                }

                infoSkill = InfoSkill.GetSkillInfo(pairTmp.Value.m_strSkillID2);

                if (infoSkill == null)
                {
                    Debug.LogWarning("Unit '" + pairTmp.Value.m_strRes + "' don't have skill 2");
                }
                else
                {
                    listAni.Add(infoSkill.m_strAniName);
                    listEvt.Add(infoSkill.m_strEvtName);
                }

				if(false == CheckUnitVaild(
					pairTmp.Value.m_strRes,
					pairTmp.Value.m_strIcon,
					listAni,
					listEvt)
				)
				{
					bResult = false;
				}
            }

			#region CheckMonster
			foreach (System.Collections.Generic.KeyValuePair<short, JDict.JDictMonsterInfo> pairTmp in InfoMonster.m_dictMonInfo)
			{
				List<string> listAni = new List<string>();
				List<string> listEvt = new List<string>();
				
				// Monster animation names put an underscore between the initial and the suffix,
				// unlike unit names.
				listAni.Add(pairTmp.Value.m_strResInitial + "_normal");
				listAni.Add(pairTmp.Value.m_strResInitial + "_pain");

				foreach(string strSkillID in pairTmp.Value.listSkillID)
				{
					// "-1" marks an empty skill slot and is not checked.
					if (strSkillID != "-1")
					{
						JDict.JDictSkillInfo infoSkill = InfoSkill.GetSkillInfo(strSkillID);

						if (infoSkill == null)
						{
							Debug.LogError("Monster '" + pairTmp.Value.m_strResource + "' has unknown skill " + strSkillID);
							bResult = false;
							// The unknown skill fails the check, and its animation and event are
							// left out of the resource check.
							continue;
						}

						listAni.Add(infoSkill.m_strAniName);
						listEvt.Add(infoSkill.m_strEvtName);
					}
				}

				if(false == CheckUnitVaild(
					pairTmp.Value.m_strResource,
					pairTmp.Value.m_strIcon,
					listAni,
					listEvt)
				)
				{
					bResult = false;
				}
			}
			#endregion

            return bResult;
        }

        /// <summary>
        /// Runs every check with no early return, so all missing prefab, icon, animation and event
        /// resources are logged in one pass.
        /// </summary>
        private bool CheckUnitVaild(
			string strResName,
			string strIcon,
			System.Collections.Generic.List<string> listAni,
			System.Collections.Generic.List<string> listEvt)
        {
			bool bResult = true;

			// Check Unit Prefab
            if (false == ContainerSys.UnitContainer.single.isExist(strResName))
            {
				UnityEngine.Debug.LogError("Cannot found " + strResName + " Prefab!");
				bResult = false;
            }

			// Check Unit Icon
			if(false == ContainerSys.UITexContainer.single.isExist(strIcon))
			{
				UnityEngine.Debug.LogError("Cannot found Icon " + strResName + "'s " + strIcon);
				bResult = false;
			}

			// Check Ani
            foreach (string strAni in listAni)
            {
                if (false == ContainerSys.AniContainer.single.isExist(strAni))
                {
					// A missing animation only warns when its full name contains "sick", "stop" or
					// "idle" anywhere, including in the initial or a skill animation name.
					if (strAni.Contains("sick") || strAni.Contains("stop") || strAni.Contains("idle"))
					{
						UnityEngine.Debug.LogWarning("Cannot found Animation " + strResName + "'s " + strAni);
					}
					else
					{
						UnityEngine.Debug.LogError("Cannot found Animation " + strResName + "'s " + strAni);
						bResult = false;
					}
                }
            }

			// Check Evt
            foreach (string strEvt in listEvt)
            {
                // Events are looked up in the event container; a missing one fails the check.
                if (false == ContainerSys.EventContainer.single.isExist(strEvt))
                {
                    UnityEngine.Debug.LogError("Cannot found Animation " + strResName + "'s " + strEvt);
					bResult = false;
                }
            }

			return bResult;
        }

    }
}
