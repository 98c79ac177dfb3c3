/*
 * Groups the data for one split special: the owning unit, the split setting, the hit start and end
 * times, and the skill state, all set once in the constructor.
 */
using UnityEngine;
using UnitSys;

namespace WorldSys
{
    public class SpecialSplit
    {
        public UnitBattle owner;
        public World.SpcSplit spcSplit;
        public float timeStartHit;
        public float timeEndHit;
        public StateSkill skill;

        public SpecialSplit(UnitBattle ownerTo, World.SpcSplit spcTo, float timeStartHitTo, float timeEndHitTo, StateSkill skillTo)
        {
            owner = ownerTo;
            spcSplit = spcTo;
            timeStartHit = timeStartHitTo;
            timeEndHit = timeEndHitTo;
            skill = skillTo;
        }
    }
}
