/*
 * Records the running match into a ReplayData. While the MatchManager on the same object has not
 * flagged match end, Update takes a snapshot each time more than pollFrequency seconds have
 * passed, and player info is captured just before the first one. Events passed to AddEvent wait in
 * a queue and are attached to the next snapshot. CreateFinalStatePoint lets a caller record one
 * more snapshot after polling has stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReplayTracker : MonoBehaviour
{
    public float pollFrequency = .2F;

    private ReplayData data;
    private MatchManager MM;

    // events from the current frame
    private List<object> queuedEvents;

    private float pollTimer;

    /// <summary>
    /// -1 means no slot is skipped when player data is captured.
    /// </summary>
    private int ignoreplayer = -1;

    public ReplayData RData
    {
        get
        {
            return data;
        }
    }

	// Use this for initialization
	void Start ()
    {
        MM = gameObject.GetComponent<MatchManager>();
        data = new ReplayData(pollFrequency, MM.player_count);
        queuedEvents = new List<object>();
	}

    // Update is called once per frame
    void Update()
    {
        if (!MM.matchEnd) //set up a flag so we don't do extra replay polls after the match has ended
        {
            pollTimer += Time.deltaTime;
            if (pollTimer > pollFrequency)
            {
                // Player data is captured only once, while the record is still empty.
                if (data.Count() <= 0 && MM != null)
                {                    
                    if(ignoreplayer == -1)
                        data.SetUpPlayerData(BelvaNo.Player.PlayerManager.Instance.playerObjects);
                    else
                        data.SetUpPlayerData(BelvaNo.Player.PlayerManager.Instance.playerObjects, ignoreplayer);
                }
                CreateStatePoint();
                pollTimer = 0;
            }
        }
    }

    private void CreateStatePoint()
    {
        StateData sd = new StateData();

        // cc's
        Vector3[] pos;
        Quaternion[] rot;

        // Three players get four-length arrays to match ReplayData's four slots; the fourth entry
        // keeps its default value.
        if(MM.player_count == 3)
        {
            pos = new Vector3[4];
            rot = new Quaternion[4];
        }
        else
        {
            pos = new Vector3[MM.player_count];
            rot = new Quaternion[MM.player_count];
        }
        for (int i = 0; i < MM.player_count; i++)
        {
            GameObject[] pobj = BelvaNo.Player.PlayerManager.Instance.playerObjects;
            if (pobj[i] != null && pobj[i].GetComponent<CharacterControllerChambara>().isAlive)
            {
                pos[i] = pobj[i].transform.position;
                rot[i] = pobj[i].transform.rotation;
            }
            else {
                // Missing or dead players are placed at (1000,1000,1000) with no rotation, so
                // their replay models sit far away.
                pos[i] = new Vector3(1000, 1000, 1000);
                rot[i] = Quaternion.identity;
            }
        }
        sd.playerPosition = pos;
        sd.playerRotation = rot;
        sd.timeSinceLevelLoad = Time.timeSinceLevelLoad;

        // add events
        foreach (var e in queuedEvents)
        {
            sd.Events.Add(e);
        }
        // Clearing right after copying puts each queued event in exactly one snapshot.
        queuedEvents.Clear();

        // add to records
        data.Add(sd);
    }

    public void AddEvent(object e)
    {
        queuedEvents.Add(e);
    }

    public void CreateFinalStatePoint()
    {
        CreateStatePoint();
    }
}
