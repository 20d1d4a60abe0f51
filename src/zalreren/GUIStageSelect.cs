/*
 * One stage tile on the select screen. Start caches the tile's parts, and Init reads saved
 * progress from GameData to pick a state and look. Update then runs a state machine. A playable
 * tile reports a tap to StageSelectManager. The tile due a clear animation waits for the manager's
 * WAIT state and plays it. After isOverClearPerform is set, it unlocks the next tile, which fades
 * in and saves progress.
 */
using UnityEngine;

namespace zalreren
{
    public class GUIStageSelect : MonoBehaviour
    {
        private enum GUI_PERFORM
        {
            CLEAR,
            PRE_CLEAR,
            NON_CLEAR
        }
        private enum GUI_SELECT_STATE
        {
            WAIT,
            WAIT_CLEAR_PERFORM,
            INPIUT,
            CLEAR,
            UNLOCK
        }
        /// <summary>
        /// Seconds for an unlocked tile to fade from firstAlpha to opaque; firstAlpha is also the
        /// alpha of locked tiles.
        /// </summary>
        private const float upAlphaTime = 0.3f;
        private const float firstAlpha = 0.1f;
        private GUINumber bestScoreClass;
        private GUINumber stageNumClass;
        public int stageNum;
        public int bestScore;
        public bool isCanPlay;
        public bool isOverClearPerform;
        public GameObject selectStageBlue;
        /// <summary>
        /// The previous frame's touch object; a release counts only if this tile was touched just
        /// before it.
        /// </summary>
        private GameObject oldTouchObject;
        private GameObject labelStage;
        private GameObject labelBest;
        private GameObject selectStage;
        private float upAlpha;
        private float alphaTimer;
        private GUIStageSelect.GUI_SELECT_STATE state;
        private void Start()
        {
            this.stageNumClass = base.transform.FindChild("StageNum").gameObject.GetComponent<GUINumber>();
            this.bestScoreClass = base.transform.FindChild("BestScore").gameObject.GetComponent<GUINumber>();
            this.labelStage = base.transform.FindChild("Label_Stage").gameObject;
            this.labelBest = base.transform.FindChild("Label_Best").gameObject;
            this.selectStage = base.transform.FindChild("Select_Stage").gameObject;
            this.selectStageBlue = base.transform.FindChild("Select_Stage_Blue").gameObject;
            // The tile's parent's parent must hold a GUIStageSelectWindow; each tile adds one to
            // its overFindNum.
            base.transform.parent.transform.parent.gameObject.GetComponent<GUIStageSelectWindow>().overFindNum++;
        }
        public void Init()
        {
            // Checked first, so the tile due its clear animation takes this branch even when it
            // also counts as cleared. It becomes opaque, with the blue frame hidden and set to
            // normalMaterial.
            if (this.stageNum == SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetComponent<GameData>().getClearPerformNum())
            {
                this.alphaTimer = 0f;
                this.isOverClearPerform = false;
                this.upAlpha = firstAlpha;
                this.selectStageBlue.GetComponent<GUIStageSelectBlue>().setMaterialBlue(this.selectStageBlue.GetComponent<GUIStageSelectBlue>().normalMaterial);
                this.setActiveBlue(false);
                this.setAlpha(1f);
                this.state = GUIStageSelect.GUI_SELECT_STATE.WAIT_CLEAR_PERFORM;
                return;
            }
            // Stages up to the last cleared one are playable and show the blue frame in
            // entityMaterial. Each adds one to pushNumM, as finishing a clear animation does.
            if (this.stageNum <= SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetComponent<GameData>().getClearStageNum())
            {
                SingletonMonoBehaviour<StageSelectManager>.Instance.pushNumM++;
                this.isCanPlay = true;
                this.alphaTimer = 0f;
                this.isOverClearPerform = false;
                this.upAlpha = firstAlpha;
                this.selectStageBlue.GetComponent<GUIStageSelectBlue>().setMaterialBlue(this.selectStageBlue.GetComponent<GUIStageSelectBlue>().entityMaterial);
                this.setActiveBlue(true);
                this.setAlpha(1f);
                this.state = GUIStageSelect.GUI_SELECT_STATE.INPIUT;
                return;
            }
            this.alphaTimer = 0f;
            this.isOverClearPerform = false;
            this.upAlpha = firstAlpha;
            this.selectStageBlue.GetComponent<GUIStageSelectBlue>().setMaterialBlue(this.selectStageBlue.GetComponent<GUIStageSelectBlue>().entityMaterial);
            this.setActiveBlue(false);
            // Stage 1 and the stage after the last cleared one are playable, keep their current
            // alpha and show no blue frame. With 4 cleared, stage 5 is playable and stage 6 is
            // locked at alpha 0.1.
            if (this.stageNum == 1 || this.stageNum == SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetComponent<GameData>().getClearStageNum() + 1)
            {
                this.isCanPlay = true;
                this.state = GUIStageSelect.GUI_SELECT_STATE.INPIUT;
                return;
            }
            this.isCanPlay = false;
            this.setAlpha(firstAlpha);
            this.state = GUIStageSelect.GUI_SELECT_STATE.WAIT;
        }
        private void Update()
        {
            switch (this.state)
            {
            case GUIStageSelect.GUI_SELECT_STATE.INPIUT:
                // A tap is a release right after this tile was touched, with the drag distance
                // under moveRange so a scroll does not select a stage.
                if (SingletonMonoBehaviour<InputManager>.Instance.TouchUp && this.oldTouchObject == base.gameObject && SingletonMonoBehaviour<StageSelectManager>.Instance.moveDist < SingletonMonoBehaviour<StageSelectManager>.Instance.moveRange)
                {
                    SingletonMonoBehaviour<StageSelectManager>.Instance.isSelectedStage = true;
                    SingletonMonoBehaviour<StageSelectManager>.Instance.selectedStageNum = this.stageNum;
                    this.state = GUIStageSelect.GUI_SELECT_STATE.WAIT;
                }
                // Recorded after the check so the next frame compares against this frame's touch.
                this.oldTouchObject = SingletonMonoBehaviour<InputManager>.Instance.touchObject;
                break;
            case GUIStageSelect.GUI_SELECT_STATE.WAIT_CLEAR_PERFORM:
                if (SingletonMonoBehaviour<StageSelectManager>.Instance.getState() == StageSelectManager.SELECT_STATE.WAIT)
                {
                    this.setClearPerform();
                }
                break;
            case GUIStageSelect.GUI_SELECT_STATE.CLEAR:
                // Nothing in this class sets this to true; the tile stays in CLEAR until other
                // code does.
                if (this.isOverClearPerform)
                {
                    this.state = GUIStageSelect.GUI_SELECT_STATE.INPIUT;
                    SingletonMonoBehaviour<StageSelectManager>.Instance.pushNumM++;
                    // From stage 18 on, no next tile is unlocked and progress is saved directly.
                    if (this.stageNum >= 18)
                    {
                        SingletonMonoBehaviour<SystemManager>.Instance.gameData.SaveClearStageNum(this.stageNum, 0);
                    }
                    else
                    {
                        // Child stageNum is the next tile when stage n sits at child n - 1. That
                        // tile saves this stage's clear once its fade ends.
                        SingletonMonoBehaviour<StageSelectManager>.Instance.SelectObject.transform.GetChild(this.stageNum).gameObject.GetComponent<GUIStageSelect>().setUnlock();
                    }
                }
                break;
            case GUIStageSelect.GUI_SELECT_STATE.UNLOCK:
                this.alphaTimer += Time.deltaTime;
                if (this.alphaTimer >= upAlphaTime)
                {
                    this.state = GUIStageSelect.GUI_SELECT_STATE.INPIUT;
                    this.isCanPlay = true;
                    this.setAlpha(1f);
                    // Saves stageNum - 1, the stage whose clear triggered this unlock.
                    SingletonMonoBehaviour<SystemManager>.Instance.gameData.SaveClearStageNum(this.stageNum - 1, 0);
                }
                else
                {
                    // Adds deltaTime / 0.3 per frame, about 0.067 at 0.02 s frames; the value is
                    // snapped to 1 when the timer runs out.
                    this.upAlpha += 1f / (upAlphaTime * (1f / Time.deltaTime));
                    this.setAlpha(this.upAlpha);
                }
                break;
            }
        }
        /// <summary>
        /// Applies one alpha to both labels, the tile frame and both number rows, but not to the
        /// blue frame.
        /// </summary>
        public void setAlpha(float alpha)
        {
            Color color = this.labelStage.GetComponent<SpriteRenderer>().color;
            color.a = alpha;
            this.labelStage.GetComponent<SpriteRenderer>().color = color;
            Color selectStageColor = this.selectStage.GetComponent<SpriteRenderer>().color;
            selectStageColor.a = alpha;
            this.selectStage.GetComponent<SpriteRenderer>().color = selectStageColor;
            this.stageNumClass.gameObject.GetComponent<GUINumberAlpha>().setAlpha(alpha);
            Color labelBestColor = this.labelBest.GetComponent<SpriteRenderer>().color;
            labelBestColor.a = alpha;
            this.labelBest.GetComponent<SpriteRenderer>().color = labelBestColor;
            this.bestScoreClass.gameObject.GetComponent<GUINumberAlpha>().setAlpha(alpha);
        }
        public void setNumber(int stage, int score)
        {
            this.stageNum = stage;
            this.bestScore = score;
            this.stageNumClass.SetScore(this.stageNum);
            this.bestScoreClass.SetScore(this.bestScore);
        }
        public void setClearPerform()
        {
            this.setActiveBlue(true);
            Sound.SE.playSE("fx_good_clear_my_a_01");
            this.selectStageBlue.GetComponent<GUIStageSelectBlue>().startAnimation();
            this.state = GUIStageSelect.GUI_SELECT_STATE.CLEAR;
        }
        /// <summary>
        /// Relies on Init having reset alphaTimer to 0 and upAlpha to firstAlpha, so the fade
        /// starts from the locked alpha.
        /// </summary>
        public void setUnlock()
        {
            Sound.SE.playSE("fx_good_unlock_my_a_01");
            this.state = GUIStageSelect.GUI_SELECT_STATE.UNLOCK;
        }
        public void setActiveBlue(bool act)
        {
            this.selectStageBlue.SetActive(act);
        }
    }
}
