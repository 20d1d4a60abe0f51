/*
 * Picks route settings for the current level. One grid size is chosen at random from that level's
 * list, and the route length and turn limit come from their tables. The start cell is uniform over
 * all cells.
 */
using System;
using UnityEngine;

namespace zalreren
{
    public class AnswerRoute : Answer
    {
        [Serializable]
        public struct Grid
        {
            public Vector2[] GridSize;
        }
        [Serializable]
        public struct answerRoute
        {
            public Vector2 gridSize;
            public int startPos;
            public int routeLength;
            public int limitTurn;
        }
        public AnswerRoute.Grid[] adjustGridSize;
        public int[] adjustRouteLength;
        public int[] adjustLimitTurn;
        public AnswerRoute.answerRoute answer;
        protected override void makeAnswer()
        {
            base.makeAnswer();
            int gridIndex = UnityEngine.Random.Range(0, this.adjustGridSize[(int)this.level].GridSize.Length);
            this.answer.gridSize = this.adjustGridSize[(int)this.level].GridSize[gridIndex];
            this.answer.routeLength = this.adjustRouteLength[(int)this.level];
            this.answer.limitTurn = this.adjustLimitTurn[(int)this.level];
            // Grid components are truncated to ints; a 4 by 3 grid gives 12 cells and a start
            // position from 0 to 11.
            int cellCount = (int)this.answer.gridSize.x * (int)this.answer.gridSize.y;
            this.answer.startPos = UnityEngine.Random.Range(0, cellCount);
        }
    }
}
