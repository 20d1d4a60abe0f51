/*
 * Shows a number as a row of digit sprite objects, made at Start by cloning the child named
 * number. The digit count comes from maxValue, or from the starting value when isDisplayZero is
 * off. SetScore either jumps to a value or starts a linear blend over animTime that Update
 * advances. Update then redraws and recentres the digits whenever the shown value changes.
 */
using System;
using UnityEngine;

namespace zalreren
{
    public class GUINumber : MonoBehaviour
    {
        public float fontRange;
        /// <summary>
        /// Sprites 0–9 are digits; sprite 10 replaces leading zeros when isDisplaySmallZero is on.
        /// </summary>
        public Sprite[] number = new Sprite[11];
        public int maxValue = 99999;
        private float scoreValueOld;
        [SerializeField]
        private float scoreValue;
        private int scoreDigit;
        private GameObject[] numberObject;
        public bool isAnim = true;
        public bool isDisplaySmallZero = true;
        public bool isDisplayZero = true;
        public Vector3 topNumPos;
        public float animTime = 0.5f;
        /// <summary>
        /// Negative means no blend is running.
        /// </summary>
        private float workTime = -1f;
        private float startScore;
        private float endScore;
        public float GetScore()
        {
            return this.scoreValue;
        }
        public void DrawNumbers(bool visible)
        {
            for (int i = 0; i < this.numberObject.Length; i++)
            {
                this.numberObject[i].SetActive(visible);
            }
        }
        public void SetScore(float score)
        {
            if (this.isAnim)
            {
                // A repeat of the current target is ignored, so the blend is not restarted.
                if (this.endScore == score)
                {
                    return;
                }
                // Starts from the value on screen, so retargeting mid-blend continues smoothly.
                this.startScore = this.scoreValue;
                this.endScore = score;
                this.workTime = this.animTime;
            }
            else
            {
                this.scoreValue = score;
                this.SetNumber(this.scoreValue);
            }
        }
        private void Start()
        {
            this.scoreDigit = this.maxValue.ToString().Length;
            if (!this.isDisplayZero)
            {
                this.scoreDigit = this.getDigit((int)this.scoreValue);
            }
            this.numberObject = new GameObject[this.scoreDigit];
            this.numberObject[0] = base.transform.FindChild("number").gameObject;
            for (int i = 1; i < this.scoreDigit; i++)
            {
                // Index 0 is the ones digit; each clone sits one fontRange further left.
                this.numberObject[i] = (GameObject)UnityEngine.Object.Instantiate(this.numberObject[0], this.numberObject[0].transform.position + new Vector3(-this.fontRange * i, 0f, 0f), Quaternion.identity);
                this.numberObject[i].transform.parent = base.transform;
            }
        }
        private void Update()
        {
            if (this.workTime >= 0f)
            {
                this.workTime -= Time.deltaTime;
                if (this.workTime <= 0f)
                {
                    this.scoreValue = this.endScore;
                    this.workTime = -1f;
                }
                else
                {
                    // Weighted by time left: from 0 to 100 over 0.5 s with 0.2 s left gives 0 *
                    // 0.4 + 100 * 0.6 = 60.
                    this.scoreValue = this.startScore * (this.workTime / this.animTime) + this.endScore * (1f - this.workTime / this.animTime);
                }
            }
            // Zero redraws every frame; since scoreValueOld also starts at 0, this draws an
            // initial zero.
            if (this.scoreValue != this.scoreValueOld || this.scoreValue == 0f)
            {
                if (this.scoreValue > this.maxValue)
                {
                    this.scoreValue = this.maxValue;
                }
                this.SetNumber(this.scoreValue);
                float posX = 0f;
                if (this.scoreDigit % 2 == 0)
                {
                    // Centres the row on x 0: five digits at fontRange 1 sit at 2, 1, 0, -1, -2,
                    // and four digits at 1.5 down to -1.5.
                    posX = -this.fontRange / 2f;
                }
                posX += (this.scoreDigit / 2) * this.fontRange;
                for (int i = 0; i < this.scoreDigit; i++)
                {
                    Vector3 localPosition = this.numberObject[i].transform.localPosition;
                    localPosition.x = posX;
                    posX -= this.fontRange;
                    this.numberObject[i].transform.localPosition = localPosition;
                }
                this.topNumPos = this.numberObject[this.numberObject.Length - 1].transform.localPosition;
                this.scoreValueOld = this.scoreValue;
            }
        }
        private void SetNumber(float value)
        {
            this.scoreValue = value;
            int start = 0;
            int place = 1;
            for (int i = start; i < this.scoreDigit; i++)
            {
                // Fractions are truncated; for 305 at place 10, 305 % 100 / 10 gives 0.
                int digit = (int)this.scoreValue % (place * 10) / place;
                // Places above the highest digit use sprite 10, while the ones place always shows
                // a digit; 42 on five digits shows 4, 2 and three sprite-10 places.
                if ((int)this.scoreValue / place == 0 && i > start && this.isDisplaySmallZero)
                {
                    digit = 10;
                }
                this.numberObject[i].GetComponent<SpriteRenderer>().sprite = this.number[digit];
                place *= 10;
            }
        }
        private int getDigit(int score)
        {
            if (score < 10)
            {
                return 1;
            }
            // Counts decimal digits recursively: 1234 gives 4.
            return 1 + this.getDigit(score / 10);
        }
        public void ResetThis()
        {
            // Shows zero at once and clears the blend, so the next nonzero SetScore blends up from
            // zero.
            this.SetNumber(0f);
            this.workTime = -1f;
            this.scoreValueOld = 0f;
            this.endScore = 0f;
        }
    }
}
