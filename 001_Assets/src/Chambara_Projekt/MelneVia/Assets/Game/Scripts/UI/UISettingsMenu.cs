/*
 * Holds the game's option values (feathers, three volume levels and whether each stage is included
 * in random picks), mirrors them into UI widgets and GameSettings, and persists them through Unity
 * PlayerPrefs. Start loads saved values only when the sentinel key holds 12, fills any
 * GameSettings entry that is not yet valid from the fields, pushes the fields into the widgets and
 * then saves. Widget callbacks update the fields immediately. UINavigationController's Activate
 * and Deactivate also call LoadPlayerPrefs and SetPlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISettingsMenu : MonoBehaviour {

    #region Hardcode Defaults
    [SerializeField]private bool feathers = true;//default feather setting

    [SerializeField]private bool isMusic = true;//default music mute setting
    [SerializeField]private bool isSFX = true;//default sfx mute setting

    /// <summary>
    /// Volume levels are kept in slider units. Both converters return their input unchanged, so 20
    /// here shows on the slider and is written to PlayerPrefs as 20.
    /// </summary>
    private float masterVolumeLevel = 20f;
    private float musicVolumeLevel = 20f;
    private float SFXVolumeLevel = 20f;
    #endregion

    #region Settings Ref

    /// <summary>
    /// These are the widgets whose displayed state InitializeSettings sets and whose colors
    /// SetColors sets.
    /// </summary>
    public UIToggle feathersToggle;
    public UISlider masterSlider, musicSlider, SFXSlider;

    public UIToggleGroup includeStageGroupToggle;
    /// <summary>
    /// There is one child per stage. Each child's stagePick holds the IncludeInRandom flag that is
    /// stored and loaded, so every child needs a non-null stagePick before Start.
    /// </summary>
    public 

        UIOnOffToggleGroupChild
        includeStage_Festival, 
        includeStage_Library, 
        includeStage_Mine, 
        includeStage_NeonCity, 
        includeStage_RadioTower,
        includeStage_Mansion, 
        includeStage_MonoHaGarden, 
        includeStage_Ruins,
        includeStage_ShippingYard

    ;

    private UINavigationController navigator;

    #endregion

    #region Material Color Titles

    private Material

        TitleMat1,
        TitleMat2,
        TitleMat3

    ;

    #endregion

    #region PlayerPrefs Keys

    const int hasSavedValue = 12; //just an int to represent that the game has been interracted with by the player and is able to save/load their preferences

    /// <summary>
    /// SetPlayerPrefs and LoadPlayerPrefs pair each stage key with its matching child, so a key and
    /// its child must be renamed or reordered together.
    /// </summary>
    private String
        kHasSavedToDisk = "kHasSavedToDisk",

        //Toggle States
        kFeathers = "kFeathers",

        //Audio Levels
        kMasterVolumeLevel = "kMasterVolumeLevel",
        kMusicVolumeLevel = "kMusicVolumeLevel",
        kSFXVolumeLevel = "kSFXVolumeLevel",

        kIncludeStage_Festival = "kIncludeStage_Festival",
        kIncludeStage_Library = "kIncludeStage_Library",
        kIncludeStage_Mine = "kIncludeStage_Mine",
        kIncludeStage_NeonCity = "kIncludeStage_NeonCity",
        kIncludeStage_RadioTower = "kIncludeStage_RadioTower",
        kIncludeStage_Mansion = "kIncludeStage_Mansion",
        kIncludeStage_MonoHaGarden = "kIncludeStage_MonoHaGarden",
        kIncludeStage_Ruins = "kIncludeStage_Ruins",
        kIncludeStage_ShippingYard = "kIncludeStage_ShippingYard"

    ;

    #endregion

    // Use this for initialization
    void Start () {


        // PlayerPrefs.GetInt returns 0 for an absent key. On a first run the check therefore
        // fails, and the serialized defaults stay in place.
        bool hasSaved = PlayerPrefs.GetInt(kHasSavedToDisk) == hasSavedValue ? true : false;

        if(hasSaved)
        {
            LoadPlayerPrefs();
        }

        #region Hardcoded Defaults

        // Each GameSettings entry is written only when IsValid reports it unset, so values already
        // present are kept. Booleans are stored as 1 or 0.
        if (!GameSettings.isFeathers.IsValid()) 
        {
            GameSettings.isFeathers.value = feathers ? 1 : 0;
        }

        if (!GameSettings.isMusic.IsValid()) 
        {
            GameSettings.isMusic.value = isMusic ? 1 : 0;
        }

        if (!GameSettings.isSFX.IsValid()) 
        {
            GameSettings.isSFX.value = isSFX ? 1 : 0;
        }



        // The music and SFX levels pass through audioToSlider, which returns them unchanged, so a
        // default of 20 is stored as 20.
        if (!GameSettings.musicVolumeLevel.IsValid())
        {
            GameSettings.musicVolumeLevel.value = audioToSlider(musicVolumeLevel);
        }

        if (!GameSettings.SFXVolumeLevel.IsValid())
        {
            GameSettings.SFXVolumeLevel.value = audioToSlider(SFXVolumeLevel);
        }

        #endregion

        // Widgets are set after loading so that they show the loaded or default values. Saving
        // last writes the sentinel, so the next Start takes the load path.
        InitializeSettings();

        SetPlayerPrefs();

    }
	

    private void InitializeSettings()
    {
        feathersToggle.SetToggle(feathers);

        masterSlider.SetSlider(audioToSlider(masterVolumeLevel));
        musicSlider.SetSlider(audioToSlider(musicVolumeLevel));
        SFXSlider.SetSlider(audioToSlider(SFXVolumeLevel));

        // The stage toggles read the flag from their own stagePick rather than from a field here,
        // so LoadPlayerPrefs must run first for them to show stored choices.
        includeStage_Festival   .SetToggle(includeStage_Festival   .stagePick.IncludeInRandom);
        includeStage_Library    .SetToggle(includeStage_Library    .stagePick.IncludeInRandom);
        includeStage_Mansion    .SetToggle(includeStage_Mansion    .stagePick.IncludeInRandom);
        includeStage_Mine       .SetToggle(includeStage_Mine       .stagePick.IncludeInRandom);
        includeStage_MonoHaGarden.SetToggle(includeStage_MonoHaGarden.stagePick.IncludeInRandom);
        includeStage_NeonCity   .SetToggle(includeStage_NeonCity   .stagePick.IncludeInRandom);
        includeStage_RadioTower .SetToggle(includeStage_RadioTower .stagePick.IncludeInRandom);
        includeStage_Ruins      .SetToggle(includeStage_Ruins      .stagePick.IncludeInRandom);
        includeStage_ShippingYard.SetToggle(includeStage_ShippingYard.stagePick.IncludeInRandom);

    }

    /// <summary>
    /// Forwards the same three colors to every widget. An element that uses
    /// UIChambaraElement.SetColors also has its highlight cleared.
    /// </summary>
    public void SetColors(Color textColor, Color backgroundColor, Color selectColor)
    {
        feathersToggle.SetColors(textColor, backgroundColor, selectColor);
        masterSlider.SetColors(textColor, backgroundColor, selectColor);
        musicSlider.SetColors(textColor, backgroundColor, selectColor);
        SFXSlider.SetColors(textColor, backgroundColor, selectColor);
        includeStageGroupToggle.SetColors(textColor, backgroundColor, selectColor);
        includeStage_Festival.SetColors(textColor, backgroundColor, selectColor);
        includeStage_Library.SetColors(textColor, backgroundColor, selectColor);
        includeStage_Mine.SetColors(textColor, backgroundColor, selectColor);
        includeStage_NeonCity.SetColors(textColor, backgroundColor, selectColor);
        includeStage_RadioTower.SetColors(textColor, backgroundColor, selectColor);
        includeStage_Mansion.SetColors(textColor, backgroundColor, selectColor);
        includeStage_MonoHaGarden.SetColors(textColor, backgroundColor, selectColor);
        includeStage_Ruins.SetColors(textColor, backgroundColor, selectColor);
        includeStage_ShippingYard.SetColors(textColor, backgroundColor, selectColor);
    }

    /// <summary>
    /// Booleans are written as 1 or 0. The sentinel is written after all the values, and
    /// PlayerPrefs.Save then flushes everything to disk.
    /// </summary>
    public void SetPlayerPrefs()
    {
        PlayerPrefs.SetInt(kFeathers, feathers ? 1 : 0);

        PlayerPrefs.SetFloat(kMasterVolumeLevel, masterVolumeLevel);
        PlayerPrefs.SetFloat(kMusicVolumeLevel,  musicVolumeLevel );
        PlayerPrefs.SetFloat(kSFXVolumeLevel,    SFXVolumeLevel   );

        PlayerPrefs.SetInt(kIncludeStage_Festival   , includeStage_Festival   .stagePick.IncludeInRandom ? 1 : 0);
        PlayerPrefs.SetInt(kIncludeStage_Library    , includeStage_Library    .stagePick.IncludeInRandom ? 1 : 0);
        PlayerPrefs.SetInt(kIncludeStage_Mansion    , includeStage_Mansion    .stagePick.IncludeInRandom ? 1 : 0);
        PlayerPrefs.SetInt(kIncludeStage_Mine       , includeStage_Mine       .stagePick.IncludeInRandom ? 1 : 0);
        PlayerPrefs.SetInt(kIncludeStage_MonoHaGarden, includeStage_MonoHaGarden.stagePick.IncludeInRandom ? 1 : 0);
        PlayerPrefs.SetInt(kIncludeStage_NeonCity   , includeStage_NeonCity   .stagePick.IncludeInRandom ? 1 : 0);
        PlayerPrefs.SetInt(kIncludeStage_RadioTower , includeStage_RadioTower .stagePick.IncludeInRandom ? 1 : 0);
        PlayerPrefs.SetInt(kIncludeStage_Ruins      , includeStage_Ruins      .stagePick.IncludeInRandom ? 1 : 0);
        PlayerPrefs.SetInt(kIncludeStage_ShippingYard, includeStage_ShippingYard.stagePick.IncludeInRandom ? 1 : 0);


        PlayerPrefs.SetInt(kHasSavedToDisk, hasSavedValue);
        PlayerPrefs.Save();
    }
    
    public void LoadPlayerPrefs()
    {
        // Missing keys read as 0, so feathers becomes false, the volumes become 0 and every stage
        // is left out of the random pick. isMusic and isSFX are not read here and keep their
        // serialized values.
        feathers = PlayerPrefs.GetInt(kFeathers) == 1;

        masterVolumeLevel = PlayerPrefs.GetFloat(kMasterVolumeLevel);
        musicVolumeLevel = PlayerPrefs.GetFloat(kMusicVolumeLevel);
        SFXVolumeLevel = PlayerPrefs.GetFloat(kSFXVolumeLevel);

        includeStage_Festival   .stagePick.IncludeInRandom = PlayerPrefs.GetInt(kIncludeStage_Festival   ) == 1;
        includeStage_Library    .stagePick.IncludeInRandom = PlayerPrefs.GetInt(kIncludeStage_Library    ) == 1;
        includeStage_Mansion    .stagePick.IncludeInRandom = PlayerPrefs.GetInt(kIncludeStage_Mansion    ) == 1;
        includeStage_Mine       .stagePick.IncludeInRandom = PlayerPrefs.GetInt(kIncludeStage_Mine       ) == 1;
        includeStage_MonoHaGarden.stagePick.IncludeInRandom = PlayerPrefs.GetInt(kIncludeStage_MonoHaGarden) == 1;
        includeStage_NeonCity   .stagePick.IncludeInRandom = PlayerPrefs.GetInt(kIncludeStage_NeonCity   ) == 1;
        includeStage_RadioTower .stagePick.IncludeInRandom = PlayerPrefs.GetInt(kIncludeStage_RadioTower ) == 1;
        includeStage_Ruins      .stagePick.IncludeInRandom = PlayerPrefs.GetInt(kIncludeStage_Ruins      ) == 1;
        includeStage_ShippingYard.stagePick.IncludeInRandom = PlayerPrefs.GetInt(kIncludeStage_ShippingYard) == 1;
    }

    /// <summary>
    /// Takes the Unity Toggle and updates both the field that SetPlayerPrefs persists and
    /// GameSettings.isFeathers. For example, turning it on gives feathers true and a value of 1.
    /// </summary>
    public void setFeathers(Toggle toggle)
    {
        feathers = toggle.isOn;

        GameSettings.isFeathers.value = feathers ? 1 : 0;
    }

    /// <summary>
    /// Stores the converted slider value for the next save and sends it to the audio engine as the
    /// Vol_Master RTPC. The music and SFX setters do the same with Vol_MX and Vol_SFX.
    /// </summary>
    public void setMasterVol(Slider slider)
    {
        masterVolumeLevel = sliderToAudio(slider.value);

        AudioManager.SetRTPCValue("Vol_Master", masterVolumeLevel);
    }

    public void setMusicVol(Slider slider)
    {
        musicVolumeLevel = sliderToAudio(slider.value);
        
        AudioManager.SetRTPCValue("Vol_MX", musicVolumeLevel );
    }

    public void setSFXVol(Slider slider)
    {
        SFXVolumeLevel = sliderToAudio(slider.value);
        
        AudioManager.SetRTPCValue("Vol_SFX", SFXVolumeLevel );
    }


    /// <summary>
    /// Both converters return their input, so a stored 20 shows as slider 20, and a slider at 35 is
    /// saved as 35.
    /// </summary>
    private float audioToSlider(float audioVal)
    {
        return audioVal;
    }

    private float sliderToAudio(float sliderVal)
    {
        return sliderVal;
    }

}
