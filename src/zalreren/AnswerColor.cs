/*
 * Chooses answerNum distinct colour ids from 0 to answerMaxID - 1, both taken from the per-level
 * tables. A maximum of 4 and a count of 2 give two different ids among 0–3, so the count must not
 * exceed the maximum.
 */
namespace zalreren
{
    public class AnswerColor : Answer
    {
        public struct answerColor
        {
            public int answerMaxID;
            public int answerNum;
            public int[] answerID;
        }
        public int[] adjustAnswerMaxID;
        public int[] adjustAnswerNum;
        public AnswerColor.answerColor answer;
        protected override void makeAnswer()
        {
            base.makeAnswer();
            this.answer.answerMaxID = this.adjustAnswerMaxID[(int)this.level];
            this.answer.answerNum = this.adjustAnswerNum[(int)this.level];
            this.answer.answerID = new int[this.answer.answerNum];
            int[] randomNumbers = this.getRandomNumbers(0, this.answer.answerMaxID - 1, this.answer.answerNum);
            for (int i = 0; i < this.answer.answerID.Length; i++)
            {
                this.answer.answerID[i] = randomNumbers[i];
            }
        }
    }
}
