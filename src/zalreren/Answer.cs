using System;
using UnityEngine;

namespace zalreren
{
    public abstract class Answer : MonoBehaviour
    {
        public eLevel level;
        public int levelInterval = 3;
        protected virtual void makeAnswer()
        {
        }
        public virtual void SetLevel(eLevel min, eLevel max)
        {
            if (SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.ENDLESS)
            {
                int totalRoomCount = SingletonMonoBehaviour<StageManager>.Instance.totalRoomCount;
                int num = totalRoomCount / levelInterval;
                if (num >= (int)max)
                {
                    this.level = (eLevel)UnityEngine.Random.Range((int)(max - 2), (int)max);
                }
                else
                {
                    this.level = (eLevel)num;
                }
            }
            else
            {
                int num2 = SingletonMonoBehaviour<ChallengeManager>.Instance.totalRoomCount;
                this.levelInterval = SingletonMonoBehaviour<ChallengeManager>.Instance.levelInterval;
                int num3 = (int)min + num2 / this.levelInterval;
                if (num3 >= (int)max)
                {
                    this.level = max;
                }
                else
                {
                    this.level = (eLevel)num3;
                }
            }
            this.makeAnswer();
        }
        protected int[] getRandomNumbers(int x, int y, int n)
        {
            if (x > y || (y - x + 1) < n)
            {
                Debug.Log("BUG!!! getRandomNumbers");
            }
            int[] array = new int[y - x + 1];
            int[] array2 = new int[n];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = i + x;
            }
            for (int j = 0; j < array.Length; j++)
            {
                int y2 = UnityEngine.Random.Range(0, array.Length);
                this.swap(j, y2, array);
            }
            for (int l = 0; l < n; l++)
            {
                array2[l] = array[l];
            }
            return array2;
        }
        protected void swap(int x, int y, int[] array)
        {
            int num = array[y];
            array[y] = array[x];
            array[x] = num;
        }
    }
}
