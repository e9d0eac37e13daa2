/*
 * Drives one button in the level-select grid, showing it as locked, in progress or completed with
 * up to three collected-item icons, based on queries to LevelsManager. Awake hides the icons.
 * Start sets a locked look, subscribes CheckState to the menu-open event and runs it once, and
 * OnDestroy removes that subscription. Pressed asks LevelsManager to load the level only when the
 * button is unlocked and no level is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MILETEC
{
    public class LevelItemRuntime : MonoBehaviour
    {

        [SerializeField]
        private GameObject number;

        [SerializeField]
        private GameObject levelLockedImage;

        [SerializeField]
        private Image backgroundImage;

        /// <summary>
        /// Icons for collected items; CheckState indexes 0 to 2, so all three entries must be
        /// assigned.
        /// </summary>
        [SerializeField]
        private GameObject[] collectedGoodys = new GameObject[3];

        [SerializeField]
        private GameObject goodys;

        /// <summary>
        /// Set only by CheckState, and it gates Pressed.
        /// </summary>
        private bool unlocked;

        /// <summary>
        /// Category and iD together identify this level in every LevelsManager call.
        /// </summary>
        [SerializeField]
        internal int category;
        [SerializeField]
        internal int iD;
        private void Awake()
        {
            foreach (GameObject obj in collectedGoodys)
            {
                obj.SetActive(false);
            }
            goodys.SetActive(false);
        }

        void Start()
        {
            // These locked defaults show until CheckState works out the real state.
            unlocked = false;
            levelLockedImage.SetActive(true);
            backgroundImage.color = Singleton<LevelsManager>.Instance.LevelColorLocked;
            Button itemButton = GetComponent<Button>();
            itemButton.onClick.AddListener(() => { Singleton<GameGUI>.Instance.UIPulse.DoPulse(itemButton.transform); });
            // The state is re-evaluated each time the levels menu opens, because progress can
            // change between visits. The handler must be removed in OnDestroy, or the manager
            // keeps calling a destroyed item.
            Singleton<LevelsManager>.Instance.GetLevelsMenueOpen += CheckState;
            CheckState();
        }

        private void OnDestroy()
        {
            Singleton<LevelsManager>.Instance.GetLevelsMenueOpen -= CheckState;
        }


        public void Pressed()
        {
            Singleton<SoundManager>.Instance.ClickSound.Play();

            // When both loaded-level fields are -1, no level is loaded, so a press while a level
            // is loaded does nothing.
            if (Singleton<LevelsManager>.Instance.LoadedLevelID == -1 && Singleton<LevelsManager>.Instance.LoadedLevelCategory == -1 && unlocked)
            {
                // The visible number text is passed along as the level's label.
                Singleton<LevelsManager>.Instance.LoadLevel(this.category, this.iD, number.GetComponent<Text>().text);
            }
        }

        private void CheckState()
        {

            // An in-progress level is checked first, so that state wins over complete and shows no
            // item icons.
            if (Singleton<LevelsManager>.Instance.CheckLevelOnProgress(category, iD))
            {
                levelLockedImage.SetActive(false);
                number.SetActive(true);
                this.unlocked = true;

                backgroundImage.color = Singleton<LevelsManager>.Instance.LevelColorUnlocked;
                goodys.SetActive(false);
            }
            else
            {
                bool levelComplete = Singleton<LevelsManager>.Instance.CheckLevelComplete(this.category, this.iD);

                if (levelComplete)
                {
                    levelLockedImage.SetActive(false);
                    number.SetActive(true);
                    this.unlocked = true;

                    // All icons are turned off, then switched on from the left by count: for
                    // example, collected = 2 lights icons 0 and 1, and 3 or more lights all three.
                    // A negative count matches no branch, so the icons stay off and the background
                    // color is left unchanged.
                    int collected = Singleton<LevelsManager>.Instance.CheckLevelCompleteCollectedGoodys(this.category, this.iD);
                    goodys.SetActive(true);

                    foreach (GameObject obj in collectedGoodys)
                    {
                        obj.SetActive(false);
                    }

                    if (collected == 0)
                    {
                        collectedGoodys[0].SetActive(false);
                        collectedGoodys[1].SetActive(false);
                        collectedGoodys[2].SetActive(false);

                        levelLockedImage.SetActive(false);
                        backgroundImage.color = Singleton<LevelsManager>.Instance.LevelColorComplete;
                    }
                    else if (collected == 1)
                    {
                        collectedGoodys[0].SetActive(true);
                        collectedGoodys[1].SetActive(false);
                        collectedGoodys[2].SetActive(false);

                        levelLockedImage.SetActive(false);
                        backgroundImage.color = Singleton<LevelsManager>.Instance.LevelColorComplete;
                    }
                    else if (collected == 2)
                    {
                        collectedGoodys[0].SetActive(true);
                        collectedGoodys[1].SetActive(true);
                        collectedGoodys[2].SetActive(false);

                        levelLockedImage.SetActive(false);
                        backgroundImage.color = Singleton<LevelsManager>.Instance.LevelColorComplete;
                    }
                    else if (collected >= 3)
                    {
                        collectedGoodys[0].SetActive(true);
                        collectedGoodys[1].SetActive(true);
                        collectedGoodys[2].SetActive(true);

                        levelLockedImage.SetActive(false);
                        backgroundImage.color = Singleton<LevelsManager>.Instance.LevelColorComplete;
                    }
                }
                else
                {
                    // A level that is neither in progress nor complete is locked, with its number
                    // and icons hidden.
                    number.SetActive(false);
                    this.unlocked = false;

                    collectedGoodys[0].SetActive(false);
                    collectedGoodys[1].SetActive(false);
                    collectedGoodys[2].SetActive(false);

                    levelLockedImage.SetActive(true);
                    backgroundImage.color = Singleton<LevelsManager>.Instance.LevelColorLocked;
                }
            }
        }



    }
}
