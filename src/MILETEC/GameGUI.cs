/*
 * Drives the game's menu screens from one shared instance. A menu state field records which screen
 * is current, and the public Open methods go through OpenMenue. OpenMenue picks the outgoing and
 * incoming menu objects from the old and new state, hides every other menu, and passes the pair
 * and that state's handler to the switch effect. Update maps Escape to a parent screen, and
 * SetDistortBackground moves one shared background object under the current menu. Other components
 * read the score target, canvas scale factor and state, and call the Show and Update methods to
 * toggle overlays and refresh texts from GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MILETEC
{
	public class GameGUI : Singleton<GameGUI>
	{
		public enum MenueState
		{
			MAIN,
			OPTIONS,
			SHOP,
			HOW_TO_PLAY,
			GAME_END_SCREEN,
			PAUSE,
			PLAY,
			PROGRESS,
			GAME_END_SCREEN_LEVELS,
			LEVELS,
		}

		/// <summary>
		/// Signature of the OnOpen handlers; OpenMenue passes the one matching the new state to the
		/// switch effect.
		/// </summary>
		public delegate void MenueHandle ();

		/// <summary>
		/// Screen size divided by the canvas reference resolution on each axis, set once in Awake;
		/// ScoreObject multiplies its movement by it.
		/// </summary>
		private Vector2 canvasScaleFactor;
		public Vector2 CanvasScaleFactor
		{
			get {
				return canvasScaleFactor;
			}
		}
		
		/// <summary>
		/// Awake fills each handler with an empty method, so invoking one never meets null, and
		/// other code can add to it with +=.
		/// </summary>
		public MenueHandle OnOpenMain;
		public MenueHandle OnOpenShop;
		public MenueHandle OnOpenHowToPlay;
		public MenueHandle OnOpenOptions;
		public MenueHandle OnOpenPlay;
		public MenueHandle OnOpenPause;
		public MenueHandle OnOpenProgress;
		public MenueHandle OnOpenGameEnd;
		public MenueHandle OnOpenGameEndLevels;
		public MenueHandle OnOpenLevels;
	
		#region SerializeFields
		[SerializeField]
		private GameObject levelCompleteUI;
	
		[SerializeField]
		private GameObject levelFailedeUI;
		
		[SerializeField]
		private GameObject[] levelCompleteCoins;
		
		[SerializeField]
		private GameObject loadingOverlay;
		
		/// <summary>
		/// Position that ScoreObject instances fly toward; getting within 25 units of it adds their
		/// score.
		/// </summary>
		public Transform scoreTarget;
		
		public Transform coinTarget;
		
		/// <summary>
		/// Parent of spawned GUI elements; CleanGUIContainerElements keeps its first child and
		/// destroys the rest.
		/// </summary>
		public Transform elementSpawnContainer;
		
		[SerializeField]
		private GameObject tapToStartOverlay;
		
		[SerializeField]
		private Text playMenueCoinsText;
		
		[SerializeField]
		private Text playMenueScoreText;
		public Text PlayMenueScoreText
		{
			get {
				return playMenueScoreText;
			}
		}
		
		[SerializeField]
		private Image playMenueDiamondImage;
		public Image PlayMenueDiamondImage
		{
			get {
				return playMenueDiamondImage;
			}
		}
		
		[SerializeField]
		private SinglePulsUIElement uiPulse;
		public SinglePulsUIElement UIPulse
		{
			get {
				return uiPulse;
			}
		}
		
		[SerializeField]
		private GameObject soundDisabledImage;
		
		[SerializeField]
		private SwitchMenueEffect switchMenueEffect;
		
		[SerializeField]
		private GameObject shopMenue;
		
		[SerializeField]
		private GameObject howToPlayMenue;
		
		[SerializeField]
		private GameObject optionsMenue;
		
		[SerializeField]
		private GameObject progressMenue;
		
		[SerializeField]
		private GameObject pauseMenue;
		
		[SerializeField]
		private GameObject playMenue;
		
		[SerializeField]
		private GameObject gameEndMenue;
		
		[SerializeField]
		private GameObject levelsMenue;
		
		[SerializeField]
		private GameObject gameEndLevelsMenue;
		
		/// <summary>
		/// Holds MAIN until first assigned, because MAIN is the enum's first member; OpenMainOnInit
		/// relies on this.
		/// </summary>
		private MenueState menueState;
		
		[SerializeField]
		private GameObject mainMenue;
		
		[SerializeField]
		private GameObject distortBackground;
		
		[SerializeField]
		private GameObject nextLevelButton;
		#endregion
		
		public void CleanGUIContainerElements ()
		{
			int childCount = elementSpawnContainer.childCount;
	
			// Walks from the last child down to index 1, so child 0 survives: with 4 children it
			// destroys indices 3, 2 and 1, and with 0 or 1 children the loop never runs.
			for (int i = childCount - 1; i >= 1; --i) {
				Object.Destroy (elementSpawnContainer.GetChild (i).gameObject);
			}
		}
		
		/// <summary>
		/// ScoreObject reads this to destroy itself once the main menu is showing.
		/// </summary>
		public MenueState UIMenueState {
			get {
				return menueState;
			}
		}

		// Use this for initialization
		void Awake ()
		{
			Singleton<GameGUI>.InitializeInstance ();
			
			CanvasScaler cs = this.GetComponent<CanvasScaler> ();
			// Needs a CanvasScaler on this object. Example: a 1080x1920 screen with a 540x960
			// reference resolution gives a factor of (2, 2).
			Vector2 scaleFactor = new Vector2 (Screen.width, Screen.height);
			scaleFactor.x /= cs.referenceResolution.x;
			scaleFactor.y /= cs.referenceResolution.y;
			this.canvasScaleFactor = scaleFactor;
			
			// Empty defaults so OpenMenue and OpenMainOnInit can invoke any handler without
			// checking for null.
			OnOpenHowToPlay = delegate {
				return;
			};
			
			OnOpenMain = delegate {
				return;
			};
			
			OnOpenOptions = delegate {
				return;
			};
			
			OnOpenPause = delegate {
				return;
			};
			
			OnOpenPlay = delegate {
				return;
			};
			
			OnOpenShop = delegate {
				return;
			};
			
			OnOpenProgress = delegate {
				return;
			};
			
			OnOpenGameEnd = delegate {
				return;
			};
			
			OnOpenLevels = delegate {
				return;
			};
			
			OnOpenGameEndLevels = delegate {
				return;
			};
		}

		void Start ()
		{
			// Runs in Start, after the Awake calls of the scene's objects have run, so the
			// handlers are already filled.
			OpenMainOnInit ();
		}

		// Update is called once per frame
		void Update ()
		{
			// Escape sends shop, how-to-play, options, progress and levels back to the main menu,
			// and pause back to play; main, play and both end screens ignore it.
			switch (menueState) {
			case MenueState.MAIN:
				break;
			case MenueState.SHOP:
				if (Input.GetKeyDown (KeyCode.Escape)) {
					OpenMain ();
				}
				break;
			case MenueState.HOW_TO_PLAY:
				if (Input.GetKeyDown (KeyCode.Escape)) {
					OpenMain ();
				}
				break;
			case MenueState.OPTIONS:
				if (Input.GetKeyDown (KeyCode.Escape)) {
					OpenMain ();
				}
				break;
			case MenueState.PAUSE:
				if (Input.GetKeyDown (KeyCode.Escape)) {
					OpenPlay ();
				}
				break;
			case MenueState.PROGRESS:
				if (Input.GetKeyDown (KeyCode.Escape)) {
					OpenMain ();
				}
				break;
			case MenueState.LEVELS:
				if (Input.GetKeyDown (KeyCode.Escape)) {
					OpenMain ();
				}
				break;
			}
		}

		public void SetDistortBackgroundLoadingOverlay ()
		{
			distortBackground.transform.SetParent (loadingOverlay.transform);
			// As the first child of the loading overlay, the background draws behind the overlay's
			// other children.
			distortBackground.transform.SetAsFirstSibling ();
		}

		public void SetDistortBackground ()
		{
			// Shows the shared background for every screen except MAIN and PLAY, as the first
			// child of that screen's menu so it draws beneath the menu's content. For MAIN, PLAY
			// and any other value it is hidden and moved to the end of this object's children.
			// Call it only after menueState has changed, as OpenMain and OpenMainOnInit do.
			switch (menueState) {
			case MenueState.MAIN:
				distortBackground.SetActive (false);
				distortBackground.transform.SetParent (this.transform);
				distortBackground.transform.SetAsLastSibling ();
				break;
			case MenueState.OPTIONS:
				distortBackground.SetActive (true);
				distortBackground.transform.SetParent (optionsMenue.transform);
				distortBackground.transform.SetAsFirstSibling ();
				break;
			case MenueState.SHOP:
				distortBackground.SetActive (true);
				distortBackground.transform.SetParent (shopMenue.transform);
				distortBackground.transform.SetAsFirstSibling ();
				break;
			case MenueState.HOW_TO_PLAY:
				distortBackground.SetActive (true);
				distortBackground.transform.SetParent (howToPlayMenue.transform);
				distortBackground.transform.SetAsFirstSibling ();
				break;
			case MenueState.GAME_END_SCREEN:
				distortBackground.SetActive (true);
				distortBackground.transform.SetParent (gameEndMenue.transform);
				distortBackground.transform.SetAsFirstSibling ();
				break;
			case MenueState.PAUSE:
				distortBackground.SetActive (true);
				distortBackground.transform.SetParent (pauseMenue.transform);
				distortBackground.transform.SetAsFirstSibling ();
				break;
			case MenueState.PLAY:
				distortBackground.SetActive (false);
				distortBackground.transform.SetParent (this.transform);
				distortBackground.transform.SetAsLastSibling ();
				break;
			case MenueState.PROGRESS:
				distortBackground.SetActive (true);
				distortBackground.transform.SetParent (progressMenue.transform);
				distortBackground.transform.SetAsFirstSibling ();
				break;
			case MenueState.GAME_END_SCREEN_LEVELS:
				distortBackground.SetActive (true);
				distortBackground.transform.SetParent (gameEndLevelsMenue.transform);
				distortBackground.transform.SetAsFirstSibling ();
				break;
			case MenueState.LEVELS:
				distortBackground.SetActive (true);
				distortBackground.transform.SetParent (levelsMenue.transform);
				distortBackground.transform.SetAsFirstSibling ();
				break;
			default:
				distortBackground.SetActive (false);
				distortBackground.transform.SetParent (this.transform);
				distortBackground.transform.SetAsLastSibling ();
				break;
			}
		}

		public void ShowLevelCompleteUI (bool b)
		{
			// Every coin is hidden first, so a failed level shows none and a success shows only
			// the earned ones.
			foreach (GameObject g in levelCompleteCoins) {
				g.SetActive (false);
			}
		
			if (b) {
				// Coin i shows when CollectedCoins exceeds i: 2 collected coins show indices 0 and
				// 1, and 5 still shows only the first three. The array needs an entry for each
				// coin shown, up to three.
				for (int i = 0; i <= 2; ++i) {
					if (Singleton<GameManager>.Instance.CollectedCoins > i) {
						levelCompleteCoins [i].SetActive (true);
					} 
				}
				levelCompleteUI.SetActive (true);
				levelFailedeUI.SetActive (false);
			} else {
				levelCompleteUI.SetActive (false);
				levelFailedeUI.SetActive (true);
			}
		}

		public void ShowTapToStartOverlay (bool b)
		{
			tapToStartOverlay.SetActive (b);
		}

		public void ShowLoadingOverlay (bool b)
		{
			loadingOverlay.SetActive (b);
		}

		public void UpdateCoinsText ()
		{
			playMenueCoinsText.text = Singleton<GameManager>.Instance.CollectedCoins.ToString ();
		}

		public void UpdateScoreText ()
		{
			playMenueScoreText.text = Singleton<GameManager>.Instance.CurrentScore.ToString ();
		}

		public void ShowPlayNextLevelButton (bool b)
		{
			if (b) {
				nextLevelButton.SetActive (true);
			} else {
				nextLevelButton.SetActive (false);
			}
		}
		
		public void OpenGameEndScreen ()
		{
			// Game modes other than DEFAULT and LEVELS open nothing.
			switch (Singleton<GameManager>.Instance.CurrentGameMode) {
			case GameManager.GameMode.DEFAULT:
				OpenMenue (MenueState.GAME_END_SCREEN);
				break;
			case GameManager.GameMode.LEVELS:
				OpenMenue (MenueState.GAME_END_SCREEN_LEVELS);
				break;
			}
		}

		public void OpenPause ()
		{
			// Pausing is ignored once the game is over, and then no click sound plays either.
			if (Singleton<GameManager>.Instance.CurrentGameState != GameManager.GameState.GAME_OVER) {
				OpenMenue (MenueState.PAUSE);
				Singleton<SoundManager>.Instance.ClickSound.Play ();
			}
		}

		public void OpenPlay ()
		{
			Singleton<SoundManager>.Instance.ClickSound.Play ();

			// Texts are refreshed from GameManager before the play menu is shown.
			UpdateCoinsText ();
			UpdateScoreText ();

			OpenMenue (MenueState.PLAY);
		}
		
		public void OpenShop ()
		{
			OpenMenue (MenueState.SHOP);
			Singleton<SoundManager>.Instance.ClickSound.Play ();
		
			// The shop selection is cleared and the shop notified after the switch has begun.
			Singleton<ShopManager>.Instance.RemoveSelection ();
			Singleton<ShopManager>.Instance.OnShopOpen ();
		}

		public void OpenHowToPlay ()
		{
			OpenMenue (MenueState.HOW_TO_PLAY);
			Singleton<SoundManager>.Instance.ClickSound.Play ();
		}
		
		public void OpenOptions ()
		{
			OpenMenue (MenueState.OPTIONS);
			Singleton<SoundManager>.Instance.ClickSound.Play ();
		}
		
		public void OpenProgress ()
		{
			OpenMenue (MenueState.PROGRESS);
			Singleton<SoundManager>.Instance.ClickSound.Play ();
		}
		
		public void OpenLevels ()
		{
			OpenMenue (MenueState.LEVELS);
			Singleton<SoundManager>.Instance.ClickSound.Play ();
		}

		public void OpenMain ()
		{
			// Unloads the level, restarts the menu music, resets the game state to NONE and hides
			// the tap overlay.
			Singleton<LevelsManager>.Instance.UnloadLevel ();
			Singleton<SoundManager>.Instance.StartMenueMusic ();

			OpenMenue (MenueState.MAIN);
			Singleton<SoundManager>.Instance.ClickSound.Play ();
			Singleton<GameManager>.Instance.CurrentGameState = GameManager.GameState.NONE;
			ShowTapToStartOverlay (false);

			// Runs last, because SetDistortBackground reads the MAIN state that OpenMenue has just
			// stored.
			SetDistortBackground ();
		}
		
		/// <summary>
		/// This is only called after scene load!!!
		/// </summary>
		void OpenMainOnInit ()
		{
			// Unlike OpenMain, this unloads no level and plays no click sound.
			Singleton<SoundManager>.Instance.StartMenueMusic ();
			
			OpenMenue (MenueState.MAIN);
			Singleton<GameManager>.Instance.CurrentGameState = GameManager.GameState.NONE;
			ShowTapToStartOverlay (false);
			
			// menueState still holds its default MAIN here, so OpenMenue(MAIN) finds no matching
			// old state and neither toggles menus nor plays an effect. OnOpenMain is therefore
			// invoked directly.
			OnOpenMain ();

			SetDistortBackground ();
		}

		void OpenMenue (MenueState m)
		{
			MenueState oldMenueState = menueState;
			// The new state is stored before the switch, so later reads of UIMenueState see the
			// new screen. An old state with no case, such as MAIN to MAIN, only changes this
			// field.
			this.menueState = m;
			
			switch (menueState) {
			case MenueState.MAIN:
				// Returning to MAIN picks its outgoing menu from the old state; leaving pause or
				// either end screen also calls GameManager.OnQuitGame.
				switch (oldMenueState) {
				case MenueState.OPTIONS:
					DisableAllMenuesExcept (optionsMenue, mainMenue);
					switchMenueEffect.PlayEffect (optionsMenue, mainMenue, OnOpenMain);
					break;
				case MenueState.HOW_TO_PLAY:
					DisableAllMenuesExcept (howToPlayMenue, mainMenue);
					switchMenueEffect.PlayEffect (howToPlayMenue, mainMenue, OnOpenMain);
					break;
				case MenueState.GAME_END_SCREEN:
					DisableAllMenuesExcept (gameEndMenue, mainMenue);
					switchMenueEffect.PlayEffect (gameEndMenue, mainMenue, OnOpenMain);
					Singleton<GameManager>.Instance.OnQuitGame ();
					break;
				case MenueState.PAUSE:
					DisableAllMenuesExcept (pauseMenue, mainMenue);
					switchMenueEffect.PlayEffect (pauseMenue, mainMenue, OnOpenMain);
					Singleton<GameManager>.Instance.OnQuitGame ();
					break;
				case MenueState.SHOP:
					DisableAllMenuesExcept (shopMenue, mainMenue);
					switchMenueEffect.PlayEffect (shopMenue, mainMenue, OnOpenMain);
					break;
				case MenueState.PROGRESS:
					DisableAllMenuesExcept (progressMenue, mainMenue);
					switchMenueEffect.PlayEffect (progressMenue, mainMenue, OnOpenMain);
					break;
				case MenueState.GAME_END_SCREEN_LEVELS:
					DisableAllMenuesExcept (gameEndLevelsMenue, mainMenue);
					switchMenueEffect.PlayEffect (gameEndLevelsMenue, mainMenue, OnOpenMain);
					Singleton<GameManager>.Instance.OnQuitGame ();
					break;
				case MenueState.LEVELS:
					DisableAllMenuesExcept (levelsMenue, mainMenue);
					switchMenueEffect.PlayEffect (levelsMenue, mainMenue, OnOpenMain);
					break;
				}
				break;
			case MenueState.OPTIONS:
				DisableAllMenuesExcept (mainMenue, optionsMenue);
				switchMenueEffect.PlayEffect (mainMenue, optionsMenue, OnOpenOptions);
				break;
			case MenueState.SHOP:
				DisableAllMenuesExcept (mainMenue, shopMenue);
				switchMenueEffect.PlayEffect (mainMenue, shopMenue, OnOpenShop);
				break;
			case MenueState.HOW_TO_PLAY:
				DisableAllMenuesExcept (mainMenue, howToPlayMenue);
				switchMenueEffect.PlayEffect (mainMenue, howToPlayMenue, OnOpenHowToPlay);
				break;
			case MenueState.GAME_END_SCREEN:
				DisableAllMenuesExcept (playMenue, gameEndMenue);
				switchMenueEffect.PlayEffect (playMenue, gameEndMenue, OnOpenGameEnd);
				break;
			case MenueState.PAUSE:
				// The play menu stays active under the pause menu. OnOpenPause is invoked here and
				// also passed to the single-menu form of PlayEffect.
				DisableAllMenuesExcept (playMenue, pauseMenue);
				OnOpenPause ();
				switchMenueEffect.PlayEffect (pauseMenue, OnOpenPause);
				break;
			case MenueState.PLAY:
				// Entering PLAY picks its outgoing menu from the old state; entering it from any
				// state without a case only changes menueState.
				switch (oldMenueState) {
				case MenueState.MAIN:
					DisableAllMenuesExcept (mainMenue, playMenue);
					switchMenueEffect.PlayEffect (mainMenue, playMenue, OnOpenPlay);
					break;
				case MenueState.LEVELS:
					DisableAllMenuesExcept (levelsMenue, playMenue);
					switchMenueEffect.PlayEffect (levelsMenue, playMenue, OnOpenPlay);
					break;
				case MenueState.PAUSE:
					DisableAllMenuesExcept (pauseMenue, playMenue);
					switchMenueEffect.PlayEffect (pauseMenue, playMenue, OnOpenPlay);
					break;
				case MenueState.GAME_END_SCREEN:
					DisableAllMenuesExcept (gameEndMenue, playMenue);
					switchMenueEffect.PlayEffect (gameEndMenue, playMenue, OnOpenPlay);
					break;
				case MenueState.GAME_END_SCREEN_LEVELS:
					DisableAllMenuesExcept (gameEndLevelsMenue, playMenue);
					switchMenueEffect.PlayEffect (gameEndLevelsMenue, playMenue, OnOpenPlay);
					break;
				}
				break;
			
			case MenueState.PROGRESS:
				// Both progress and main stay active, while the effect runs from main to progress.
				DisableAllMenuesExcept (progressMenue, mainMenue);
				switchMenueEffect.PlayEffect (mainMenue, progressMenue, OnOpenProgress);
				break;
			case MenueState.GAME_END_SCREEN_LEVELS:
				DisableAllMenuesExcept (playMenue, gameEndLevelsMenue);
				switchMenueEffect.PlayEffect (playMenue, gameEndLevelsMenue, OnOpenGameEndLevels);
				break;
			case MenueState.LEVELS:
				DisableAllMenuesExcept (mainMenue, levelsMenue);
				switchMenueEffect.PlayEffect (mainMenue, levelsMenue, OnOpenLevels);
				break;
			}
		}

		void DisableAllMenuesExcept (params GameObject[] g)
		{
			// Every menu is deactivated first and only the given ones are reactivated afterwards,
			// so the arguments always end up active; with no arguments all menus stay hidden.
			mainMenue.SetActive (false);
			howToPlayMenue.SetActive (false);
			optionsMenue.SetActive (false);
			shopMenue.SetActive (false);
			gameEndMenue.SetActive (false);
			pauseMenue.SetActive (false);
			playMenue.SetActive (false);
			levelsMenue.SetActive (false);
			gameEndLevelsMenue.SetActive (false);
			levelsMenue.SetActive (false);
			progressMenue.SetActive (false);
		
			foreach (GameObject go in g) {
				go.SetActive (true);
			}
		}

		public void ChangeSoundActive ()
		{
			// The click sound plays before the toggle; the icon is then refreshed from
			// SoundManager's new state.
			Singleton<SoundManager>.Instance.ClickSound.Play ();
			Singleton<SoundManager>.Instance.SetSoundOnOff ();
			UpdateSoundButton ();
		}

		public void UpdateSoundButton ()
		{
			// The disabled image shows exactly when sound is off.
			if (Singleton<SoundManager>.Instance.SoundActive) {
				soundDisabledImage.SetActive (false);
			} else {
				soundDisabledImage.SetActive (true);
			}
		}
	}
}
