/*
 * Plays back a recorded match. Play spawns one ReplayCharacter per recorded slot, colored like the
 * live player, then removes the live players, feathers and ghosts. Update then moves through the
 * StateData snapshots faster than real time, posing the models and turning each DeathEventData
 * into a feather on the match-end menu plus a feather burst. After the last snapshot, playback
 * loops from the first. SetCamera separately switches on this camera and applies the queued fade,
 * disable and enable lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayReplay : MonoBehaviour
{
    public GameObject ReplayCharacter;
    public GameObject FeatherPrefab;
    private GameManager GM;
    private ControllerManager CM;
    private int player_count;
    /// <summary>
    /// Divides the recorded poll interval to get the playback tick; with a 0.2 s poll this gives
    /// 0.04 s.
    /// </summary>
    private float playSpeed = 5.0F;
    /// <summary>
    /// Update reads rData only after this is true, so nothing touches the replay before Play has
    /// stored it.
    /// </summary>
    private bool isPlaying = false;


    private GameObject[] pModels;
    private ReplayData rData;
    private float recordFrequency;
    private float playFrequency; 
    private float stepTimer;

    public Material _black;
    public Material _white;
    
    public List<GameObject> toSetFade;
    public List<GameObject> toDisable;
    public List<GameObject> toEnable;

    private MatchEndMenu matchEnd;


    void Start()
    {
        toSetFade = new List<GameObject>();
        toEnable = new List<GameObject>();
        GM = GameManager.Instance;
        CM = GM.CM;
        matchEnd = MatchManager.Instance.match_end_cam.GetComponent<MatchEndMenu>();
    }

    public void SetCamera()
    {

        this.transform.parent.gameObject.GetComponent<CameraRotate>().enabled = true;
        gameObject.GetComponent<Camera>().enabled = true;

        foreach (GameObject go in toSetFade)
        {
            // Only objects with a Renderer get SetMaterials and then the AlphaSelfIllum shader;
            // others are logged and skipped.
            if (go.GetComponent<Renderer>())
            {
                go.GetComponent<Fade>().SetMaterials();
                go.GetComponent<Renderer>().material.shader = Shader.Find("AlphaSelfIllum");
            }
            else
            {
                Debug.Log("No Renderer on " + go.name);
            }
        }
        // Each list is cleared after use, so a second SetCamera call applies nothing again.
        toSetFade.Clear();

        foreach (var go in toDisable)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
        toDisable.Clear();

        foreach (var go in toEnable)
        {
            go.SetActive(true);
        }
        toEnable.Clear();
    }

    public void Play(ReplayData rData)
    {
        this.rData = rData;
        player_count = rData.PlayerCount;

        pModels = new GameObject[player_count];

        for (int i = 0; i < player_count; i++)
        {
            pModels[i] = Instantiate(ReplayCharacter, Vector3.zero, Quaternion.identity) as GameObject;

            // The color is read from the live player before the loop below destroys it; empty
            // slots keep the prefab's material.
            if (BelvaNo.Player.PlayerManager.Instance.playerObjects[i] != null)
            {
                Renderer playerRenderer = pModels[i].transform.Find("Cube").gameObject.GetComponent<Renderer>();
                CharacterControllerChambara replayCC = BelvaNo.Player.PlayerManager.Instance.playerObjects[i].GetComponent<CharacterControllerChambara>();
                playerRenderer.material = replayCC.myColor;
            }
            
        }

        recordFrequency = rData.PollFrequency;
        playFrequency = recordFrequency / playSpeed; 
        for (int i = 0; i < player_count; i++)
        {
            GameObject.Destroy(BelvaNo.Player.PlayerManager.Instance.playerObjects[i]);
        }

        GameObject[] go1 = GameObject.FindGameObjectsWithTag("Feather");
        foreach (GameObject feathergo in go1)
        {
            GameObject.Destroy(feathergo);
        }

        GameObject[] go2 = GameObject.FindGameObjectsWithTag("Ghost");
        foreach (GameObject ghostgo in go2)
        {
            GameObject.Destroy(ghostgo);
        }
        stepTimer = 0;
        isPlaying = true;
    }

    void Update()
    {
        if (isPlaying && step < rData.Count())
        {
            stepTimer += Time.deltaTime;
            
            // Each tick plays two snapshots and resets the timer, dropping any leftover time. At
            // 0.2 s per snapshot and a 0.04 s tick this runs at up to about ten times real speed,
            // and slower when frames are longer than the tick.
            if (stepTimer > playFrequency)
            {
                DoStep();
                // DoStep checks its own bound, so an odd snapshot count does not run past the end.
                DoStep();
                stepTimer = 0;
            }
        }
        else if (isPlaying && step >= rData.Count())
        {
            // Loops playback and clears feathers from the previous pass; the models keep their
            // last pose until the next tick.
            step = 0;
            stepTimer = 0;
            GameObject[] go1 = GameObject.FindGameObjectsWithTag("Feather");
            foreach (GameObject feathergo in go1)
            {
                GameObject.Destroy(feathergo);
            }
        }
    }

    private int step = 0;

    void DoStep()
    {
        if (step < rData.Count())
        {
            // get states for the relevant timeframe
            StateData sd = rData.Get(step);
            step++;

            // move fake characters
            for (int i = 0; i < player_count; i++)
            {
                GameObject go = pModels[i];
                // Dead or absent players were recorded at (1000,1000,1000), so their models are
                // moved there too.
                go.transform.position = sd.playerPosition[i];
                go.transform.rotation = sd.playerRotation[i];
            }

            // handle discrete events
            foreach (var e in sd.Events)
            {
                if (e.GetType() == typeof(DeathEventData))
                {
                    DeathEventData ded = (DeathEventData)e;
                    // Only killer indices 0 to 3 add a feather; for example, killerPlayer 2 calls
                    // AddFeather(2). Any other value adds none, but the burst still plays.
                    if (ded.killerPlayer == 0)
                        matchEnd.AddFeather(0);
                    if (ded.killerPlayer == 1)
                        matchEnd.AddFeather(1);
                    if (ded.killerPlayer == 2)
                        matchEnd.AddFeather(2);
                    if (ded.killerPlayer == 3)
                        matchEnd.AddFeather(3);
                    DoFeatherBurst(rData, ded);
                }
            }
        }
    }

    private void DoFeatherBurst(ReplayData rplData, DeathEventData dthData)
    {
        int fNum = 75;

        for (int i = 0; i < fNum; i++)
        {
            var go = (GameObject)Instantiate(FeatherPrefab, dthData.deathPos + new Vector3(0,.5f,0), Quaternion.identity);
            go.transform.GetChild(0).GetComponent<Renderer>().material = GM.GetComponent<ColorSwitcher>()._deadMaterial;
            go.GetComponent<FeatherScript>().ResetFeather();
        }
    }
}
