/*
 * Runs one round of play through the GameState machine and keeps the round's score and coins, plus
 * lifetime statistics stored in PlayerPrefs. A start method resets the round and enters START with
 * the tap overlay shown; Update waits for a touch to enter PLAY. GameOver fires the mode's handle,
 * saves progress and enters GAME_OVER, and two seconds later the end screen opens and AdManager is
 * asked for an interstitial. Other components subscribe to the GameHandle fields to react to these
 * transitions and read DeltaTime or SmoothDeltaTime, which drop to zero while paused. GUI, sound,
 * platform and level managers are reached through their Singleton instances.
 */
namespace MILETEC
{
    using UnityEngine;
    using System.Collections;

    /// <summary>
    /// Core manager script of the game.
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        public enum GameState
        {
            START,
            PLAY,
            GAME_OVER,
            NONE
        }

        public enum GameMode
        {
            DEFAULT,
            LEVELS
        }

        public delegate void GameHandle();
        public GameHandle OnGameOverDefault;
        public GameHandle OnGameStartDefault;
        public GameHandle OnGameOverLevel;
        public GameHandle OnGameStartLevel;
        public GameHandle OnGamePlay;
        public GameHandle OnQuitGame;

        [SerializeField]
        private GameObject scoreObject;
        [SerializeField]
        private GameObject coinObject;

        /// <summary>
        /// NONE is ignored by Update, so nothing happens until StartGameDefault or StartGameLevels
        /// sets START.
        /// </summary>
        private GameState gameState = GameState.NONE;

        private float currentScore = 0;
        private float collectedCoins = 0;
        private bool pause = false;

        private GameMode gameMode;

        public float SmoothDeltaTime
        {
            // Convert.ToInt16 turns !pause into 1 or 0, so at 60 fps this gives about 0.0167 while
            // running and exactly 0 while paused. Time.timeScale is untouched, so only code that
            // reads these properties stops.
            get { return Time.smoothDeltaTime * System.Convert.ToInt16(!pause); }
        }

        public float DeltaTime
        {
            get { return Time.deltaTime * System.Convert.ToInt16(!pause); }
        }

        public bool Pause
        {
            get { return pause; }
        }

        public float CollectedCoins
        {
            get { return collectedCoins; }
        }

        public float CurrentScore
        {
            get { return currentScore; }
        }

        public GameMode CurrentGameMode
        {
            get { return gameMode; }
            set { gameMode = value; }
        }

        public GameState CurrentGameState
        {
            get { return gameState; }
            set { gameState = value; }
        }

        void Awake()
        {
            Singleton<GameManager>.InitializeInstance();
            Application.targetFrameRate = 60;
            // Every handle gets an empty delegate so that invoking it with no subscribers does not
            // throw a NullReferenceException.
            OnGameOverDefault = delegate { };
            OnGameOverLevel = delegate { };
            OnGamePlay = delegate { };
            OnGameStartDefault = delegate { };
            OnGameOverLevel = delegate { };
            OnQuitGame = delegate { };
            OnGameStartLevel = delegate { };
        }

        void Start()
        {
            Singleton<GameGUI>.Instance.ShowTapToStartOverlay(false);
            SetPause(false);
        }

        void Update()
        {
            switch (gameState)
            {
                case GameState.START:
                    // A round begins only on a touch while in START. PlayGame runs before
                    // OnGamePlay, so subscribers already see PLAY.
                    if (Singleton<InputManager>.Instance.GetTouchDown())
                    {
                        PlayGame();
                        OnGamePlay();
                    }
                    break;
                case GameState.PLAY:
                    switch (gameMode)
                    {
                        case GameMode.DEFAULT:
                            break;
                    }
                    break;
                case GameState.GAME_OVER:
                    break;
            }
        }

        public void StartGameDefault()
        {
            gameMode = GameMode.DEFAULT;
            // The start handle fires before score and coins are reset, so subscribers still see
            // the previous round's values here.
            OnGameStartDefault();
            Singleton<GameGUI>.Instance.OpenPlay();
            currentScore = 0;
            collectedCoins = 0;
            gameState = GameState.START;
            Singleton<GameGUI>.Instance.UpdateCoinsText();
            Singleton<GameGUI>.Instance.UpdateScoreText();
            Singleton<GameGUI>.Instance.ShowTapToStartOverlay(true);
        }

        public void StartGameLevels()
        {
            gameMode = GameMode.LEVELS;
            OnGameStartLevel();
            Singleton<GameGUI>.Instance.OpenPlay();
            currentScore = 0;
            collectedCoins = 0;
            Singleton<GameGUI>.Instance.UpdateCoinsText();
            Singleton<GameGUI>.Instance.UpdateScoreText();
            gameState = GameState.START;
            Singleton<GameGUI>.Instance.ShowTapToStartOverlay(true);
        }

        private void PlayGame()
        {
            gameState = GameState.PLAY;
            Singleton<GameGUI>.Instance.ShowTapToStartOverlay(false);
            Singleton<SoundManager>.Instance.StartBackgroundMusic();
        }

        public void GameOver()
        {
            // This guard makes game over run once per round. Later calls are ignored until a start
            // method sets START again, so progress is saved and the game counted only once.
            if (gameState != GameState.GAME_OVER)
            {
                switch (gameMode)
                {
                    case GameMode.DEFAULT:
                        OnGameOverDefault();
                        break;
                    case GameMode.LEVELS:
                        OnGameOverLevel();
                        break;
                }
                // Progress is written before the state changes, adding this round's coins to the
                // stored totals.
                Singleton<GameManager>.Instance.SetProgress();
                gameState = GameState.GAME_OVER;
                Camera.main.GetComponent<CameraShake>().Shake(1);
                // Stopping the named coroutine first means that a restart followed by a quick
                // second game over, within the two-second wait, does not open the end screen
                // twice.
                StopCoroutine("GameEndingCoroutine");
                StartCoroutine("GameEndingCoroutine");

                Singleton<PlatformServiceManager>.Instance.SubmitAllLeaderboardScores();
                Singleton<PlatformServiceManager>.Instance.UnlockScoreAchievements();

                if (gameMode == GameMode.LEVELS)
                {
                    Singleton<LevelsManager>.Instance.LevelFailed();
                }
            }
        }

        IEnumerator GameEndingCoroutine()
        {
            Singleton<SoundManager>.Instance.StartMenueMusic();
            // The two-second wait lets the camera shake and the menu music start before the end
            // screen opens. AdManager may still skip the interstitial because of its counter or
            // its lockout.
            yield return new WaitForSeconds(2);
            Singleton<GameGUI>.Instance.OpenGameEndScreen();
            Singleton<AdManager>.Instance.ShowInterstitialAd();
        }

        public void AddScore(float s)
        {
            currentScore += s;
            Singleton<GameGUI>.Instance.UpdateScoreText();
            Singleton<GameGUI>.Instance.UIPulse.DoPulse(Singleton<GameGUI>.Instance.PlayMenueScoreText.transform);
        }

        public void AddCoin(int c)
        {
            collectedCoins += c;
            Singleton<GameGUI>.Instance.UpdateCoinsText();
            Singleton<GameGUI>.Instance.UIPulse.DoPulse(Singleton<GameGUI>.Instance.PlayMenueDiamondImage.transform);
        }

        public void SetPause(bool b)
        {
            // This only sets the flag; its effect comes through DeltaTime and SmoothDeltaTime.
            if (b)
            {
                pause = true;
            }
            else
            {
                pause = false;
            }
        }

        public void SpawnScoreObject(Vector3 worldPos, float v)
        {
            // WorldToScreenPoint returns pixel coordinates with z as the distance from the camera.
            // After parenting with worldPositionStays false, the local position becomes that point
            // minus the GUI's own local position.
            Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
            GameObject newScoreObject = (GameObject)Instantiate(scoreObject, pos, Quaternion.identity);
            newScoreObject.transform.SetParent(Singleton<GameGUI>.Instance.elementSpawnContainer, false);
            newScoreObject.transform.localPosition = pos - Singleton<GameGUI>.Instance.transform.localPosition;
            newScoreObject.GetComponent<ScoreObject>().value = v;
        }

        public void SpawnCoinObject(Vector3 worldPos)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
            GameObject newCoinObject = (GameObject)Instantiate(coinObject, pos, Quaternion.identity);
            newCoinObject.transform.SetParent(Singleton<GameGUI>.Instance.elementSpawnContainer, false);
            newCoinObject.transform.localPosition = pos - Singleton<GameGUI>.Instance.transform.localPosition;
        }

        public void RestartGame()
        {
            // The start methods repeat this reset; this method dispatches on the stored mode, so
            // it replays the last mode chosen.
            currentScore = 0;
            collectedCoins = 0;
            switch (gameMode)
            {
                case GameMode.DEFAULT:
                    StartGameDefault();
                    break;
                case GameMode.LEVELS:
                    StartGameLevels();
                    break;
            }
        }

        /// <summary>
        /// Gets the current coins owned.
        /// </summary>
        /// <returns>The coins owned.</returns>
        public float GetCoinsOwned()
        {
            // PlayerPrefs.GetFloat returns 0 for a missing key, so these getters give 0 on first
            // launch.
            return PlayerPrefs.GetFloat("CoinsOwned");
        }

        public float GetCoinsCollected()
        {
            return PlayerPrefs.GetFloat("CoinsCollected");
        }

        /// <summary>
        /// Gets the current best score.
        /// </summary>
        /// <returns>The best score.</returns>
        public float GetBestScore()
        {
            return PlayerPrefs.GetFloat("BestScore");
        }

        /// <summary>
        /// Gets the number of times the game was played.
        /// </summary>
        /// <returns>The total number of games played.</returns>
        public float GetGamesPlayed()
        {
            return PlayerPrefs.GetFloat("GamesPlayed");
        }

        /// <summary>
        /// Sets the total number of coins the user owns.
        /// </summary>
        private void SetCoinsOwned()
        {
            // Adds the round's coins to the stored total, for example 40 owned plus 7 collected
            // stores 47.
            PlayerPrefs.SetFloat("CoinsOwned", PlayerPrefs.GetFloat("CoinsOwned") + collectedCoins);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Sets the total number of coins collected.
        /// </summary>
        private void SetCoinsCollected()
        {
            // Same addition as SetCoinsOwned, kept under a separate key.
            PlayerPrefs.SetFloat("CoinsCollected", PlayerPrefs.GetFloat("CoinsCollected") + collectedCoins);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Increases the total of number of times the game was played.
        /// </summary>
        private void IncreaseGamesPlayed()
        {
            // Stored as a float, so it rises by 1.0 per game over.
            PlayerPrefs.SetFloat("GamesPlayed", PlayerPrefs.GetFloat("GamesPlayed") + 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Sets the best score.
        /// </summary>
        private void SetBestScore()
        {
            // The comparison is strict, so tying the record does not rewrite it. A missing key
            // reads as 0, so any positive first score becomes the record.
            if (currentScore > PlayerPrefs.GetFloat("BestScore"))
            {
                //Update the record score
                PlayerPrefs.SetFloat("BestScore", currentScore);
                PlayerPrefs.Save();
            }
        }

        public void SetProgress()
        {
            // GameOver calls this once per round; a second call would add the coins and the game
            // count again.
            SetCoinsOwned();
            SetCoinsCollected();
            IncreaseGamesPlayed();
            SetBestScore();
        }
    }
}
