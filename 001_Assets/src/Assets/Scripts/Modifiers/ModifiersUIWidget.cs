/*
 * Runs one player's modifier picker: three lists of option objects (plumage, sword, feather burst)
 * with one option shown per list, and an arrow marker that eases to the list being edited. A
 * caller drives it by calling WidgetUpdate each frame. Vertical stick input calls CycleModType to
 * pick the list. Horizontal input calls CycleMod, which hides the old option, shows the new one
 * and rebuilds the Modifier through updateModifiers. activeMod keeps one index per list in the
 * order plumage, sword, feather burst, and activeIndex says which entry horizontal input changes.
 * Action1 marks the player ready, Action2 or a lost pad sets forceOut, and getMod returns the
 * result.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModifiersUIWidget : MonoBehaviour {

    public List<GameObject> PlumageList;
    public List<GameObject> FeatherList;
    public List<GameObject> SwordList;
    public GameObject ActiveArrows;
    public ControllerManager CM;
    /// <summary>
    /// A negative value means no player is assigned, and WidgetUpdate returns at once.
    /// </summary>
    public int playerID = -1;
    public bool isReady = false;
    /// <summary>
    /// Set by Action2 or by a disconnected pad; nothing in this class clears it again.
    /// </summary>
    public bool forceOut = false;
    
    /// <summary>
    /// Holds a reference to one of the three lists. CycleModType compares against them with
    /// List.Equals, which for List&lt;T&gt; is a reference comparison.
    /// </summary>
    List<GameObject> ActiveList;
    /// <summary>
    /// Chosen option index per list: [0] plumage, [1] sword, [2] feather burst. updateModifiers
    /// reads the same layout.
    /// </summary>
    int[] activeMod = new int[3];
    int activeIndex = 0;
    Modifiers.Modifier modifier = new Modifiers.Modifier(Modifiers.Plumage.Default, Modifiers.FeatherBurst.Default, Modifiers.Sword.Default);
    /// <summary>
    /// World y that ActiveArrows eases toward. It is set to the y of element 0 of the newly active
    /// list.
    /// </summary>
    float lerpTarget;
    
	/// <summary>
	/// Starts on the plumage list with the arrows' target at their current height. With activeMod
	/// all zero, updateModifiers yields all Default values.
	/// </summary>
	void Start () {
        ActiveList = PlumageList;
        lerpTarget = ActiveArrows.transform.position.y;
        updateModifiers();
	}

    /// <summary>
    /// Steps through the lists. Up goes Plumage to Feather to Sword to Plumage, and down goes the
    /// reverse way. activeIndex must follow the activeMod layout, so Feather is 2 and Sword is 1.
    /// If ActiveList matches none of the lists, nothing changes.
    /// </summary>
    public void CycleModType(bool up)
    {
        if (ActiveList.Equals(PlumageList)) //plumage is active list, move to feathers
        {
            ActiveList = (up == true) ? FeatherList : SwordList;
            activeIndex = (up == true) ? 2 : 1;

            lerpTarget = (up == true) ? FeatherList[0].transform.position.y : SwordList[0].transform.position.y;
        }

        else if (ActiveList.Equals(FeatherList)) //feathers is list
        {
            ActiveList = (up == true) ? SwordList : PlumageList;
            activeIndex = (up == true) ? 1 : 0;

            lerpTarget = (up == true) ? SwordList[0].transform.position.y : PlumageList[0].transform.position.y;
        }

        else if (ActiveList.Equals(SwordList))
        {
            ActiveList = (up == true) ? PlumageList : FeatherList;
            activeIndex = (up == true) ? 0 : 2;

            lerpTarget = (up == true) ? PlumageList[0].transform.position.y : FeatherList[0].transform.position.y;
        }

        
    }

    /// <summary>
    /// Hides the current option first, then steps the index with wraparound, then shows the new
    /// one. For example, with 11 options, moving right from 10 gives 0 and moving left from 0 gives
    /// 10.
    /// </summary>
    public void CycleMod(bool left)
    {
        ActiveList[activeMod[activeIndex]].SetActive(false);       
        if (left)
        {
            if (activeMod[activeIndex] > 0)
                activeMod[activeIndex]--;
            else
                activeMod[activeIndex] = ActiveList.Count - 1;
        }
        else
        {
            if (activeMod[activeIndex] < ActiveList.Count - 1)
                activeMod[activeIndex]++;
            else
                activeMod[activeIndex] = 0;
        }
        ActiveList[activeMod[activeIndex]].SetActive(true);
        updateModifiers();
    }

    public Modifiers.Modifier getMod()
    {
        return modifier;
    }

    /// <summary>
    /// Meant to be called once per frame. Input is read only for a connected pad with a valid
    /// playerID, and the arrow animation runs in every state after those checks.
    /// </summary>
    public void WidgetUpdate()
    {
        if (playerID < 0)
            return;
        
        if (!CM.PadIsConnected(playerID))
        {
            forceOut = true;
            return;
        }
        
        if (CM.GetDeviceByStickID(playerID).GetKeyDown(ChambaraInput.InputType.Action1))
        {
            // The confirm sound plays only when the player changes to ready, not on repeated
            // presses.
            if (!isReady)
                AudioManager.PostEvent("Play_ui_mm_mods_confirm", this.gameObject);

            isReady = true;
        }

        if (CM.GetDeviceByStickID(playerID).GetKeyDown(ChambaraInput.InputType.Action2))
        {
            if (isReady) { isReady = false; }

            forceOut = true;
        }


        // Options can be changed only while the player is not ready. When ready, the arrows shrink
        // to nothing instead.
        if (!isReady)
        {
            // While ArrowL's scale differs from one by more than 0.01, both arrows ease toward
            // 0.75.
            if (Vector3.Distance(ActiveArrows.transform.FindChild("ArrowL").localScale, Vector3.one) > 0.01f) //scale down size of arrows
            {
                ActiveArrows.transform.FindChild("ArrowL").localScale = Vector3.Lerp(ActiveArrows.transform.FindChild("ArrowL").localScale, new Vector3(0.75f, 0.75f, 0.75f), Time.deltaTime * 10f);
                ActiveArrows.transform.FindChild("ArrowR").localScale = Vector3.Lerp(ActiveArrows.transform.FindChild("ArrowR").localScale, new Vector3(0.75f, 0.75f, 0.75f), Time.deltaTime * 10f); ;
            }

            if (CM.GetDeviceByStickID(playerID).IsAxisFired(ChambaraInput.InputType.HorizontalLeftNoVert))
            {
                CycleMod(true);
                AudioManager.PostEvent("Play_ui_mm_mods_scroll_horizontal", this.gameObject);
            }

            if (CM.GetDeviceByStickID(playerID).IsAxisFired(ChambaraInput.InputType.HorizontalRightNoVert))
            {
                CycleMod(false);
                AudioManager.PostEvent("Play_ui_mm_mods_scroll_horizontal", this.gameObject);
            }

            if (CM.GetDeviceByStickID(playerID).IsAxisFired(ChambaraInput.InputType.VerticalDownNoHorz))
            {
                CycleModType(false);
                AudioManager.PostEvent("Play_ui_mm_mods_scroll_vertical", this.gameObject);
            }

            if (CM.GetDeviceByStickID(playerID).IsAxisFired(ChambaraInput.InputType.VerticalUpNoHorz))
            {
                CycleModType(true);
                AudioManager.PostEvent("Play_ui_mm_mods_scroll_vertical", this.gameObject);
            }

            // The arrows close 4 × deltaTime of the remaining gap per frame. At 60 fps that is
            // about 6.7%.
            if (Mathf.Abs(ActiveArrows.transform.position.y - lerpTarget) > 0.01f)
            {
                ActiveArrows.transform.position = Vector3.Lerp(ActiveArrows.transform.position, new Vector3(ActiveArrows.transform.position.x, lerpTarget, ActiveArrows.transform.position.z), Time.deltaTime * 4f);
            }
        }

        else
        {
            ActiveArrows.transform.FindChild("ArrowL").localScale = Vector3.Lerp(ActiveArrows.transform.FindChild("ArrowL").localScale, Vector3.zero, Time.deltaTime * 10f);
            ActiveArrows.transform.FindChild("ArrowR").localScale = Vector3.Lerp(ActiveArrows.transform.FindChild("ArrowR").localScale, Vector3.zero, Time.deltaTime * 10f); ;
        }

        // Makes the arrows pulse sideways. ArrowL's local z target swings between -1.0625 and
        // -0.9375, and ArrowR mirrors it between 0.9375 and 1.0625.
        ActiveArrows.transform.FindChild("ArrowL").localPosition = Vector3.Lerp(ActiveArrows.transform.FindChild("ArrowL").localPosition, new Vector3(0, 0, -1 - Mathf.Sin(Time.time * 4) / 16.0f), Time.deltaTime * 8);
        ActiveArrows.transform.FindChild("ArrowR").localPosition = Vector3.Lerp(ActiveArrows.transform.FindChild("ArrowR").localPosition, new Vector3(0, 0, 1 + Mathf.Sin(Time.time * 4) / 16.0f), Time.deltaTime * 8);
     
    }

    /// <summary>
    /// Maps each index to its enum value. Plumage and sword have cases 0 to 10 and feather burst 0
    /// to 8. Any index outside those cases, for example from a longer option list, falls back to
    /// Default.
    /// </summary>
    void updateModifiers()
    {
        switch (activeMod[0])
        {

            case 0:
                modifier.plumage = Modifiers.Plumage.Default;
                break;

            case 1:
                modifier.plumage = Modifiers.Plumage.GradHat;
                break;

            case 2:
                modifier.plumage = Modifiers.Plumage.Tophat;
                break;

            case 3:
                modifier.plumage = Modifiers.Plumage.Halo;
                break;

            case 4:
                modifier.plumage = Modifiers.Plumage.Crown;
                break;

            case 5:
                modifier.plumage = Modifiers.Plumage.BambooHat;
                break;

            case 6:
                modifier.plumage = Modifiers.Plumage.VikingHelm;
                break;

            case 7:
                modifier.plumage = Modifiers.Plumage.PotHat;
                break;

            case 8:
                modifier.plumage = Modifiers.Plumage.CakeHat;
                break;

            case 9:
                modifier.plumage = Modifiers.Plumage.CuteHat;
                break;

            case 10:
                modifier.plumage = Modifiers.Plumage.Bow;
                break;

            default:
                modifier.plumage = Modifiers.Plumage.Default;
                break;
        }

        switch (activeMod[1])
        {
            case 0:
                modifier.sword = Modifiers.Sword.Default;
                break;

            case 1:
                modifier.sword = Modifiers.Sword.Swimitar;
                break;

            case 2:
                modifier.sword = Modifiers.Sword.Warfan;
                break;

            case 3:
                modifier.sword = Modifiers.Sword.Cane;
                break;

            case 4:
                modifier.sword = Modifiers.Sword.Staff;
                break;

            case 5:
                modifier.sword = Modifiers.Sword.Guitar;
                break;

            case 6:
                modifier.sword = Modifiers.Sword.Umbrella;
                break;

            case 7:
                modifier.sword = Modifiers.Sword.Flower;
                break;

            case 8:
                modifier.sword = Modifiers.Sword.Leek;
                break;

            case 9:
                modifier.sword = Modifiers.Sword.Paper;
                break;

            case 10:
                modifier.sword = Modifiers.Sword.Stick;
                break;

            default:
                modifier.sword = Modifiers.Sword.Default;
                break;
        }

        switch (activeMod[2])
        {
            case 0:
                modifier.featherBurst = Modifiers.FeatherBurst.Default;
                break;

            case 1:
                modifier.featherBurst = Modifiers.FeatherBurst.Hearts;
                break;

            case 2:
                modifier.featherBurst = Modifiers.FeatherBurst.Leaf;
                break;

            case 3:
                modifier.featherBurst = Modifiers.FeatherBurst.Star;
                break;

            case 4:
                modifier.featherBurst = Modifiers.FeatherBurst.Ghale;
                break;

            case 5:
                modifier.featherBurst = Modifiers.FeatherBurst.Numbers;
                break;

            case 6:
                modifier.featherBurst = Modifiers.FeatherBurst.Blossom;
                break;

            case 7:
                modifier.featherBurst = Modifiers.FeatherBurst.Bell;
                break;

            case 8:
                modifier.featherBurst = Modifiers.FeatherBurst.Feet;
                break;

            default:
                modifier.featherBurst = Modifiers.FeatherBurst.Default;
                break;
        }
    }
}
