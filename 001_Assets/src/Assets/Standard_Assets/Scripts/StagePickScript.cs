/*
 * Animates one stage-select entry and colors its models and the menu title materials from the
 * colorPicks list. Non-tour stages shrink away when outside x ±6.875. When selected they move down
 * or up depending on inStageSelect and fade the menu's title materials and the StageLogo text
 * toward the current pick. When not selected they repaint their own models and settle back. Tour
 * stages only spin or scale. curStageColorPick is changed by UpdateColorPick, SetCurColor and
 * GetRandomColorPick, and RandomChange edits the current pick's third color at most once per
 * second.
 */
using UnityEngine;

public class StagePickScript : MonoBehaviour
{
    public string SceneName;
    public GameObject[] models;
    public bool tourStage = false;
    public ColorPair[] colorPicks;
    private const float COLOR_SPEED = 10f;
    private int curStageColorPick = 0;
    private MainMenuController menu;
    private TextMesh StageLogo;

    public bool selected = false;
    public bool flipped = false;
    public bool inStageSelect = true;
    private Vector3 startSize;
    private bool readyRandom = true;
    public bool IncludeInRandom = true;

    void Start()
    {
        startSize = this.transform.localScale;
        for (int i = 0; i < models.Length; ++i)
        {
            ////Make sure material is unique to this object (in case we have more than one copy)
            Renderer rendtemp = models[i].GetComponent<Renderer>();
            if (rendtemp != null)
            {
                for (int x = 0; x < rendtemp.materials.Length; ++x)
                {
                    rendtemp.materials[x] = rendtemp.materials[x];
                }
            }
        }
        // Needs a MainMenuController on Camera.main and an object named StageLogo with a TextMesh.
        menu = Camera.main.gameObject.GetComponent<MainMenuController>();
        StageLogo = GameObject.Find("StageLogo").transform.GetComponent<TextMesh>();
    }

    void Update()
    {
        //if it is not a tour stage
        if (!tourStage)
        {

            if (this.transform.position.x > 6.875 || this.transform.position.x < -6.875) //easiest way to reset size
            {
                this.transform.localScale = Vector3.Lerp(this.transform.localScale, new Vector3(0.00f, 0.00f, 0.00f), Time.deltaTime * 8.0f);
            }
            else
            {
                this.transform.localScale = Vector3.Lerp(this.transform.localScale, startSize, Time.deltaTime * 8.0f);
            }


            //only change scale after it's been scrolled over to prevent ugly animations
            if (selected)
            {
                // This sets the scale again after the position-based step above, so both pull on
                // it in the same frame.
                if (inStageSelect) //go to bottom of screen
                {
                    this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, new Vector3(this.transform.localPosition.x, -9f, 2f), Time.deltaTime * 8.0f);
                    this.transform.Rotate(new Vector3(0, -Time.deltaTime * 50, 0));
                    this.transform.localScale = Vector3.Lerp(this.transform.localScale, new Vector3(0.7f, 0.7f, 0.7f), Time.deltaTime * 8.0f);
                }
                else //go to top of screen
                {
                    this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, new Vector3(this.transform.localPosition.x, 0f, 0f), Time.deltaTime * 8.0f);
                    this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(0f, 0f, 0f), Time.deltaTime * 8.0f);
                    this.transform.localScale = Vector3.Lerp(this.transform.localScale, startSize, Time.deltaTime * 8.0f);
                }

                // flipped swaps which of TitleMat1 and TitleMat2 gets the dark color and which
                // gets the light one.
                if (!flipped)
                {
                    menu.TitleMat1.color = Color.Lerp(menu.TitleMat1.color, colorPicks[curStageColorPick]._dark, Time.deltaTime * COLOR_SPEED);
                    menu.TitleMat2.color = Color.Lerp(menu.TitleMat2.color, colorPicks[curStageColorPick]._light, Time.deltaTime * COLOR_SPEED);
                }
                else
                {
                    menu.TitleMat1.color = Color.Lerp(menu.TitleMat1.color, colorPicks[curStageColorPick]._light, Time.deltaTime * COLOR_SPEED);
                    menu.TitleMat2.color = Color.Lerp(menu.TitleMat2.color, colorPicks[curStageColorPick]._dark, Time.deltaTime * COLOR_SPEED);
                }

                menu.TitleMat3.color = Color.Lerp(menu.TitleMat3.color, colorPicks[curStageColorPick]._third, Time.deltaTime * 5f); //decreased from 10 to make it kinda independent

                StageLogo.color = Color.Lerp(StageLogo.color, colorPicks[curStageColorPick]._third, Time.deltaTime * COLOR_SPEED);
            }
            else
            {
                // Repaints this entry's own models every frame while unselected, so any change to
                // the pick appears here without an extra call.
                UpdateColors();

                this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, new Vector3(this.transform.localPosition.x, 0f, 0f), Time.deltaTime * 8.0f);
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(0f, 0f, 0f), Time.deltaTime * 8.0f);
                this.transform.localScale = Vector3.Lerp(this.transform.localScale, startSize, Time.deltaTime * 8.0f);
            }
        }
        //Changes in this section reset stage choosers to start positions, while above keeps them on the screen.
        else
        {
            if (selected)
            {
                //hacky way to make it spinny
                this.transform.Rotate(new Vector3(0, -Time.deltaTime * 50, 0));

                this.transform.localScale = Vector3.Lerp(this.transform.localScale, Vector3.one * 1.2f, Time.deltaTime * 8.0f);
            }
            else
            {
                this.transform.localScale = Vector3.Lerp(this.transform.localScale, Vector3.one * 0.75f, Time.deltaTime * 8.0f);
                this.transform.localRotation = Quaternion.Lerp(this.transform.localRotation, Quaternion.Euler(0, 180, 0), Time.deltaTime * 8f);
            }
        }

    }

    /// <summary>
    /// The wrap checks only for exactly Length and -1, so scroll_dir is expected to be +1 or -1.
    /// Example: with 4 picks, index 3 plus 1 gives 0.
    /// </summary>
    public ColorPair UpdateColorPick(int scroll_dir)
    {
        curStageColorPick += scroll_dir;

        if (curStageColorPick == colorPicks.Length) //if final then restart from beginning
        {
            curStageColorPick = 0;
        }
        else if (curStageColorPick == -1)
        { //if attempting to move passed beginning, then keep at the end of colorPicks
            curStageColorPick = colorPicks.Length - 1;
        }

        UpdateColors();

        return GetCurColorPick();
    }

    public ColorPair GetCurColorPick()
    {
        return (colorPicks[curStageColorPick]);
    }

    public ColorPair GetRandomColorPick()
    {
        // The integer Range excludes its upper bound, so the result is always a valid index when
        // colorPicks is not empty.
        curStageColorPick = Random.Range(0, colorPicks.Length);
        return GetCurColorPick();
    }

    public ColorPair GetColorPick(int index)
    {
        return (colorPicks[index]);
    }

    public int GetColorIndex()
    {
        return curStageColorPick;
    }

    /// <summary>
    /// No bounds check; curColor must be a valid index into colorPicks.
    /// </summary>
    public void SetCurColor(int curColor)
    {
        curStageColorPick = curColor;
    }

    private void UpdateColors()
    {
        for (int i = 0; i < models.Length; ++i)
        {
            Renderer rend = models[i].GetComponent<Renderer>();
            if (rend != null)
            {
                for (int x = 0; x < rend.materials.Length; ++x)
                {
                    // Contains matches names that carry a suffix, such as the one Unity adds to
                    // instantiated materials.
                    if (rend.materials[x].name.Contains("TitleMat1"))
                    {
                        if (flipped)
                            rend.materials[x].color = colorPicks[curStageColorPick]._light;
                        else
                            rend.materials[x].color = colorPicks[curStageColorPick]._dark;
                    }
                    else if (rend.materials[x].name.Contains("TitleMat2"))
                    {
                        if (!flipped)
                            rend.materials[x].color = colorPicks[curStageColorPick]._light;
                        else
                            rend.materials[x].color = colorPicks[curStageColorPick]._dark;
                    }
                    else
                    {
                        // Every other material, Sky included, gets the third color. That is why
                        // RandomChange also writes its color back into the pick.
                        rend.materials[x].color = colorPicks[curStageColorPick]._third;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gated by readyRandom, and the Invoke call re-opens the gate after one second. resetRandom is
    /// called by name, so renaming it stops the gate from reopening.
    /// </summary>
    public void RandomChange(Color color) //right now just adds some variance to the third color of background
    {
        if (readyRandom)
        {
            readyRandom = false;
            Invoke("resetRandom", 1f);

            for (int i = 0; i < models.Length; ++i)
            {
                Renderer rend = models[i].GetComponent<Renderer>();
                if (rend != null)
                {
                    for (int x = 0; x < rend.materials.Length; ++x)
                    {
                        if (rend.materials[x].name.Contains("Sky"))
                        {
                            // If the requested color matches the current third color, a fixed
                            // color is used instead, so the call always changes something.
                            if (colorPicks[curStageColorPick]._third == color)
                            {
                                color = new Color(0.45490196f, 0.13333334f, 0.8235294f);
                            }

                            rend.materials[x].color = color;
                            // Saved into the pick so that later UpdateColors calls keep the new
                            // sky color.
                            colorPicks[curStageColorPick]._third = color;
                        }

                    }
                }
            }
        }
    }

    void resetRandom()
    {
        readyRandom = true;
    }
}
