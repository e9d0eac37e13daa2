/*
 * Cross-fades between menus with a full-screen image. PlayEffect stores the target menu and a
 * callback and starts FADE_IN; Update then raises the image's alpha until it nearly covers the
 * screen, swaps the menus and runs the callback, then fades back out and disables the image. If
 * the GUI is in its PAUSE state during the fade-in, the game is paused; if it is in PLAY when the
 * fade-out ends, the game is unpaused.
 */
using MILETEC;
using UnityEngine;
using UnityEngine.UI;

namespace MILETEC
{
    public class SwitchMenueEffect: MonoBehaviour
    {
        [SerializeField]
        private Image effectImage;
        [SerializeField]
        private float effectSpeed = 1f;
        private Color currentColor;
        private FadeState fadeState = FadeState.FADE_COMPLETE;
        private GameObject menueObjectFrom;
        private GameObject menueObjectTo;
        private GameGUI.MenueHandle handleFunctionBuffer;

        private enum FadeState
        {
            FADE_IN,
            FADE_OUT,
            FADE_COMPLETE
        }

        void Awake()
        {
            this.currentColor = effectImage.color;
            effectImage.gameObject.SetActive(false);
        }

        public void PlayEffect(GameObject menueFrom, GameObject menueTo, GameGUI.MenueHandle handle)
        {
            handleFunctionBuffer = handle;
            this.menueObjectFrom = menueFrom;
            this.menueObjectTo = menueTo;
            // The target menu is hidden now and shown only at the peak of the fade, behind the
            // overlay.
            menueObjectTo.SetActive(false);
            this.fadeState = FadeState.FADE_IN;
            this.effectImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// This overload leaves menueObjectFrom as an earlier call stored it, and Update
        /// deactivates that stored object at the swap.
        /// </summary>
        public void PlayEffect(GameObject menueTo, GameGUI.MenueHandle handle)
        {
            handleFunctionBuffer = handle;
            this.menueObjectTo = menueTo;
            menueObjectTo.SetActive(false);
            this.fadeState = FadeState.FADE_IN;
            this.effectImage.gameObject.SetActive(true);
        }

        void Update()
        {
            switch (this.fadeState)
            {
                case FadeState.FADE_IN:
                    if (this.currentColor.a < 0.95f)
                    {
                        if(Singleton<GameGUI>.Instance.UIMenueState == GameGUI.MenueState.PAUSE)
                        {
                            Singleton<GameManager>.Instance.SetPause(true);
                        }
                        // Time.smoothDeltaTime is used directly rather than GameManager's paused
                        // delta, so the fade keeps running while the game is paused. With
                        // effectSpeed 1, rising from 0 to 0.95 takes about 0.95 seconds.
                        this.currentColor.a = this.currentColor.a + (this.effectSpeed * Time.smoothDeltaTime);
                    }
                    else
                    {
                        if (Singleton<GameGUI>.Instance.UIMenueState == GameGUI.MenueState.PLAY)
                        {
                            Singleton<GameGUI>.Instance.ShowLoadingOverlay(false);
                        }
                        // The swap happens once alpha reaches 0.95, so the menus change while the
                        // screen is almost fully covered.
                        this.fadeState = FadeState.FADE_OUT;
                        Singleton<GameGUI>.Instance.SetDistortBackground();
                        handleFunctionBuffer();
                        menueObjectFrom.SetActive(false);
                        menueObjectTo.SetActive(true);
                    }

                    this.effectImage.color = this.currentColor;
                    break;

                case FadeState.FADE_OUT:
                    if (this.currentColor.a > 0.05f)
                    {
                        this.currentColor.a = this.currentColor.a - (this.effectSpeed * Time.smoothDeltaTime);
                        this.effectImage.color = this.currentColor;
                    }
                    else
                    {
                        this.fadeState = FadeState.FADE_COMPLETE;
                        // Alpha snaps to exactly 0 because currentColor persists between effects,
                        // so the next fade-in starts from transparent.
                        currentColor.a = 0;
                        effectImage.color = currentColor;
                        if (Singleton<GameGUI>.Instance.UIMenueState == GameGUI.MenueState.PLAY)
                        {
                            Singleton<GameManager>.Instance.SetPause(false);
                        }
                        this.effectImage.gameObject.SetActive(false);
                    }
                    break;

                case FadeState.FADE_COMPLETE:
                    break;
            }
        }
    }
}
