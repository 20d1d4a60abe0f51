/*
 * Runs the help window through three states. Appear slides it from its enable-time position to y =
 * 0. Wait watches for its back button. Out slides it back and requests the title game state.
 * Enabling the component calls Init, which captures that position and shows HelpGUI. A duplicate
 * instance destroys its own GameObject in Awake, and the surviving one persists across scenes.
 */
using UnityEngine;
using zalreren;

namespace submit
{
public class subHelpManager : SingletonMonoBehaviour<subHelpManager>
{
    public GameObject HelpGUI;
    public subHelpWindow guiWindow;

    [SerializeField]
    private float appearTime = 0.2f;
    [SerializeField]
    private eState state;

    private float timer;

    /// <summary>
    /// Set only by Init; its y is the slide distance in both directions, and it is the final
    /// resting position after Out.
    /// </summary>
    private Vector3 outPos;


	//Instanceが複数作られていないかの確認
	void Awake(){
		if(this != SingletonMonoBehaviour<subHelpManager>.Instance){
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
	}

	void Start()
	{

	}

	void Update()
    {
        switch (state)
        {
            case eState.Appear:
                Appear();
                break;
            case eState.Wait:
                Wait();
                break;
            case eState.Out:
                Out();
                break;
        }
    }

    void Appear()
    {
        timer += Time.deltaTime;

        Vector3 pos = guiWindow.transform.position;
        pos.y -= outPos.y / appearTime * Time.deltaTime;

        if (timer > appearTime)
        {
            // Forces exactly 0, because accumulated per-frame steps overshoot or undershoot it.
            pos.y = 0;
            timer = 0;
            state = eState.Wait;
        }

        guiWindow.transform.position = pos;
    }
    void Wait()
    {
        // A touch elsewhere is ignored; only the window's back button starts the exit.
        if (InputManager.Instance.TouchDown &&
            InputManager.Instance.touchObject == guiWindow.buttonBack)
        {
            Sound.SE.playSE(SOUND_FILE.SE_UI_CANCEL);
            state = eState.Out;
        }
    }
    void Out()
    {
        timer += Time.deltaTime;

        Vector3 pos = guiWindow.transform.position;
        pos.y += outPos.y / appearTime * Time.deltaTime;

        if (timer > appearTime)
        {
            pos = outPos;
            timer = 0;
            GameStateManager.Instance.setGameState(GameStateManager.GAME_STATE.TITLE);
        }

        guiWindow.transform.position = pos;
    }
    public void Init()
    {
        outPos = guiWindow.transform.position;

        state = eState.Appear;
        timer = 0F;
        HelpGUI.SetActive(true);
    }
    void OnEnable()
    {
        Init();
    }
    void OnDisable()
    {
        // Unity's overloaded null check also skips a HelpGUI that was already destroyed.
        if (HelpGUI != null)
        {
            HelpGUI.SetActive(false);
        }
    }


	enum eState
    {
        Appear,
        Wait,
        Out
    };
}
}
