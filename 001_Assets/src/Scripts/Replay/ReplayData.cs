/*
 * Holds one match recording: an ordered list of StateData snapshots taken every pollFrequency
 * seconds, plus PlayerData for each slot. The tracker appends snapshots with Add, and PlayReplay
 * reads them back by index with Get and Count. Each StateData carries the slots' positions and
 * rotations and untyped events such as DeathEventData.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReplayData
{
    private List<StateData> rData;
    private float pollFrequency;
    private int player_count;
    private PlayerData[] pData;

    public ReplayData(float pFreq, int pCount)
    {
        rData = new List<StateData>();
        // A three-player match is stored with four slots, matching the four-length arrays the
        // tracker records for three players.
        if(pCount == 3)
        {
            pCount = 4;
        }
        pData = new PlayerData[pCount];
        pollFrequency = pFreq;
        player_count = pCount;
    }

    public float PollFrequency
    {
        get
        {
            return pollFrequency;
        }
    }

    public int PlayerCount
    {
        get
        {
            return player_count;
        }
    }

    public void SetUpPlayerData(GameObject[] players)
    {
        SetUpPlayerData(players, -1);
    }

    public void SetUpPlayerData(GameObject[] players, int ignoreplayer)
    {
        
        for (int i = 0; i < players.Length; i++)
        {
            // The skipped slot stays null; an empty player object still gets a blank PlayerData
            // with zero numbers and no material.
            if (ignoreplayer != i)
            {
                PlayerData pData = new PlayerData();
                if (players[i] != null)
                {
                    CharacterControllerChambara cc = players[i].GetComponent<CharacterControllerChambara>();
                    // Stored one-based: an ID of 0 becomes PlayerNumber 1.
                    pData.PlayerNumber = cc.playerInfo.ID + 1;
                    pData.TeamNumber = cc.PlayerTeam;
                    pData.myColor = cc.myColor;
                }
                this.pData[i] = pData;
            }
        }
    }

    public int Count()
    {
        return rData.Count;
    }

    public void Add(StateData SD)
    {
        rData.Add(SD);
    }

    public StateData Get(int index)
    {
        return rData[index];
    }

    public PlayerData GetPlayer(int i)
    {
        return pData[i];
    }
}

public class StateData
{
    public Vector3[] playerPosition;
    public Quaternion[] playerRotation;
    public float timeSinceLevelLoad;   

    /// <summary>
    /// Typed only as object, so readers compare GetType to tell event kinds apart.
    /// </summary>
    public List<object> Events;

    public StateData()
    {
        Events = new List<object>();
    }

    public void AddEvent(object e)
    {
        Events.Add(e);
    }
}

public class PlayerData
{
    public int PlayerNumber;
    public int TeamNumber;
    public Material myColor;
}

public class DeathEventData
{

    public int deadPlayer;
    public int killerPlayer;
    public Vector3 deathPos;
}
