/*
 * Builds a sequence of lever directions drawn from the enum values 0 and 1, with the length taken
 * from adjustLeverNum at the current level.
 */
using System;

namespace zalreren
{
    public class AnswerLever : Answer
    {
        public class answerLever
        {
            public int answerMaxID;
            public eDirection[] answerDir;
        }
        public int[] adjustLeverNum;
        public AnswerLever.answerLever answer = new AnswerLever.answerLever();
        protected override void makeAnswer()
        {
            base.makeAnswer();
            this.answer.answerMaxID = this.adjustLeverNum[(int)this.level];
            this.answer.answerDir = new eDirection[this.answer.answerMaxID];
            if (this.level == eLevel.Level0)
            {
                // At Level0 every lever shares one random direction.
                eDirection dir = (eDirection)UnityEngine.Random.Range(0, 2);
                for (int i = 0; i < this.answer.answerMaxID; i++)
                {
                    this.answer.answerDir[i] = dir;
                }
            }
            else
            {
                eDirection dir = eDirection.None;
                eDirection prevDir = eDirection.None;
                // Counts consecutive equal draws; the first lever counts as a repeat of itself.
                int repeatCount = 0;
                for (int j = 0; j < this.answer.answerMaxID; j++)
                {
                    // A draw is retried only while it matches the previous one and repeatCount
                    // exceeds 1. If levers 0 and 1 are equal the count reaches 2, so lever 2 must
                    // differ; later runs can reach three before a change is forced.
                    do
                    {
                        dir = (eDirection)UnityEngine.Random.Range(0, 2);
                        if (j == 0)
                        {
                            prevDir = dir;
                        }
                    }
                    while (prevDir == dir && repeatCount > 1);
                    if (prevDir == dir)
                    {
                        repeatCount++;
                    }
                    else
                    {
                        repeatCount = 0;
                    }
                    this.answer.answerDir[j] = dir;
                    prevDir = dir;
                }
            }
        }
    }
}
