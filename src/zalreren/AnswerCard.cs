/*
 * Builds a card answer over six positions, ids 0 to 5. The answer count is clamped to 1–3, and
 * setAnswer chooses the answer positions. One card kind is then drawn as the answer kind, and
 * every other position gets a different kind. Positions follow the level's eAnswerPos mode: fully
 * random, neighbouring each other, or apart. The neighbour tables match two rows of three, 0 1 2
 * above 3 4 5, which fits the width and height constants.
 */
using System;
using UnityEngine;

namespace zalreren
{
    public class AnswerCard : Answer
    {
        private const int width = 3;
        private const int height = 2;
        public int[] adjustAnswerNum;
        public AnswerCard.eAnswerPos[] adjustAnswerPos;
        public AnswerCard.answerCard answer = new AnswerCard.answerCard();
        /// <summary>
        /// Ten fixed triples used by three-answer Far mode; getSolidPattern refills them on every
        /// call.
        /// </summary>
        public AnswerCard.solidAnswer[] solid = new AnswerCard.solidAnswer[10];
        protected override void makeAnswer()
        {
            base.makeAnswer();
            this.answer.answerNum = this.adjustAnswerNum[(int)this.level];
            // A table value of 0 becomes 1 and 5 becomes 3, matching the two- and three-answer
            // cases that setAnswer handles.
            if (this.answer.answerNum <= 0)
            {
                this.answer.answerNum = 1;
            }
            if (this.answer.answerNum >= 3)
            {
                this.answer.answerNum = 3;
            }
            // setAnswer must run before getCardKindOrder, which writes the answer kind into the
            // chosen positions. cardKind must be set first because the other positions are drawn
            // to differ from it.
            this.setAnswer();
            this.answer.cardKind = this.getCardKind();
            // Allocated before the call because getCardKindOrder sizes its result from this
            // field's length.
            this.answer.cardKindOrder = new eCard[6];
            eCard[] kindOrder = this.getCardKindOrder();
            for (int i = 0; i < this.answer.cardKindOrder.Length; i++)
            {
                this.answer.cardKindOrder[i] = kindOrder[i];
            }
        }
        private void setAnswer()
        {
            this.answer.answerID = new int[this.answer.answerNum];
            switch (this.adjustAnswerPos[(int)this.level])
            {
            case AnswerCard.eAnswerPos.Random:
            {
                int[] randomNumbers = this.getRandomNumbers(0, 5, this.answer.answerNum);
                for (int i = 0; i < this.answer.answerID.Length; i++)
                {
                    this.answer.answerID[i] = randomNumbers[i];
                }
                break;
            }
            case AnswerCard.eAnswerPos.Near:
            {
                // One random starting position; with a count of 1 this is the whole answer.
                this.answer.answerID[0] = this.getRandomNumbers(0, 5, 1)[0];
                if (this.answer.answerNum == 2)
                {
                    int[] nearPosArray = this.getNearPosArray(this.answer.answerID[0]);
                    this.answer.answerID[1] = this.getRandomNumbersFromArray(nearPosArray, 1)[0];
                }
                if (this.answer.answerNum == 3)
                {
                    int[] nearPosArray = this.getNearPosArray(this.answer.answerID[0]);
                    this.answer.answerID[1] = this.getRandomNumbersFromArray(nearPosArray, 1)[0];
                    int[] secondNearPosArray = this.getNearPosArray(this.answer.answerID[1]);
                    // The third id is a neighbour of the second that is not the first. Every
                    // position has at least two neighbours, so the loop ends; from 0 then 1 it
                    // redraws from {0, 2, 4} until it gets 2 or 4.
                    int thirdID = this.answer.answerID[0];
                    while (thirdID == this.answer.answerID[0])
                    {
                        thirdID = this.getRandomNumbersFromArray(secondNearPosArray, 1)[0];
                    }
                    this.answer.answerID[2] = thirdID;
                }
                break;
            }
            case AnswerCard.eAnswerPos.Far:
            {
                this.answer.answerID[0] = this.getRandomNumbers(0, 5, 1)[0];
                if (this.answer.answerNum == 2)
                {
                    // The second id comes from positions that neither equal nor touch the first.
                    int[] farPosArray = this.getFarPosArray(this.answer.answerID[0]);
                    this.answer.answerID[1] = this.getRandomNumbersFromArray(farPosArray, 1)[0];
                }
                if (this.answer.answerNum == 3)
                {
                    // With three answers, the id picked above is discarded and all three come from
                    // one of the ten fixed triples.
                    int[] solidPattern = this.getSolidPattern();
                    for (int i = 0; i < this.answer.answerID.Length; i++)
                    {
                        this.answer.answerID[i] = solidPattern[i];
                    }
                }
                break;
            }
            }
        }
        private eCard getCardKind()
        {
            int kind = UnityEngine.Random.Range(0, 3);
            if (kind == 0)
            {
                return eCard.Star;
            }
            if (kind == 1)
            {
                return eCard.Moon;
            }
            return eCard.Sun;
        }
        /// <summary>
        /// Each slot first gets a random kind other than the answer kind, then the answer positions
        /// are overwritten with it. With Moon at ids {1, 4}, slots 0, 2, 3 and 5 hold Star or Sun.
        /// </summary>
        private eCard[] getCardKindOrder()
        {
            eCard[] order = new eCard[this.answer.cardKindOrder.Length];
            for (int i = 0; i < order.Length; i++)
            {
                eCard cardKind = this.answer.cardKind;
                while (cardKind == this.answer.cardKind)
                {
                    cardKind = this.getCardKind();
                }
                order[i] = cardKind;
            }
            for (int j = 0; j < this.answer.answerID.Length; j++)
            {
                order[this.answer.answerID[j]] = this.answer.cardKind;
            }
            return order;
        }
        /// <summary>
        /// Shuffles the passed array in place and returns its first n entries; callers pass freshly
        /// built tables.
        /// </summary>
        private int[] getRandomNumbersFromArray(int[] array, int n)
        {
            int[] result = new int[n];
            for (int i = 0; i < array.Length; i++)
            {
                int y = UnityEngine.Random.Range(0, array.Length);
                this.swap(i, y, array);
            }
            for (int j = 0; j < n; j++)
            {
                result[j] = array[j];
            }
            return result;
        }
        /// <summary>
        /// Positions sharing an edge with id; any id outside 0–5 gives {-1}.
        /// </summary>
        private int[] getNearPosArray(int id)
        {
            int[] result;
            if (id == 0)
            {
                result = new int[] { 1, 3 };
            }
            else if (id == 1)
            {
                result = new int[] { 0, 2, 4 };
            }
            else if (id == 2)
            {
                result = new int[] { 1, 5 };
            }
            else if (id == 3)
            {
                result = new int[] { 0, 4 };
            }
            else if (id == 4)
            {
                result = new int[] { 1, 3, 5 };
            }
            else if (id == 5)
            {
                result = new int[] { 2, 4 };
            }
            else
            {
                result = new int[] { -1 };
            }
            return result;
        }
        /// <summary>
        /// Positions other than id that share no edge with it; any id outside 0–5 gives {-1}.
        /// </summary>
        private int[] getFarPosArray(int id)
        {
            int[] result;
            if (id == 0)
            {
                result = new int[] { 2, 4, 5 };
            }
            else if (id == 1)
            {
                result = new int[] { 3, 5 };
            }
            else if (id == 2)
            {
                result = new int[] { 0, 3, 4 };
            }
            else if (id == 3)
            {
                result = new int[] { 1, 2, 5 };
            }
            else if (id == 4)
            {
                result = new int[] { 0, 2 };
            }
            else if (id == 5)
            {
                result = new int[] { 0, 1, 3 };
            }
            else
            {
                result = new int[] { -1 };
            }
            return result;
        }
        /// <summary>
        /// Picks one of ten fixed patterns uniformly; the returned array belongs to solid and is
        /// replaced on the next call.
        /// </summary>
        private int[] getSolidPattern()
        {
            this.solid[0].answerID = new int[] { 0, 1, 5 };
            this.solid[1].answerID = new int[] { 2, 3, 4 };
            this.solid[2].answerID = new int[] { 1, 2, 3 };
            this.solid[3].answerID = new int[] { 0, 3, 5 };
            this.solid[4].answerID = new int[] { 0, 2, 3 };
            this.solid[5].answerID = new int[] { 0, 4, 5 };
            this.solid[6].answerID = new int[] { 2, 3, 5 };
            this.solid[7].answerID = new int[] { 0, 2, 5 };
            this.solid[8].answerID = new int[] { 1, 3, 5 };
            this.solid[9].answerID = new int[] { 0, 2, 4 };
            return this.solid[UnityEngine.Random.Range(0, 10)].answerID;
        }
        public enum eAnswerPos
        {
            Random,
            Near,
            Far
        }
        public struct solidAnswer
        {
            public int[] answerID;
        }
        public class answerCard
        {
            public int answerNum;
            public int[] answerID;
            public eCard cardKind;
            public eCard[] cardKindOrder;
        }
    }
}
