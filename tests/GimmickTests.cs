/*
 * Plays each gimmick kind as the player would, through the Play and Room helpers. FailThenSolve
 * starts an endless run drawing that one kind and waits until the room-1 gimmick takes answers. It
 * plays the wrong input and checks for the miss SE and a score of 0. It then plays the right input
 * and waits for nowRoom 0, checking for the good SE, a positive score and one treasure. The input
 * builders read the answer components, pick an input off the answer for the miss, and send the
 * answer itself for the solve.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using zalreren;

namespace Tests
{
    // Each gimmick failed once (miss SE, no score) and then solved (good SE, score, treasure), in room 1
    // of an endless run drawing only that kind, reading the answer the demo showed.
    public class GimmickTests : Played
    {
        static void FailThenSolve(eGimmick kind, Func<string> wrong, Func<string> right)
        {
            Play.Endless(kind);
            // Inputs sent before the Play state would not be checked against the answer.
            Room.Until(() => Room.Gimmick.GetComponent<Gimmick>().state == eGimmickState.Play);
            Assert.Equal(kind, Room.Gimmick.GetComponent<Gimmick>().gimmickKind);
            string miss = wrong();
            Assert.Contains("fx_bad_my_f_01", Play.Se(miss));
            Assert.DoesNotContain("fx_good_my_b_01", Play.Se(miss));
            Assert.Equal("0", Play.Field(miss, "score"));
            // The wait until nowRoom returns to 0 is appended, so the SE and score reached after
            // solving appear in the checked output.
            string ok = right() + "\n" + Room.Until(() => Room.Stage.nowRoom == 0);
            Assert.Contains("fx_good_my_b_01", Play.Se(ok));
            Assert.True(Play.Num(ok, "score") > 0);
            Assert.Equal("1", Play.Field(ok, "treasure"));
        }

        [Fact]
        public void ColorTapTheFiresThatGlowed()
        {
            // The miss taps the lowest index below answerMaxID that is not in answerID; for
            // example, answerID {0, 2} gives a tap on Color1.
            FailThenSolve(eGimmick.Color,
                () => { var a = Room.Answer<AnswerColor>().answer; return Play.Do("tap Color" + Enumerable.Range(0, a.answerMaxID).First(i => !a.answerID.Contains(i)), "wait 0.2"); },
                () => Play.Do(Room.Answer<AnswerColor>().answer.answerID.Select(i => "tap Color" + i).ToArray()));
        }

        [Fact]
        public void LeverFlickEachTheWayItsDemoShowed()
        {
            // Passing right: false flicks each lever the opposite way to its demo.
            FailThenSolve(eGimmick.Lever, () => Room.Levers(right: false), () => Room.Levers());
        }

        static string Screen(Vector3 from, Vector3 to)
        {
            // Converts both world points to screen space and returns their pixel difference as one
            // drag step.
            Vector3 a = Camera.main.WorldToScreenPoint(from), b = Camera.main.WorldToScreenPoint(to);
            return string.Format(CultureInfo.InvariantCulture, "move {0} {1}", b.x - a.x, b.y - a.y);
        }

        [Fact]
        public void RouteTraceTheSnakeFromItsHeadCellByCell()
        {
            Func<int, Vector3> cell = i => Play.Go("Route/Frames/Frame" + i).transform.position;
            FailThenSolve(eGimmick.Route,
                () => {
                    var r = Room.Answer<GimmickRoute>();
                    int w = r.m_GridSize[0], head = r.SnakePos[0];
                    // The first cell off the snake that touches the head: a gap of w is vertical,
                    // and a gap of 1 counts only inside one row, so with w = 4, cells 3 and 4 are
                    // not neighbours.
                    int off = Enumerable.Range(0, w * r.m_GridSize[1]).First(i => !r.SnakePos.Contains(i)
                        && (Math.Abs(i - head) == w || (Math.Abs(i - head) == 1 && i / w == head / w)));
                    return Play.Do("tap Frame" + off, "wait 0.2");
                },
                () => {
                    // The path is SnakePos up to its first negative entry; the drag presses the
                    // head, then moves cell to cell, then releases.
                    var path = Room.Answer<GimmickRoute>().SnakePos.TakeWhile(p => p >= 0).ToArray();
                    var lines = new[] { "press Frame" + path[0] }.Concat(Enumerable.Range(1, path.Length - 1).Select(k => Screen(cell(path[k - 1]), cell(path[k]))));
                    return Play.Do(lines.Concat(new[] { "release" }).ToArray());
                });
        }

        /// <summary>
        /// The six cards have three children each; n / 3 picks the card and n % 3 the child, so
        /// this lists all 18 local positions.
        /// </summary>
        static string Symbols() { var cards = Play.Go("Cards").transform; return string.Join(" ", Enumerable.Range(0, 18).Select(n => cards.GetChild(n / 3).GetChild(n % 3).localPosition)); }

        [Fact]
        public void CardTapTheCardsThatShowedTheTargetSymbol()
        {
            // Captured during the miss, then compared after the next round starts.
            string symbols = null;
            FailThenSolve(eGimmick.Card,
                () => {
                    symbols = Symbols();
                    Assert.Empty(Play.Go("Cards").transform.parent.GetComponentsInChildren<GimmickObjectCardScale>());   // no mark filled before an answer
                    var a = Room.Answer<AnswerCard>().answer;
                    // The miss taps the first of the six cards whose kind is not the target.
                    return Play.Do("tap Card" + Enumerable.Range(0, 6).First(i => a.cardKindOrder[i] != a.cardKind), "wait 0.2");
                },
                () => {
                    var a = Room.Answer<AnswerCard>().answer;
                    // The sorted answer must equal every index whose kind is the target.
                    Assert.Equal(a.answerID.OrderBy(i => i), Enumerable.Range(0, 6).Where(i => a.cardKindOrder[i] == a.cardKind));
                    return Play.Do(a.answerID.Select(i => "tap Card" + i).ToArray());
                });
            Room.Reach(1);                                                     // the next round: each symbol where it stood on its card
            Assert.Equal(symbols, Symbols());
        }

        [Fact]
        public void SlotRollEachReelToTheShownDigitAndPressTheButton()
        {
            FailThenSolve(eGimmick.Slot,
                () => Play.Do("tap SlotButton", "wait 0.2"),                        // the reels still show 0, never the answer of level 0
                () => {
                    var digits = Room.Answer<AnswerSlot>().answer.answerID;
                    // Reel 0 is flicked up d times; each other reel gets (10 - d) % 10 down taps,
                    // so d = 3 gives 7 taps and d = 0 gives none.
                    var lines = digits.SelectMany((d, i) => Enumerable.Repeat(i == 0 ? "flick Reel0 up" : "tap Reel" + i + "/ArrowDown", i == 0 ? d : (10 - d) % 10)).ToList();
                    string rolled = Play.Do(lines.ToArray());
                    // Each reel must show its digit before the button is pressed.
                    for (int i = 0; i < digits.Length; i++) Assert.Equal(digits[i].ToString(), Host.ReelDigit(Play.Go("Reel" + i).GetComponent<GimmickObjectSlot>()));
                    return rolled + "\n" + Play.Do("tap SlotButton");
                });
        }

        // The piece's and the shadow's notch (0..4), from their turn as the player sees it.
        static int Notch(string name) { return (int)Math.Round((360f - Play.Go(name).transform.eulerAngles.z - 54f) / 18f); }

        static string TurnPiece(int to)
        {
            int from = Notch("Angle/Piece");
            var lines = new System.Collections.Generic.List<string> { "press Angle/Piece" };
            // When the piece already sits on the target notch, it moves out one notch and back, so
            // a drag still happens.
            if (from == to) lines.AddRange(new[] { "move 65 0", "wait 0.15", "move -65 0", "wait 0.15" });
            // One 65-pixel move and a 0.15 s wait per notch toward the target; from notch 1 to 3,
            // that is two moves of +65.
            for (int k = from; k != to; k += Math.Sign(to - from)) { lines.Add("move " + 65 * Math.Sign(to - from) + " 0"); lines.Add("wait 0.15"); }
            lines.Add("release");
            return Play.Do(lines.ToArray());
        }

        [Fact]
        public void AngleDragThePieceOntoTheShadow()
        {
            int answer = -1;
            // The shadow's notch is read before the miss and reused for the solve; the miss turns
            // the piece to notch 3, or to notch 1 when the shadow sits at 3.
            FailThenSolve(eGimmick.Angle,
                () => { answer = Notch("Angle/Shadow"); return TurnPiece(answer == 3 ? 1 : 3) + "\n" + Play.Do("wait 0.2"); },
                () => TurnPiece(answer));
        }
    }
}
