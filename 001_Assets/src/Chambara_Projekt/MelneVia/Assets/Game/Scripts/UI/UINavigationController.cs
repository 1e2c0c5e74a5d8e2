/*
 * Drives keyboard or gamepad navigation across UIChambaraElement widgets while active is set. Each
 * frame it reads directional input from ControllerManager, asks the current element for a
 * neighbor, moves the highlight to it, and forwards confirm and back presses to that element.
 * Activate loads settings through the UISettingsMenu on the same GameObject, Deactivate saves
 * them, and canExit reports whether an element still holds focus.
 */
using UnityEngine;

public class UINavigationController : MonoBehaviour {



    public Material

        TitleMat1,
        TitleMat2,
        TitleMat3

    ;

    private GameManager GM;
    private ControllerManager CM;

    private UISettingsMenu settingsMenu;
    [SerializeField]private UIChambaraElement firstSelected;
    private UIChambaraElement curElement;

    public bool active;
    private bool focusGiven = false;

    private Color
        textColor = Color.black,
        backgroundColor = Color.white,
        selectColor = Color.blue
    ;

	// Use this for initialization
	void Start () {
        GM = GameManager.Instance;
        CM = GM.CM;

        settingsMenu = GetComponent<UISettingsMenu>();

        // Calling Activate and then Deactivate reads the title material colors, loads saved
        // preferences, writes them back and leaves the controller inactive.
        Activate();
        Deactivate();

        curElement = firstSelected;

        curElement.SetHighlight(true);
    }

    public void Activate()
    {
        textColor = TitleMat1.color;
        backgroundColor = TitleMat2.color;
        selectColor = TitleMat3.color;

        settingsMenu.LoadPlayerPrefs();

        active = true;
    }

    public void Deactivate()
    {
        settingsMenu.SetPlayerPrefs();
        active = false;
    }

    public bool canExit()
    {
        return !focusGiven;
    }

    void Update()
    {
        if(active)
        {
            UIChambaraElement newElement = null;
            // Directions are tested left, up, right, down, and each hit reassigns newElement. The
            // last direction that fires therefore decides the move, even when its neighbor is
            // null.
            if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.HorizontalLeftNoVert))
            {
                newElement = curElement.NavigateDir(Dir.left);
            }
            if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.VerticalUpNoHorz))
            {
                newElement = curElement.NavigateDir(Dir.up);
            }
            if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.HorizontalRightNoVert))
            {
                newElement = curElement.NavigateDir(Dir.right);
            }
            if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.VerticalDownNoHorz))
            {
                newElement = curElement.NavigateDir(Dir.down);
            }

            if(newElement != null)
            {
                AudioManager.PostEvent("Play_ui_mm_settings_scroll", gameObject);
                SelectElement(newElement);
            }

            if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action1))
            {
                AudioManager.PostEvent("Play_ui_mm_settings_confirm", gameObject);
                curElement.OnInteract();
                // Records whether the element took focus; while it holds focus, canExit returns
                // false.
                focusGiven = curElement.StealsFocus();
            }

            if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action2))
            {
                AudioManager.PostEvent("Play_ui_mm_settings_back", gameObject);
                curElement.OnCancel();
                // Focus is released only when the current element is one that steals focus.
                if(curElement.StealsFocus())
                {
                    focusGiven = false;
                }
            }
        }
    }

    /// <summary>
    /// curElement is first set from firstSelected in Start, so that field must be assigned.
    /// </summary>
    void SelectElement(UIChambaraElement element)
    {
        curElement.SetHighlight(false);
        curElement = element;
        curElement.SetHighlight(true);
    }
}
