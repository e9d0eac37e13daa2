using UnityEngine;

namespace MILETEC
{
    /// <summary>
    /// Runs the level mode: which level is loaded, which one is in progress, and the completed
    /// levels with the goodies of their best run, all kept in PlayerPrefs per category.
    /// </summary>
    public class LevelsManager : Singleton<LevelsManager>
    {
        /// <summary>
        /// At most this many goodies are kept for a completed level.
        /// </summary>
        private const int MAX_GOODYS = 3;

        public delegate void LevelsHandle();
        /// <summary>
        /// Starts as an empty delegate in Awake and runs whenever the levels menu opens.
        /// </summary>
        public LevelsHandle GetLevelsMenueOpen;

        /// <summary>
        /// One table per category; its items say how many levels the category has.
        /// </summary>
        [SerializeField]
        private LevelTable[] levelTables;

        [SerializeField]
        private Color levelColorLocked;
        public Color LevelColorLocked
        {
            get { return levelColorLocked; }
        }

        [SerializeField]
        private Color levelColorUnlocked;
        public Color LevelColorUnlocked
        {
            get { return levelColorUnlocked; }
        }

        [SerializeField]
        private Color levelColorComplete;
        public Color LevelColorComplete
        {
            get { return levelColorComplete; }
        }

        private int loadedLevelID = -1;
        public int LoadedLevelID
        {
            get { return loadedLevelID; }
        }

        private int loadedLevelCategory = -1;
        public int LoadedLevelCategory
        {
            get { return loadedLevelCategory; }
        }

        void Awake()
        {
            Singleton<LevelsManager>.InitializeInstance();
            GetLevelsMenueOpen = delegate { };
        }

        void Start()
        {
            // GameGUI sets its handlers in Awake, so joining them is left to Start.
            Singleton<GameGUI>.Instance.OnOpenLevels += delegate { GetLevelsMenueOpen(); };
        }

        public bool CheckLevelOnProgress(int category, int id)
        {
            // The first level of a category is in progress until it is completed.
            return PlayerPrefs.GetInt(LevelProgressKey(category), 0) == id;
        }

        public bool CheckLevelComplete(int category, int id)
        {
            return PlayerPrefs.HasKey(LevelCompleteKey(category, id));
        }

        public int CheckLevelCompleteCollectedGoodys(int category, int id)
        {
            return PlayerPrefs.GetInt(LevelCompleteKey(category, id));
        }

        public void LoadLevel(int category, int id, string levelNumber)
        {
            loadedLevelCategory = category;
            loadedLevelID = id;
            Singleton<GameGUI>.Instance.ShowLoadingOverlay(true);
            Singleton<GameGUI>.Instance.SetDistortBackgroundLoadingOverlay();
            Singleton<GameManager>.Instance.StartGameLevels();
        }

        /// <summary>
        /// The next level button's handler.
        /// </summary>
        public void PlayNextLevel()
        {
            LoadLevel(loadedLevelCategory, loadedLevelID + 1, (loadedLevelID + 2).ToString());
        }

        public void UnloadLevel()
        {
            loadedLevelCategory = -1;
            loadedLevelID = -1;
        }

        public void LevelFailed()
        {
            Singleton<GameGUI>.Instance.ShowLevelCompleteUI(false);
            Singleton<GameGUI>.Instance.ShowPlayNextLevelButton(false);
        }

        /// <summary>
        /// Called by the play code when the loaded level is won: saves the completion with its
        /// goodies, moves the level in progress on and opens the level end screen.
        /// </summary>
        public void LevelComplete()
        {
            // Counts once per round, like GameManager.GameOver.
            if (loadedLevelID == -1 || Singleton<GameManager>.Instance.CurrentGameState == GameManager.GameState.GAME_OVER)
            {
                return;
            }

            string key = LevelCompleteKey(loadedLevelCategory, loadedLevelID);
            int goodys = System.Math.Min(MAX_GOODYS, (int)Singleton<GameManager>.Instance.CollectedCoins);
            // Only a better run replaces the goodies saved for the level.
            if (!PlayerPrefs.HasKey(key) || PlayerPrefs.GetInt(key) < goodys)
            {
                PlayerPrefs.SetInt(key, goodys);
            }
            // Replaying an earlier level never moves the progress back.
            if (PlayerPrefs.GetInt(LevelProgressKey(loadedLevelCategory), 0) <= loadedLevelID)
            {
                PlayerPrefs.SetInt(LevelProgressKey(loadedLevelCategory), loadedLevelID + 1);
            }
            PlayerPrefs.Save();

            Singleton<GameManager>.Instance.OnGameOverLevel();
            Singleton<GameManager>.Instance.SetProgress();
            Singleton<GameManager>.Instance.CurrentGameState = GameManager.GameState.GAME_OVER;
            Singleton<SoundManager>.Instance.StartMenueMusic();

            Singleton<GameGUI>.Instance.ShowLevelCompleteUI(true);
            Singleton<GameGUI>.Instance.ShowPlayNextLevelButton(loadedLevelID + 1 < levelTables[loadedLevelCategory].items.Length);
            Singleton<GameGUI>.Instance.OpenGameEndScreen();
        }

        private string LevelCompleteKey(int category, int id)
        {
            return "LevelComplete" + category + "_" + id;
        }

        private string LevelProgressKey(int category)
        {
            return "LevelProgress" + category;
        }
    }
}
