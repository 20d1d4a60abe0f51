/*
 * A touch while the game is not paused and the button is enabled disables the button, plays a
 * sound and sets GameStateManager to PAUSE. Glow runs every frame: white with the glow child
 * active when enabled, and InvalidColor with the glow hidden when disabled. Other code re-enables
 * the button through setPossible.
 */
using UnityEngine;

namespace zalreren
{
    public class GUIPause : MonoBehaviour
    {
        private InputManager input;
        [SerializeField]
        private bool isPossible = true;
        private GameObject m_Glow;
        [SerializeField]
        private Color InvalidColor = new Color(0.6f, 0.6f, 0.6f, 1f);
        private void Start()
        {
            this.input = SingletonMonoBehaviour<InputManager>.Instance;
            // The first child is taken as the glow object.
            this.m_Glow = base.gameObject.transform.GetChild(0).gameObject;
            this.Glow();
        }
        private void Update()
        {
            if (this.input.TouchDown && this.input.touchObject == base.gameObject && SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() != GameStateManager.GAME_STATE.PAUSE)
            {
                if (this.isPossible)
                {
                    // Disabled before pausing, so later touches do nothing until setPossible(true)
                    // is called.
                    this.setPossible(false);
                    Sound.SE.playSE("fx_smoke_my_a_01");
                    SingletonMonoBehaviour<GameStateManager>.Instance.setGameState(GameStateManager.GAME_STATE.PAUSE);
                }
            }
            // Called every frame so the look follows isPossible even when it changes without
            // setPossible.
            this.Glow();
        }
        public void Glow()
        {
            if (this.isPossible)
            {
                base.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
                if (this.m_Glow)
                {
                    this.m_Glow.SetActive(true);
                }
            }
            else
            {
                base.gameObject.GetComponent<SpriteRenderer>().color = this.InvalidColor;
                if (this.m_Glow)
                {
                    this.m_Glow.SetActive(false);
                }
            }
        }
        public void setPossible(bool possible)
        {
            this.isPossible = possible;
            this.Glow();
        }
        public bool getPossible()
        {
            return this.isPossible;
        }
    }
}
