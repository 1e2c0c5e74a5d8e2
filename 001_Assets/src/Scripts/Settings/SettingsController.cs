/*
 * Drives the settings menu. While canInput is true, Update reads any device: up and down move
 * focus along the widgets' links, and Action1 and Action2 enter, toggle in or leave the stage
 * toggle group. PreSetSettings, run from Start, colors the widget tree, focuses the serialized
 * starting widget and loads GameManager's practice and precision into the widgets.
 * PostSetSettings, run when the ToStage button is confirmed, reads each widget's state back and
 * writes it to GameManager. Both methods walk the widgets by down links from the focused one until
 * it comes round again, matching each widget by its property string.
 */
using UnityEngine;

namespace Settings
{
    public class SettingsController : MonoBehaviour
    {
        /// <summary>
        /// The starting widget from the inspector, and afterwards the widget under the cursor; the
        /// down-link walks begin and end here.
        /// </summary>
        [SerializeField]
        private SGUI focusedSetting;

        [SerializeField]
        private Material TitleMat1;

        [SerializeField]
        private Material TitleMat2;

        [SerializeField]
        private Material TitleMat3;

        public bool isSelectingStageRandom = false;

        public bool canInput { get; set; }
        public bool escapeSettings { get; set; }

        /// <summary>
        /// One flag per stage, true when selected; it is passed to and from the toggle group as a
        /// nine-digit decimal number.
        /// </summary>
        private bool[] randomStages = new bool[9];
        private Color textColor = Color.black;
        private Color focusColor = Color.blue;
        private Color focusedColor;

        private GameManager GM;
        private ControllerManager CM;
        private GameManager.GameMode practice;
        private GameManager.PrecisionMode precision;
        private bool isFeathers;
        private bool isMusic;

        void Awake()
        {
            // Resolved in Awake so GameManager is available when Start calls PreSetSettings.
            GM = GameManager.Instance;
            CM = GM.CM;
        }

        void Start()
        {
            PreSetSettings();
        }

        void Update()
        {
            if (canInput)
            {
                if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.VerticalUp))
                {
                    // In selection mode, up and down move the toggle cursor instead of the focus,
                    // with up as -1. The cast holds because selection mode starts only on a toggle
                    // group, and focus cannot move until it ends.
                    if (isSelectingStageRandom)
                    {
                        ((SGUI_ToggleGroup)focusedSetting).MoveSelection(-1);
                        AudioManager.PostEvent("Play_ui_mm_settings_scroll", gameObject);
                    }
                    else
                    {
                        MoveFocusTo(focusedSetting.up);
                    }
                }
                if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.VerticalDown))
                {
                    if (isSelectingStageRandom)
                    {
                        AudioManager.PostEvent("Play_ui_mm_settings_scroll", gameObject);
                        ((SGUI_ToggleGroup)focusedSetting).MoveSelection(1);
                    }
                    else
                    {
                        MoveFocusTo(focusedSetting.down);
                    }
                }
                if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action1))
                {
                    AudioManager.PostEvent("Play_ui_mm_settings_confirm", gameObject);
                    // These are exact type checks. The first Action1 on a toggle group enters
                    // selection mode, and later presses fall to the else branch and flip the
                    // toggle under the cursor. A button acts only when its property is ToStage;
                    // any other widget toggles.
                    if (focusedSetting.GetType() == typeof(SGUI_ToggleGroup) && !isSelectingStageRandom)
                    {
                        isSelectingStageRandom = true;
                        focusedSetting.SetSelection(true);
                    }
                    // load scene (return to stage select)
                    else if (focusedSetting.GetType() == typeof(SGUI_Button)){
                        if (focusedSetting.property == "ToStage")
                        {
                            escapeSettings = true;
                            PostSetSettings();
                        }
                    }
                    else
                    {
                        focusedSetting.Toggle();
                    }
                }

                if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action2))
                {
                    // Back only acts in selection mode: it restores the text color on every toggle
                    // and returns to moving focus, leaving the group focused.
                    if (isSelectingStageRandom)
                    {
                        AudioManager.PostEvent("Play_ui_mm_settings_back", gameObject);
                        ((SGUI_ToggleGroup)focusedSetting).UnfocusGroup();
                        focusedSetting.SetSelection(false);
                        isSelectingStageRandom = false;
                    }
                }
            }
        }

        private void MoveFocusTo(SGUI newFocusSetting)
        {
            // A null neighbor leaves focus where it is, so the cursor stops at the menu's edges.
            if (newFocusSetting != null)
            {
                AudioManager.PostEvent("Play_ui_mm_settings_scroll", gameObject);

                focusedSetting.SetFocus(false);
                focusedSetting = newFocusSetting;
                focusedSetting.SetFocus(true);
            }
        }

        public void PreSetSettings()
        {
            textColor = TitleMat1.color;
            focusColor = TitleMat3.color;
            // Colors go into the widgets before focusing, because the SetFocus overrides read
            // textColor and focusColor.
            RecursiveColorSet(transform, textColor, focusColor);

            // Refocusing the same widget runs its SetFocus(false) and then SetFocus(true), and
            // plays the scroll sound.
            MoveFocusTo(focusedSetting);

            if (GM != null) {
                practice = GM.practice;
                precision = GM.precision;
            }

            bool stop = false;
            SGUI currentSetting = focusedSetting;
            SGUI loopingSetting = focusedSetting.down;
            // The down links must lead back to the starting widget or end at null; a cycle that
            // skips it would never stop. The starting widget is handled last, once the walk
            // reaches it.
            while (!stop && loopingSetting != null) {
                switch (loopingSetting.property) {
                    case "Practice":
                        // Maps the mode to a widget state: None is 0, Timed 1 and Endless 2.
                        switch (practice) {
                            case GameManager.GameMode.None:
                                loopingSetting.SetState(0);
                                break;
                            case GameManager.GameMode.Timed:
                                loopingSetting.SetState(1);
                                break;
                            case GameManager.GameMode.Endless:
                                loopingSetting.SetState(2);
                                break;
                        }
                        break;
                    case "StageRandom":
                        int state = 0;
                        int placeVal = 1;
                        // Digit i is 0 for a selected stage and 1 otherwise; for example, stages 0
                        // and 2 selected gives 111111010.
                        for (int i = 0; i < randomStages.Length; i++)
                        {
                            int val = randomStages[i] ? 0 : 1;
                            state += placeVal * val;
                            placeVal *= 10;
                        }
                        loopingSetting.SetState(state);
                        break;
                    case "Precision":
                        switch (precision) {
                            case GameManager.PrecisionMode.Normal:
                                loopingSetting.SetState(0);
                                break;
                            case GameManager.PrecisionMode.Master:
                                loopingSetting.SetState(1);
                                break;
                        }
                        break;
                    case "Feathers":
                        loopingSetting.SetState(isFeathers ? 1 : 0);
                        break;
                    case "Music":
                        loopingSetting.SetState(isMusic ? 1 : 0);
                        break;
                    case "ToStage":
                        break;
                    default:
                        break;
                }
                if (currentSetting == loopingSetting)
                {
                    stop = true;
                }
                else
                {
                    loopingSetting = loopingSetting.down;
                }
            }
        }

        public void PostSetSettings()
        {
            bool stop = false;
            SGUI currentSetting = focusedSetting;
            SGUI loopingSetting = focusedSetting.down;
            while (!stop && loopingSetting != null)
            {
                // A state outside the handled cases leaves the previous value in place.
                int state = loopingSetting.GetState();
                switch (loopingSetting.property)
                {
                    case "Practice":
                        switch (state)
                        {
                            case 0:
                                practice = GameManager.GameMode.None;
                                break;
                            case 1:
                                practice = GameManager.GameMode.Timed;
                                break;
                            case 2:
                                practice = GameManager.GameMode.Endless;
                                break;
                        }
                        break;
                    case "StageRandom":
                        int st = state;
                        for (int i = 0; i < randomStages.Length; i++)
                        {
                            // The inverse of the encoding in PreSetSettings: a 0 digit marks the
                            // stage as selected.
                            randomStages[i] = st % 10 == 0;
                            st = st / 10;
                        }
                        break;
                    case "Precision":
                        switch (state)
                        {
                            case 0:
                                precision = GameManager.PrecisionMode.Normal;
                                break;
                            case 1:
                                precision = GameManager.PrecisionMode.Master;
                                break;
                        }
                        break;
                    case "Feathers":
                        isFeathers = state == 1;
                        break;
                    case "Music":
                        isMusic = state == 1;
                        break;
                    case "ToStage":
                        break;
                    default:
                        break;
                }

                if (currentSetting == loopingSetting)
                {
                    stop = true;
                }
                else
                {
                    loopingSetting = loopingSetting.down;
                }
            }

            // Practice and mode are written only when GameManager is not already in Endless;
            // precision is always written.
            if (GM.practice != GameManager.GameMode.Endless)
            {
                GM.practice = practice;
                GM.mode = practice;
            }
            GM.precision = precision;
        }

        /// <summary>
        /// Depth-first over the whole hierarchy. Every SpriteRenderer gets the text color, and an
        /// SGUI on the same object also gets both colors; an SGUI on an object without a
        /// SpriteRenderer is passed over.
        /// </summary>
        public void RecursiveColorSet(Transform t, Color text, Color focus)
        {
            SpriteRenderer thisSR = t.GetComponent<SpriteRenderer>();
            if (thisSR != null)
            {
                thisSR.color = text;
                SGUI settingsSelect = t.GetComponent<SGUI>();
                if (settingsSelect != null)
                {
                    settingsSelect.textColor = text;
                    settingsSelect.focusColor = focus;
                }
            }
            foreach (Transform child in t) RecursiveColorSet(child, text, focus);

        }
    }
}
