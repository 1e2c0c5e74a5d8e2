/*
 * Stores inspector-set colors, scene, stage and game-type names, player count and name box width;
 * Start and Update do nothing.
 */
using UnityEngine;

public class MenuStageManager : MonoBehaviour {

    public Color LevelColor1;
    public Color LevelColor2;
    public Color LevelColor3;
    public Color MenuBackgroundColor; //color of the borders
    public string SceneName;
    public string StageName;
    public string GameType;
    public int numberOfPlayers;
    
    public float nameBoxWidth;

    void Start() {
    }

    void Update()
    {

    }
        
}
