/*
 * Holds references to a card's star, sun and moon symbols and its blue, red and yellow frames,
 * with no behavior of its own.
 */
using UnityEngine;

namespace zalreren
{
    public class GimmickObjectCard : MonoBehaviour
    {
        public GameObject CardStar;
        public GameObject CardSun;
        public GameObject CardMoon;
        public GameObject CardFrameBlue;
        public GameObject CardFrameRed;
        public GameObject CardFrameYellow;
    }
}
