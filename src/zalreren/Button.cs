/*
 * Reacts to the InputManager found by name at Start. Touching this object in WAIT gives it a
 * random colour and moves to FLICK. There, a right or left flick sets x to 1 or -1, and a release
 * returns to WAIT. MOVE and DONE have no case in Update, so nothing happens in those states.
 */
using System;
using UnityEngine;

namespace zalreren
{
    public class Button : MonoBehaviour
    {
        public enum STATE
        {
            WAIT,
            FLICK,
            MOVE,
            DONE
        }
        public Button.STATE state;
        private InputManager input;
        private void Start()
        {
            this.input = GameObject.Find("InputManager").GetComponent<InputManager>();
        }
        private void Update()
        {
            switch (this.state)
            {
            case Button.STATE.WAIT:
                if (this.input.TouchDown && this.input.touchObject == base.gameObject)
                {
                    // Each channel is an independent random value in 0–1, with alpha at 1.
                    base.GetComponent<SpriteRenderer>().color = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
                    this.state = Button.STATE.FLICK;
                }
                break;
            case Button.STATE.FLICK:
                if (this.input.IsFlickVector(Vector3.right))
                {
                    Vector3 position = base.transform.position;
                    position.x = 1f;
                    base.transform.position = position;
                }
                if (this.input.IsFlickVector(Vector3.left))
                {
                    Vector3 position = base.transform.position;
                    position.x = -1f;
                    base.transform.position = position;
                }
                if (this.input.TouchUp)
                {
                    this.state = Button.STATE.WAIT;
                }
                break;
            }
        }
    }
}
