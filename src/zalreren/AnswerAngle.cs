/*
 * Sets answer.LayerNum to the adjustLayerNum entry for the level chosen by SetLevel, so that array
 * needs an entry at every level index reached.
 */
namespace zalreren
{
    public class AnswerAngle : Answer
    {
        public struct answerAngle
        {
            public int LayerNum;
        }
        public int[] adjustLayerNum;
        public AnswerAngle.answerAngle answer;
        protected override void makeAnswer()
        {
            base.makeAnswer();
            this.answer.LayerNum = this.adjustLayerNum[(int)this.level];
        }
    }
}
