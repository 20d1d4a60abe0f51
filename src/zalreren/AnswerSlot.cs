/*
 * Fills slot digits for the current level, with the digit count taken from adjustAnswerMaxID.
 */
using System;

namespace zalreren
{
    public class AnswerSlot : Answer
    {
        public struct answerSlot
        {
            public int answerMaxID;
            public int[] answerID;
        }
        private const int MIN_SLOT = 0;
        private const int MAX_SLOT = 9;
        public int[] adjustAnswerMaxID;
        public AnswerSlot.answerSlot answer;
        protected override void makeAnswer()
        {
            base.makeAnswer();
            this.answer.answerMaxID = this.adjustAnswerMaxID[(int)this.level];
            this.answer.answerID = new int[this.answer.answerMaxID];
            if (this.level == eLevel.Level0)
            {
                // Level0 sets only the first slot, to 1–9; any further slots stay 0.
                this.answer.answerID[0] = UnityEngine.Random.Range(1, 10);
            }
            else if (this.level == eLevel.Level2 || this.level == eLevel.Level4)
            {
                // Level2 and Level4 use all-distinct digits 0–9, replacing the allocated array.
                this.answer.answerID = this.getRandomNumbers(MIN_SLOT, MAX_SLOT, this.answer.answerMaxID);
            }
            else
            {
                // Otherwise the first digit is 1–9 and may appear once more. While canRepeatFirst
                // holds, a roll of 5–9 copies it and closes that chance; else a digit 0–9 other
                // than the first is drawn. First 7 and a roll of 6 at slot 1 give 7, 7, then non-7
                // digits.
                bool canRepeatFirst = true;
                this.answer.answerID[0] = UnityEngine.Random.Range(1, 10);
                for (int i = 1; i < this.answer.answerID.Length; i++)
                {
                    int roll = 0;
                    if (canRepeatFirst)
                    {
                        roll = UnityEngine.Random.Range(0, 10);
                    }
                    if (roll > 4)
                    {
                        this.answer.answerID[i] = this.answer.answerID[0];
                        canRepeatFirst = false;
                    }
                    else
                    {
                        do
                        {
                            this.answer.answerID[i] = UnityEngine.Random.Range(0, 10);
                        }
                        while (this.answer.answerID[i] == this.answer.answerID[0]);
                    }
                }
            }
        }
    }
}
