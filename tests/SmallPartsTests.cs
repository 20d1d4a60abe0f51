/*
 * Checks the review popup's timing rules, which depend on launches counted in the saved prefs and
 * on which result call is made. It then checks two small scene parts: the two-digit room number,
 * and a button that recolours on touch and follows flicks. Launch simulates a fresh app run that
 * keeps the prefs. Asked advances frames and reports whether PopupUtility recorded a popup, and
 * PopupUtility.Answer presets the reply.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using zalreren;
using PopupWindow = submit.PopupWindow;

namespace Tests
{
    // The review popup, as ResultManager calls it, and the small parts.
    public class SmallPartsTests
    {
        // A new run of the app with the saved prefs: LogoManager counts the launches, then the game scene's PopupWindow starts.
        static PopupWindow Launch(int launches)
        {
            // Counts add up across calls within one test, so Launch(2) followed by Launch(1) is
            // the third launch.
            Engine.Reset();
            for (int i = 0; i < launches; i++) PopupWindow.AddLaunchCount();
            var p = new GameObject("PopupWindow").AddComponent<PopupWindow>();
            Engine.Tick(0.1f);
            return p;
        }

        static bool Asked(int frames)
        {
            // Frames are 0.1 s, so Asked(15) covers 1.5 s.
            SoundTests.Run(frames);
            return PopupUtility.shown != null;
        }

        [Fact]
        public void ReviewPopupOpensASecondAfterANewBestFromTheThirdLaunchAndYesOpensTheStoreForGood()
        {
            Fresh.World();
            PopupUtility.Answer(PopupUtility.RESULT.NONE);
            // Two launches are not enough; even a new best asks nothing.
            Launch(2).DisplayPopupWindowHighScore();
            Assert.False(Asked(15));

            var p = Launch(1);
            p.DisplayPopupWindow();                    // an ordinary endless result does not ask the first time
            Assert.False(Asked(15));
            p.DisplayPopupWindowHighScore();
            // Nothing is shown 0.8 s after the new best, and by 1.2 s the popup is up.
            Assert.False(Asked(8));
            Assert.True(Asked(4));
            Assert.True(p.IsPopupWindow());

            // YES opens the review URL once and closes the window; after that, five more launches
            // and both result kinds ask nothing and open nothing.
            PopupUtility.Answer(PopupUtility.RESULT.YES);
            SoundTests.Run(3);
            Assert.Equal(new[] { submit.UrlToReview.url }, Application.openedURLs);
            Assert.False(p.IsPopupWindow());

            p = Launch(5);
            p.DisplayPopupWindow();
            p.DisplayPopupWindowHighScore();
            Assert.False(Asked(15));
            Assert.Empty(Application.openedURLs);
        }

        [Fact]
        public void LaterAsksOnAnyEndlessResultAfterThreeMoreLaunchesAndNeverStopsIt()
        {
            Fresh.World();
            PopupUtility.Answer(PopupUtility.RESULT.NONE);
            var p = Launch(3);
            p.DisplayPopupWindowHighScore();
            // On the third launch a new best asks within 1.2 s.
            Assert.True(Asked(12));
            // After REJECT the launch count restarts: two further launches are not enough, but the
            // third one is.
            PopupUtility.Answer(PopupUtility.RESULT.REJECT);
            SoundTests.Run(1);
            p.DisplayPopupWindow();
            Assert.False(Asked(12));                   // the launches start counting again

            Launch(2).DisplayPopupWindow();
            Assert.False(Asked(12));
            p = Launch(1);
            p.DisplayPopupWindowHighScore();           // after "later" a new best is no reason of its own
            Assert.False(Asked(12));
            p.DisplayPopupWindow();
            Assert.True(Asked(12));

            // After CANCEL, neither result asks even six launches later.
            PopupUtility.Answer(PopupUtility.RESULT.CANCEL);
            SoundTests.Run(1);
            p = Launch(6);
            p.DisplayPopupWindow();
            p.DisplayPopupWindowHighScore();
            Assert.False(Asked(15));
            Assert.Empty(Application.openedURLs);
        }

        [Fact]
        public void ATapBeforeThePopupOpensCancelsIt()
        {
            Fresh.World();
            PopupUtility.Answer(PopupUtility.RESULT.NONE);
            var p = Launch(3);
            p.DisplayPopupWindowHighScore();
            SoundTests.Run(5);
            // Holding the mouse for one frame during the wait, at 0.5 s, cancels the pending popup
            // so it never appears.
            Input.mouseHeld = true;
            SoundTests.Run(1);
            Input.mouseHeld = false;
            Assert.False(Asked(15));
            Assert.False(p.IsPopupWindow());
        }

        [Fact]
        public void RoomNumberShowsTwoDigitsAndStopsAt99()
        {
            Fresh.World();
            var room = new GameObject("RoomNumber");
            foreach (string digit in new[] { "Ones", "Tens" })
            {
                var holder = new GameObject(digit);
                holder.transform.parent = room.transform;
                for (int i = 0; i < 10; i++) new GameObject(i.ToString()).transform.parent = holder.transform;
            }
            var number = room.AddComponent<RoomNumber>();
            Engine.Tick(0.1f);
            // Reads Tens (child 1) and then Ones (child 0) and joins the names of their active
            // digits, so 42 gives "4" followed by "2".
            string Shown()
            {
                string s = "";
                for (int d = 1; d >= 0; d--)
                    s += string.Concat(Enumerable.Range(0, 10).Select(i => room.transform.GetChild(d).GetChild(i).gameObject)
                                                       .Where(g => g.activeSelf).Select(g => g.name));
                return s;
            }
            number.setNumber(7);
            Assert.Equal("07", Shown());
            number.setNumber(42);
            Assert.Equal("42", Shown());
            // A number over 99 shows as 99.
            number.setNumber(123);
            Assert.Equal("99", Shown());
        }

        [Fact]
        public void ButtonRecoloursOnItsTouchAndMovesWithAFlickThatStartedOnIt()
        {
            Fresh.World();
            new GameObject("InputManager").AddComponent<InputManager>();
            var cam = new GameObject("Main Camera");
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            // The flick plane on layer 10 spans 100 by 100 at z 0, behind the button at z −1, so
            // touches away from the button still land on it.
            var plane = new GameObject("FlickPlane") { layer = 10 };
            plane.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0.1f);
            var button = new GameObject("Button");
            button.transform.position = new Vector3(0, 0, -1);
            button.AddComponent<BoxCollider>();
            var sprite = button.AddComponent<SpriteRenderer>();
            button.AddComponent<Button>();
            Engine.Tick(0.1f);

            void Drag(float fromX, float fromY, float toX)
            {
                // Positions are given in world units and turned into screen points through the
                // main camera.
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(fromX, fromY, 0));
                Input.mouseHeld = true;
                SoundTests.Run(2);
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(toX, fromY, 0));
                SoundTests.Run(2);
                Input.mouseHeld = false;
                SoundTests.Run(1);
            }

            // The drag starts at (−3, 3), away from the button, so the button does not take it and
            // keeps its white colour.
            Drag(-3, 3, 2);                             // a flick that did not start on the button
            Assert.Equal(Color.white, sprite.color);
            Drag(0, 0, 0);                              // a tap on it: a new colour, no move (the last flick is forgotten)
            Assert.NotEqual(Color.white, sprite.color);
            Assert.Equal(0f, button.transform.position.x);
            Drag(0, 0, 1);
            Assert.Equal(1f, button.transform.position.x);
            Drag(1, 0, -0.5f);
            Assert.Equal(-1f, button.transform.position.x);
        }
    }
}
