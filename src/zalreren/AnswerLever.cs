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
                eDirection eDirection = (eDirection)UnityEngine.Random.Range(0, 2);
                for (int i = 0; i < this.answer.answerMaxID; i++)
                {
                    this.answer.answerDir[i] = eDirection;
                }
            }
            else
            {
                eDirection eDirection2 = eDirection.None;
                eDirection eDirection3 = eDirection.None;
                int num = 0;
                for (int j = 0; j < this.answer.answerMaxID; j++)
                {
                    do
                    {
                        eDirection2 = (eDirection)UnityEngine.Random.Range(0, 2);
                        if (j == 0)
                        {
                            eDirection3 = eDirection2;
                        }
                    }
                    while (eDirection3 == eDirection2 && num > 1);
                    if (eDirection3 == eDirection2)
                    {
                        num++;
                    }
                    else
                    {
                        num = 0;
                    }
                    this.answer.answerDir[j] = eDirection2;
                    eDirection3 = eDirection2;
                }
            }
        }
    }
}
