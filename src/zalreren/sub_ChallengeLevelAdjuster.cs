/*
 * Inspector data for each stage: unlock flag, level range, length and allowed gimmick kinds, with
 * no behaviour of its own.
 */
using UnityEngine;

namespace zalreren
{
    [System.Serializable]
    public class sub_StageLevel
    {
        public bool unlocked;
        public eLevel levelMin;
        public eLevel levelMax;
        public int stageLength;
        public eGimmick[] gimmickKind;
    }

    public class sub_ChallengeLevelAdjuster : MonoBehaviour
    {
        public sub_StageLevel[] stageLevel;
    }
}
