/*
 * Abstract base for puzzle answer generators. SetLevel picks a difficulty level from the room
 * count and play mode, then calls makeAnswer. Each subclass overrides makeAnswer to fill its
 * answer from per-level tuning arrays indexed by that level. getRandomNumbers and swap give
 * subclasses distinct random picks.
 */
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
                // Endless mode climbs one level per levelInterval rooms, starting from zero; with
                // the default 3, a room count of 7 gives index 2.
                int levelIndex = totalRoomCount / levelInterval;
                if (levelIndex >= (int)max)
                {
                    // Integer Random.Range excludes its upper bound, so at the top the level is
                    // drawn from max-2 and max-1, never max itself.
                    this.level = (eLevel)UnityEngine.Random.Range((int)(max - 2), (int)max);
                }
                else
                {
                    this.level = (eLevel)levelIndex;
                }
            }
            else
            {
                int totalRoomCount = SingletonMonoBehaviour<ChallengeManager>.Instance.totalRoomCount;
                this.levelInterval = SingletonMonoBehaviour<ChallengeManager>.Instance.levelInterval;
                // Challenge mode starts at min and takes its interval from ChallengeManager,
                // overwriting this field; min 1, interval 2 and 5 rooms give 1 + 2 = 3, capped at
                // max.
                int levelIndex = (int)min + totalRoomCount / this.levelInterval;
                if (levelIndex >= (int)max)
                {
                    this.level = max;
                }
                else
                {
                    this.level = (eLevel)levelIndex;
                }
            }
            this.makeAnswer();
        }
        /// <summary>
        /// Returns n distinct values from x to y inclusive by filling the range, swapping each slot
        /// with a random one and taking the first n.
        /// </summary>
        protected int[] getRandomNumbers(int x, int y, int n)
        {
            if (x > y || (y - x + 1) < n)
            {
                Debug.Log("BUG!!! getRandomNumbers");
            }
            int[] numbers = new int[y - x + 1];
            int[] picked = new int[n];
            for (int i = 0; i < numbers.Length; i++)
            {
                numbers[i] = i + x;
            }
            for (int j = 0; j < numbers.Length; j++)
            {
                int other = UnityEngine.Random.Range(0, numbers.Length);
                this.swap(j, other, numbers);
            }
            for (int k = 0; k < n; k++)
            {
                picked[k] = numbers[k];
            }
            return picked;
        }
        protected void swap(int x, int y, int[] array)
        {
            int tmp = array[y];
            array[y] = array[x];
            array[x] = tmp;
        }
    }
}
