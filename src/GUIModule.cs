/*
 * A single persistent hub that owns every panel controller and is the one entry point other code
 * uses to switch screens. Awake publishes the static instance and builds each controller from its
 * inspector-assigned view; each controller then calls back into its view's Init. Show and Hide
 * calls are paired by callers, who hide the current panel before showing the next. Update runs the
 * startup splash countdown and quits on Escape.
 */
using UnityEngine;

public class GUIModule : MonoBehaviour {
	public static GUIModule instance;

	private GameplayGUICtrl gameplayGUICtrl;
	private GameoverGUIctrl gameoverGUIctrl;
	private VictoryGUICtrl victoryGUICtrl;
	private StartGameGUICtrl startGameGUICtrl;
	private LevelSelectionGUICtrl levelSelectionGUICtrl;
	private PauseGUICtrl pauseGUICtrl;
	private GameWinGUICtrl gameWinGUICtrl;
	private FullScreenADGUICtrl fullScreenADGUICtrl;


	public GameObject splashGUI;
	public GameplayGUI gameplayGUI;
	public GameoverGUI gameoverGUI;
	public VictoryGUI victoryGUI;
	public StartGameGUI startGameGUI;
	public LevelSelectionGUI levelSelectionGUI;
	public GameObject loadingGUI;
	public PauseGUI pauseGUI;
	public GameWinGUI gameWinGUI;
	public FullScreenADGUI fullScreenADGUI;
	private float splashDeltaTime = 2;

	void Awake() {
		// Keeps this object, and the controllers it holds, alive across scene loads.
		DontDestroyOnLoad(this);
		instance = this;
		// Every view field must be assigned before Awake, because each controller constructor
		// calls Init on its view.
		Init();
	}

	void Init () {
		gameplayGUICtrl = new GameplayGUICtrl(gameplayGUI);
		gameoverGUIctrl = new GameoverGUIctrl(gameoverGUI);
		victoryGUICtrl = new VictoryGUICtrl(victoryGUI);
		startGameGUICtrl = new StartGameGUICtrl(startGameGUI);
		levelSelectionGUICtrl = new LevelSelectionGUICtrl(levelSelectionGUI);
		pauseGUICtrl = new PauseGUICtrl(pauseGUI);
		gameWinGUICtrl = new GameWinGUICtrl(gameWinGUI);
		fullScreenADGUICtrl = new FullScreenADGUICtrl(fullScreenADGUI);
	}

	public void ShowGameplayGUI () {
		gameplayGUICtrl.ShowGUI();
	}

	public void HideGameplayGUI () {
		gameplayGUICtrl.HideGUI();
	}

	public void ShowGameoverGUI () {
		// The advertisement coroutine runs on this object, alongside the panel that is shown at
		// once.
		StartCoroutine(LoadMaster.instance.ShowAdvertisement());
		gameoverGUIctrl.ShowGUI();
	}

	public void HideGameoverGUI () {
		gameoverGUIctrl.HideGUI();
	}

	public void ShowVictoryGUI () {
		StartCoroutine(LoadMaster.instance.ShowAdvertisement());
		victoryGUICtrl.ShowGUI();
	}

	public void HideVictoryGUI () {
		victoryGUICtrl.HideGUI();
	}

	public void ShowLevelSelectionGUI () {
		// The loading overlay is shown and hidden in the same call, around loading level 0, before
		// the list appears.
		ShowLoadingGUI();
		LevelManager.instance.LoadLevel(0);
		HideLoadingGUI();
		levelSelectionGUICtrl.ShowGUI();
	}

	public void HideLevelSelectionGUI () {
		levelSelectionGUICtrl.HideGUI();
	}


	public void ShowLoadingGUI () {
		loadingGUI.SetActive(true);
	}

	public void HideLoadingGUI () {
		loadingGUI.SetActive(false);
	}

	public void ShowStartGameGUI () {
		ShowLoadingGUI();
		LevelManager.instance.LoadLevel(0);
		HideLoadingGUI();
		startGameGUICtrl.ShowGUI();
	}

	public void HideStartGameGUI () {
		startGameGUICtrl.HideGUI();
	}

	internal void HidePauseGUI () {
		pauseGUICtrl.HideGUI();
	}

	internal void ShowPauseGUI () {
		pauseGUICtrl.ShowGUI();
	}

	internal void HideGameWinGUI () {
		gameWinGUICtrl.HideGUI();
	}

	internal void ShowGameWinGUI () {
		gameWinGUICtrl.ShowGUI();
	}

	internal void ShowFullScreenADGUI () {
		fullScreenADGUICtrl.ShowGUI();
	}

	internal void HideFullScreenADGUI () {
		fullScreenADGUICtrl.HideGUI();
	}

	/// <summary>
	/// Escape is checked every frame, whichever panel is open.
	/// </summary>
	void Update () {
		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
		}
		if (splashGUI.activeSelf) {
			// splashDeltaTime starts at 2 and drops by each frame's time, so the start screen
			// appears about two seconds after launch.
			if (splashDeltaTime < 0) {
				splashGUI.SetActive(false);
				ShowStartGameGUI();
			} else {
				splashDeltaTime -= Time.deltaTime;
			}
		}
	}
}
