using UnityEngine;
using Xunit;
using zalreren;

namespace Tests
{
    // GimmickTurn is in no eGimmick slot of its own, so it takes Color's slot of StageManager's
    // gimmicks, the only kind the endless mode may draw here; room 1 then plays it.
    public class TurnTests
    {
        static float Z(string table)
        {
            float z = GameObject.Find("GimmickObject/Turn/" + table).transform.eulerAngles.z;
            // eulerAngles.z lies in 0 to 360; folding values above 180 makes a 20-degree clockwise
            // turn read -20 rather than 340.
            return z > 180f ? z - 360f : z;
        }

        [Fact]
        public void ADragOnATablesSquareTurnsThatTableOnly()
        {
            string prefs = Fresh.World();
            // This is reset to null in finally, so later tests draw from the usual set even when
            // an assertion fails.
            Scenes.EndlessGimmicks = new[] { eGimmick.Color };
            try
            {
                Host.Start(prefs);
                Host.Run("wait 5");
                StageManager sm = Object.FindObjectOfType<StageManager>();
                var turn = new GameObject("Gimmick_Turn");
                turn.transform.parent = sm.gimmicks[(int)eGimmick.Color].transform.parent;   // the inactive prefab root
                turn.AddComponent<GimmickTurn>();
                turn.AddComponent<GimmickTime>();
                // Swapping the slot makes the endless mode use the turn gimmick wherever it would
                // use Color.
                sm.gimmicks[(int)eGimmick.Color] = turn;

                Host.Run("tap Title_Endless");
                Host.Run("wait 3");
                Assert.Contains("room=1", Host.Run("wait 0.1"));
                Assert.Equal(0f, Z("TurnTable1"), 2);

                Host.Run("drag TurnTable1/Sq4/Square 100 0");           // 100 px right: 100/5 degrees clockwise
                Assert.Equal(-20f, Z("TurnTable1"), 1);
                // Only the dragged table may move; its neighbours stay at zero.
                Assert.Equal(0f, Z("TurnTable0"), 2);
                Assert.Equal(0f, Z("TurnTable2"), 2);

                Host.Run("drag TurnTable2/Sq4/Square -50 0");           // another table, the other way
                Assert.Equal(10f, Z("TurnTable2"), 1);
                Assert.Equal(-20f, Z("TurnTable1"), 1);
            }
            finally { Scenes.EndlessGimmicks = null; }
        }
    }
}
