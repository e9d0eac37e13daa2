/*
 * Builds each scene's objects in code. Register links each scene name to a builder, and Build
 * empties Roots before running it. Make records every object created without a parent in Roots;
 * Program walks the hierarchy down from there. Private serialized fields are filled by name
 * through SetFields and EngineHost.SetField, and button listeners are added the way a scene file
 * would wire them. BuildMain makes the camera and managers before the canvas and GameGUI, then
 * passes GameGUI all its panels in one SetFields call.
 */
using System.Collections.Generic;
using MILETEC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The objects that the game's scene files would hold, made in code on the engine stand-in:
    /// serialized fields set by name, buttons wired to the handlers a scene would wire, blank
    /// textures for art.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The root objects of the scene built last, for the start to print.
        /// </summary>
        public static readonly List<GameObject> Roots = new List<GameObject>();

        /// <summary>
        /// These names are the ones the load command and the command line accept. Each builder runs
        /// through Build when its scene loads.
        /// </summary>
        public static void Register()
        {
            EngineHost.RegisterScene("Loading", () => Build(BuildLoading));
            EngineHost.RegisterScene("Main", () => Build(BuildMain));
            EngineHost.RegisterScene("Preview", () => Build(BuildPreview));
            EngineHost.RegisterScene("Multimedia", () => Build(BuildMultimedia));
        }

        static void Build(System.Action build)
        {
            // Clearing first means Program lists only the new scene's roots. An object created
            // without Make never appears in Roots.
            Roots.Clear();
            build();
        }

        static void BuildLoading()
        {
            GameObject canvas = Make("Canvas");
            Text stateText = MakeText("LoadingText", canvas.transform, "0%");
            // LoadingScreenStart gets the scene name "Main" and the text that starts at "0%", both
            // set by field name.
            Add<LoadingScreenStart>(Make("LoadingScreen"), ("levelName", "Main"), ("stateText", stateText));
        }

        static void BuildPreview()
        {
            MakeText("PreviewTitle", Make("Canvas").transform, "Feature preview");
            // The back button is kept across loads, so coming back here makes no second one.
            if (Object.FindObjectOfType(typeof(WP8NativePreviewBackButton)) == null)
            {
                WP8NativePreviewBackButton.Create();
            }
        }

        static void BuildMultimedia()
        {
            GameObject canvas = Make("Canvas");
            // The controller's image and texture are assigned directly, and the two buttons call
            // its methods with no other listener.
            MultimediaSceneController controller = Make("MultimediaScene").AddComponent<MultimediaSceneController>();
            controller.SampleImage = MakeImage("SampleImage", canvas.transform);
            controller.SampleTexture = new Texture2D(256, 256);
            MakeButton("PickImage", canvas.transform, controller.PickImage);
            MakeButton("SaveScreenshot", canvas.transform, controller.SaveScreenshot);
        }

        static void BuildMain()
        {
            // The camera, then the managers, so their Awake comes before the objects that use them.
            GameObject cameraObject = Make("MainCamera");
            // Program's camera command changes x and y but keeps this z.
            cameraObject.transform.position = new Vector3(0, 0, -10);
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<CameraController>();
            cameraObject.AddComponent<CameraShake>();

            // The templates sit under an inactive parent, so Active skips them and they never
            // appear in the printout. The managers receive them through fields.
            GameObject templates = Make("Templates", null, false);
            GameObject scorePopup = Make("ScorePopup", templates.transform);
            // The popup's text is a child of the popup itself, and its speed and scale speed are
            // set by field name.
            Add<ScoreObject>(scorePopup, ("text", MakeText("ScorePopupText", scorePopup.transform, "")), ("speed", 1500f), ("scaleSpeed", 3f));
            GameObject coinPopup = MakeImage("CoinPopup", templates.transform).gameObject;
            GameObject backgroundTile = Make("BackgroundTile", templates.transform);
            // The tile sprite is 400x400, unlike the 100x100 sprites MakeImage gives.
            backgroundTile.AddComponent<SpriteRenderer>().sprite = BlankSprite(400, 400);

            // GameManager receives the score and coin templates made above.
            GameManager gameManager = Add<GameManager>(Make("GameManager"), ("scoreObject", scorePopup), ("coinObject", coinPopup));

            GameObject sound = Make("SoundManager");
            AudioSource backgroundMusic = MakeAudio("BackgroundMusic", sound.transform);
            AudioSource menueMusic = MakeAudio("MenueMusic", sound.transform);
            AudioSource clickSound = MakeAudio("ClickSound", sound.transform);
            // MakeAudio starts every source at volume 0, and only the click sound is raised to
            // 0.5. Its SetAudioVolume is given the SFX type.
            clickSound.volume = 0.5f;
            Add<SetAudioVolume>(clickSound.gameObject, ("audioType", SoundManager.AudioType.SFX));
            SoundManager soundManager = Add<SoundManager>(sound, ("backgroundMusic", backgroundMusic), ("menueMusic", menueMusic), ("clickSound", clickSound));

            Make("InputManager").AddComponent<InputManager>();
            // The background tile template is handed over together with a count of 5.
            Add<BackgroundManager>(Make("BackgroundManager"), ("backgroundTemplate", backgroundTile), ("activeBackgroundTilesCount", 5));

            LevelTable levelTable = ScriptableObject.CreateInstance<LevelTable>();
            // LevelsManager reads only items.Length of this table, so three blank items mean three
            // levels. When a level is won, the next-level button is shown only for ids 0 and 1,
            // since 0 + 1 < 3 and 1 + 1 < 3 but 2 + 1 is not.
            levelTable.items = new LevelItem[] { ScriptableObject.CreateInstance<LevelItem>(), ScriptableObject.CreateInstance<LevelItem>(), ScriptableObject.CreateInstance<LevelItem>() };
            LevelsManager levelsManager = Add<LevelsManager>(Make("LevelsManager"), ("levelTables", new LevelTable[] { levelTable }),
                ("levelColorLocked", new Color(0.3f, 0.3f, 0.3f)), ("levelColorUnlocked", new Color(1f, 1f, 1f)), ("levelColorComplete", new Color(1f, 0.8f, 0.2f)));
            ShopManager shopManager = Make("ShopManager").AddComponent<ShopManager>();
            // The achievement IDs and their scores are given with equal length and in matching
            // order.
            Add<PlatformServiceManager>(Make("PlatformServiceManager"), ("bestScoreLeaderboardID", "best_score"), ("gamesPlayedLeaderboardID", "games_played"),
                ("coinsCollectedLeaderboardID", "coins_collected"), ("scoreAchievementIDs", new[] { "score_25", "score_100" }), ("scoreAchievementScores", new[] { 25f, 100f }));
            InAppPurchaseManager purchaseManager = Make("InAppPurchaseManager").AddComponent<InAppPurchaseManager>();
            AdManager adManager = Make("AdManager").AddComponent<AdManager>();

            GameObject eventSystem = Make("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<SetEventSystemOnAwake>();

            // The canvas: GameGUI with every panel, overlay, text, image and button it names.
            GameObject canvas = Make("Canvas");
            // The canvas reference resolution is portrait, 1080 by 1920.
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            GameGUI gui = canvas.AddComponent<GameGUI>();
            Transform ui = canvas.transform;

            GameObject main = Make("MainMenue", ui);
            Add<RotateObject>(MakeImage("Logo", main.transform).gameObject, ("rotateSpeed", 90f), ("rotateDirection", new Vector3(0, 0, 1)));
            // Listeners run in the order they are added, so Play starts the game first and then
            // clears the spawned elements.
            MakeButton("Play", main.transform, gameManager.StartGameDefault).onClick.AddListener(gui.CleanGUIContainerElements);
            MakeButton("Levels", main.transform, gui.OpenLevels);
            MakeButton("Shop", main.transform, gui.OpenShop);
            MakeButton("Options", main.transform, gui.OpenOptions);
            MakeButton("HowToPlay", main.transform, gui.OpenHowToPlay);
            MakeButton("Progress", main.transform, gui.OpenProgress);
            Button soundButton = MakeButton("Sound", main.transform, gui.ChangeSoundActive);
            // SoundDisabled starts hidden under the sound button. GameGUI receives it below as
            // soundDisabledImage.
            GameObject soundDisabled = MakeImage("SoundDisabled", soundButton.transform, false).gameObject;
            GameObject removeAds = MakeButton("RemoveAds", main.transform, purchaseManager.PurchaseRemoveAds).gameObject;
            removeAds.AddComponent<PlatformEnable>();
            // AdManager's AdsButton is a field set by name, like the others, but outside Add.
            EngineHost.SetField(adManager, "AdsButton", removeAds);

            // Every menu except MainMenue starts inactive, so the first printout lists only the
            // main menu's buttons.
            GameObject options = Make("OptionsMenue", ui, false);
            MakeVolumeSlider("MusicSlider", options.transform, SoundManager.AudioType.MUSIC, soundManager);
            MakeVolumeSlider("SfxSlider", options.transform, SoundManager.AudioType.SFX, soundManager);
            MakeButton("RestorePurchases", options.transform, purchaseManager.RestorePurchases);
            MakeButton("OptionsBack", options.transform, gui.OpenMain);

            GameObject shop = Make("ShopMenue", ui, false);
            // The tab buttons get no listener yet, because their click handlers need the
            // SwitchUIContextButton, which can only be made once these tab images exist.
            Image ballsTab = MakeButton("BallsTab", shop.transform, null).gameObject.AddComponent<Image>();
            Image trailsTab = MakeButton("TrailsTab", shop.transform, null).gameObject.AddComponent<Image>();
            // A price of 0 marks an item as default. Balls starts shown and Trails hidden.
            GameObject balls = MakeShopCategory("Balls", shop.transform, true, ("BallDefault", 0), ("BallRed", 1), ("BallGold", 100));
            GameObject trails = MakeShopCategory("Trails", shop.transform, false, ("TrailDefault", 0), ("TrailBlue", 2));
            SwitchUIContextButton tabs = Add<SwitchUIContextButton>(Make("ShopTabs", shop.transform), ("scrollviews", new List<GameObject> { balls, trails }),
                ("buttonImages", new List<Image> { ballsTab, trailsTab }), ("baseColor", new Color(0.5f, 0.5f, 0.5f)), ("selectedColor", new Color(1f, 1f, 1f)));
            // The indexes match the order of the scrollviews and buttonImages lists: 0 is Balls, 1
            // is Trails.
            ballsTab.GetComponent<Button>().onClick.AddListener(() => tabs.ShowMenue(0));
            trailsTab.GetComponent<Button>().onClick.AddListener(() => tabs.ShowMenue(1));
            MakeButton("ShopBack", shop.transform, gui.OpenMain);

            GameObject howToPlay = Make("HowToPlayMenue", ui, false);
            MakeButton("HowToPlayBack", howToPlay.transform, gui.OpenMain);
            GameObject progress = Make("ProgressMenue", ui, false);
            MakeButton("ProgressBack", progress.transform, gui.OpenMain);

            GameObject play = Make("PlayMenue", ui, false);
            Text scoreText = MakeText("ScoreText", play.transform, "0");
            Text coinsText = MakeText("CoinsText", play.transform, "0");
            Image diamondImage = MakeImage("DiamondImage", play.transform);
            MakeButton("Pause", play.transform, gui.OpenPause);
            GameObject scoreTarget = Make("ScoreTarget", play.transform);
            // The score and coin targets are placed near the top of the 1080 by 1920 layout, at x
            // 150 and x 930.
            scoreTarget.transform.localPosition = new Vector3(150, 1800, 0);
            GameObject coinTarget = Make("CoinTarget", play.transform);
            coinTarget.transform.localPosition = new Vector3(930, 1800, 0);
            GameObject spawnContainer = Make("ElementSpawnContainer", play.transform);
            // The first child stays when a round starts; the popups spawned after it are cleared.
            Make("SpawnedElements", spawnContainer.transform);

            GameObject pause = Make("PauseMenue", ui, false);
            MakeButton("Resume", pause.transform, gui.OpenPlay);
            MakeButton("PauseHome", pause.transform, gui.OpenMain);

            GameObject gameEnd = Make("GameEndMenue", ui, false);
            MakeButton("Restart", gameEnd.transform, gameManager.RestartGame).onClick.AddListener(gui.CleanGUIContainerElements);
            MakeButton("GameEndHome", gameEnd.transform, gui.OpenMain);

            GameObject levels = Make("LevelsMenue", ui, false);
            // One button is made per LevelItem, so the three items give Level1 to Level3.
            for (int id = 0; id < levelTable.items.Length; id++)
            {
                MakeLevelButton(levels.transform, id, gui.CleanGUIContainerElements);
            }
            MakeButton("LevelsBack", levels.transform, gui.OpenMain);

            GameObject gameEndLevels = Make("GameEndLevelsMenue", ui, false);
            // The level-end images and the three coin images start hidden.
            GameObject levelComplete = MakeImage("LevelComplete", gameEndLevels.transform, false).gameObject;
            GameObject levelFailed = MakeImage("LevelFailed", gameEndLevels.transform, false).gameObject;
            GameObject[] levelCompleteCoins = new GameObject[3];
            for (int i = 0; i < levelCompleteCoins.Length; i++)
            {
                levelCompleteCoins[i] = MakeImage("LevelCompleteCoin" + (i + 1), gameEndLevels.transform, false).gameObject;
            }
            Button nextLevel = MakeButton("NextLevel", gameEndLevels.transform, levelsManager.PlayNextLevel);
            // NextLevel moves to the next level first, then clears the spawned elements.
            nextLevel.onClick.AddListener(gui.CleanGUIContainerElements);
            MakeButton("LevelRestart", gameEndLevels.transform, gameManager.RestartGame).onClick.AddListener(gui.CleanGUIContainerElements);
            MakeButton("LevelEndHome", gameEndLevels.transform, gui.OpenMain);

            GameObject loadingOverlay = MakeImage("LoadingOverlay", ui, false).gameObject;
            GameObject distortBackground = MakeImage("DistortBackground", ui, false).gameObject;
            GameObject tapToStart = MakeImage("TapToStart", ui, false).gameObject;
            Image effectImage = MakeImage("MenueEffect", ui);
            // The effect image starts fully transparent.
            effectImage.color = new Color(0, 0, 0, 0);
            SwitchMenueEffect switchMenueEffect = Add<SwitchMenueEffect>(canvas, ("effectImage", effectImage), ("effectSpeed", 4f));
            SinglePulsUIElement pulse = canvas.AddComponent<SinglePulsUIElement>();
            GameObject sceneFade = Make("SceneFade", ui);
            sceneFade.AddComponent<Image>().color = new Color(0, 0, 0, 1);
            // SceneFade starts as opaque black, with destroyAfterFadeIn and currentColor set by
            // field name.
            Add<SceneFadeInOut>(sceneFade, ("destroyAfterFadeIn", true), ("currentColor", new Color(0, 0, 0, 1)));

            // Each name must match a GameGUI field exactly as written here.
            SetFields(gui, ("levelCompleteUI", levelComplete), ("levelFailedeUI", levelFailed), ("levelCompleteCoins", levelCompleteCoins),
                ("loadingOverlay", loadingOverlay), ("scoreTarget", scoreTarget.transform), ("coinTarget", coinTarget.transform),
                ("elementSpawnContainer", spawnContainer.transform), ("tapToStartOverlay", tapToStart), ("playMenueCoinsText", coinsText),
                ("playMenueScoreText", scoreText), ("playMenueDiamondImage", diamondImage), ("uiPulse", pulse), ("soundDisabledImage", soundDisabled),
                ("switchMenueEffect", switchMenueEffect), ("shopMenue", shop), ("howToPlayMenue", howToPlay), ("optionsMenue", options),
                ("progressMenue", progress), ("pauseMenue", pause), ("playMenue", play), ("gameEndMenue", gameEnd), ("levelsMenue", levels),
                ("gameEndLevelsMenue", gameEndLevels), ("mainMenue", main), ("distortBackground", distortBackground), ("nextLevelButton", nextLevel.gameObject));

            // An effect from the effects pack, flying off in a random direction until it stops.
            GameObject effect = Make("CoinEffect");
            effect.AddComponent<CFX_AutoStopLoopedEffect>();
            // The min and max directions differ only in z, from 0 to 360.
            Add<CFX_Demo_RandomDir>(effect, ("min", new Vector3(0, 0, 0)), ("max", new Vector3(0, 0, 360)));
            effect.AddComponent<CFX_Demo_Translate>();
        }

        /// <summary>
        /// Level names and the number text are 1-based while iD is 0-based: id 0 gives "Level1"
        /// with text "1".
        /// </summary>
        static void MakeLevelButton(Transform parent, int id, UnityAction cleanSpawnedElements)
        {
            string name = "Level" + (id + 1);
            Button button = MakeButton(name, parent, null);
            GameObject goodys = Make(name + "Goodys", button.transform);
            GameObject[] collectedGoodys = new GameObject[3];
            for (int i = 0; i < collectedGoodys.Length; i++)
            {
                collectedGoodys[i] = MakeImage(name + "Goody" + (i + 1), goodys.transform).gameObject;
            }
            // The background Image is added to the button's own object, so PrintScreen lists the
            // level under buttons only. Category 0 is the only level table there is.
            LevelItemRuntime item = Add<LevelItemRuntime>(button.gameObject, ("number", MakeText(name + "Number", button.transform, (id + 1).ToString()).gameObject),
                ("levelLockedImage", MakeImage(name + "Locked", button.transform).gameObject), ("backgroundImage", button.gameObject.AddComponent<Image>()),
                ("collectedGoodys", collectedGoodys), ("goodys", goodys), ("category", 0), ("iD", id));
            // Pressed runs before the spawned elements are cleared.
            button.onClick.AddListener(item.Pressed);
            button.onClick.AddListener(cleanSpawnedElements);
        }

        /// <summary>
        /// A category's items sit at Category/Viewport/Content/Item, since an item reads its
        /// category from its great-grandparent's name.
        /// </summary>
        static GameObject MakeShopCategory(string category, Transform parent, bool active, params (string name, int price)[] items)
        {
            // For example, BallRed ends up at Balls/BallsViewport/BallsContent/BallRed, so its
            // great-grandparent is named "Balls".
            GameObject scrollView = Make(category, parent, active);
            GameObject content = Make(category + "Content", Make(category + "Viewport", scrollView.transform).transform);
            // The scrollbar is a sibling of the viewport, outside the items' path.
            GameObject scrollbar = Make(category + "Scrollbar", scrollView.transform);
            scrollbar.AddComponent<Scrollbar>();
            scrollbar.AddComponent<SetScrollbarValueOnEnable>();
            foreach ((string name, int price) in items)
            {
                Button button = MakeButton(name, content.transform, null);
                ShopItemRuntime item = button.gameObject.AddComponent<ShopItemRuntime>();
                Image coinImage = MakeImage(name + "CoinIcon", button.transform);
                // The price text is the price as a number, and isDefault is true only for price 0.
                // The selected image starts hidden.
                SetFields(item, ("isDefault", price == 0), ("priceInCoins", MakeText(name + "Price", button.transform, price.ToString())),
                    ("previewImage", MakeImage(name + "Preview", button.transform)), ("selectedImage", MakeImage(name + "Selected", button.transform, false)),
                    ("coinImage", coinImage), ("backImage", MakeImage(name + "Back", button.transform)), ("button", button));
                button.onClick.AddListener(item.Pressed);
            }
            return scrollView;
        }

        /// <summary>
        /// Each slider change writes the new volume, applies it to all sources of that type, then
        /// updates the slider's text. The AudioType decides whether the music or the SFX calls are
        /// used.
        /// </summary>
        static void MakeVolumeSlider(string name, Transform parent, SoundManager.AudioType type, SoundManager soundManager)
        {
            GameObject obj = Make(name, parent);
            Slider slider = obj.AddComponent<Slider>();
            SetVolumeSliderValue sliderValue = Add<SetVolumeSliderValue>(obj, ("sType", type), ("text", MakeText(name + "Text", obj.transform, "")));
            if (type == SoundManager.AudioType.MUSIC)
            {
                slider.onValueChanged.AddListener(v => { soundManager.VolumeMusic = v; soundManager.SetAllVolumesMusic(); sliderValue.UpdateTextMusic(); });
            }
            else
            {
                slider.onValueChanged.AddListener(v => { soundManager.VolumeSfx = v; soundManager.SetAllVolumesSFX(); sliderValue.UpdateTextSfx(); });
            }
        }

        /// <summary>
        /// Only objects with no parent go into Roots; the others are reached through their parents.
        /// An object made inactive hides its whole subtree from Active.
        /// </summary>
        static GameObject Make(string name, Transform parent = null, bool active = true)
        {
            GameObject obj = new GameObject(name);
            if (parent != null)
            {
                // Passing false keeps the object's local transform as it is instead of preserving
                // its world position.
                obj.transform.SetParent(parent, false);
            }
            else
            {
                Roots.Add(obj);
            }
            obj.SetActive(active);
            return obj;
        }

        /// <summary>
        /// The fields are set right after AddComponent, in the order the pairs are given.
        /// </summary>
        static T Add<T>(GameObject obj, params (string field, object value)[] fields) where T : Component
        {
            T component = obj.AddComponent<T>();
            SetFields(component, fields);
            return component;
        }

        static void SetFields(Component component, params (string field, object value)[] fields)
        {
            foreach ((string field, object value) in fields)
            {
                EngineHost.SetField(component, field, value);
            }
        }

        static Button MakeButton(string name, Transform parent, UnityAction onClick)
        {
            Button button = Make(name, parent).AddComponent<Button>();
            // With a null handler the button starts with no listener, so the caller can add its
            // own later.
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        static Text MakeText(string name, Transform parent, string text)
        {
            Text component = Make(name, parent).AddComponent<Text>();
            component.text = text;
            return component;
        }

        static Image MakeImage(string name, Transform parent, bool active = true)
        {
            Image image = Make(name, parent, active).AddComponent<Image>();
            // Every image gets a 100x100 blank sprite, the size that ImageDetail leaves out of the
            // printout.
            image.sprite = BlankSprite(100, 100);
            return image;
        }

        static AudioSource MakeAudio(string name, Transform parent)
        {
            AudioSource source = Make(name, parent).AddComponent<AudioSource>();
            // Every source starts at volume 0. Callers such as the click sound set their own
            // volume afterwards.
            source.volume = 0;
            return source;
        }

        static Sprite BlankSprite(int width, int height)
        {
            // The rect covers the whole texture, and the pivot is at its center.
            return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }
    }
}
