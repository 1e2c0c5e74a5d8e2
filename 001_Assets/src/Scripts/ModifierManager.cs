/*
 * Applies a player's cosmetic modifier (a hat, a pair of feather-burst particle prefabs and a
 * sword) by loading prefabs from Resources at fixed paths. SetModifier is the entry point: it
 * stores the given modifier, or a default one when none is given, and then SetUp records the
 * player info, looks up the character controller and runs the plumage, feather and sword updates
 * in that order before asking the controller to set colors. Each update works in two modes. With a
 * CharacterControllerChambara on the same object, results go to the controller; without one, they
 * are kept here and put on the player's model layer directly.
 */
using UnityEngine;

public class ModifierManager : MonoBehaviour
{
    //put plumage gameobjects and burst particle prefabs here!

    public GameObject myPlumage;
    public GameObject myFeatherBurst;
    public GameObject myFeatherBurstFast;
    public GameObject mySwordFP;
    public GameObject mySwordWorld;
    public GameObject originalPlumage;
    public GameObject originalFeatherBurstPrefab;
    public GameObject originalFeatherBurstFastPrefab;
    public GameObject originalSwordFP;
    public GameObject originalSwordWorld;
    public GameObject graduatePlumage;
    public GameObject oldSwordFP;
    public GameObject oldSwordWorld;

    private CharacterControllerChambara cc;
    /// <summary>
    /// Hats are parented under this transform. It must be assigned in the inspector, since
    /// UpdatePlumage dereferences it for every plumage value.
    /// </summary>
    [SerializeField]
    private GameObject hatParent;

    /// <summary>
    /// Parents for the sword instances: the first-person parent is used only when a controller is
    /// present, and the world parent on every UpdateSwords call.
    /// </summary>
    public GameObject fpSwordParent;
    public GameObject worldSwordParent;

    //our saved modifier
    public Modifiers.Modifier myModifier;

    /// <summary>
    /// Set in SetUp before any update runs. AddToClothes and AddWorldSword build a layer name from
    /// its ID, so they need SetModifier to have run first.
    /// </summary>
    private BelvaNo.Player.PlayerInfo playerInfo;

    private void Start()
    {
        //make sure all modifier gameobjects are properly arranged in the scene (including the original ones), everything must be deactivated except for the original ones

    }

    /// <summary>
    /// The order matters here. playerInfo and cc must be set before the three updates, because each
    /// update branches on cc and the layer helpers read playerInfo. Colors are set last, after the
    /// new hat and swords have been handed to the controller.
    /// </summary>
    private void SetUp(BelvaNo.Player.PlayerInfo info)
    {

        playerInfo = info;
        cc = GetComponent<CharacterControllerChambara>();

        //change Plumage, Feathers and Sword based on this object's modifier
        UpdatePlumage(myModifier.plumage);
        UpdateFeatherBursts(myModifier.featherBurst);
        UpdateSwords(myModifier.sword);

        //set player colors
        if (cc != null) cc.SetColors();
    }

    /// <summary>
    /// This class writes only index 3 of the array, in AddToClothes. Without a controller, the
    /// array therefore needs at least four slots.
    /// </summary>
    [SerializeField]
    public GameObject[] model_Clothes;

    //change the player's Plumage based on the passed in Plumage enum
    public void UpdatePlumage(Modifiers.Plumage newPlumage)
    {
        // Each branch instantiates a fresh copy of the prefab at its Resources path.
        // Resources.Load returns null when no asset exists at that path.
        GameObject go;

        switch (newPlumage)
        {
            case Modifiers.Plumage.Default:
                go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_Default") as GameObject);
                break;
            case Modifiers.Plumage.GradHat:
                go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_GradHat") as GameObject);
                break;
            case Modifiers.Plumage.Cylinder:
                go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_Cylinder") as GameObject);
                break;
            case Modifiers.Plumage.Halo:
                go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_Halo") as GameObject);
                break;
            case Modifiers.Plumage.Tophat:
                go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_topHat") as GameObject);
                break;
            case Modifiers.Plumage.Crown:
                go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_Crown") as GameObject);
                break;
			case Modifiers.Plumage.BambooHat:
				go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_BambooHat") as GameObject);
				break;
			case Modifiers.Plumage.VikingHelm:
				go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_VikingHelm") as GameObject);
				break;
			case Modifiers.Plumage.PotHat:
				go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_PotHat") as GameObject);
				break;
			case Modifiers.Plumage.CakeHat:
				go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_CakeHat") as GameObject);
				break;
			case Modifiers.Plumage.CuteHat:
				go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_CuteHat") as GameObject);
				break;
			case Modifiers.Plumage.PartyHat:
				go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_PartyHat") as GameObject);
				break;
			case Modifiers.Plumage.Bow:
				go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_Bow") as GameObject);
				break;
            // Any enum value without its own case logs an error and falls back to the default hat,
            // so the method still ends with a hat to parent.
            default:
                Debug.Log("ERROR: no plumage in mm");
                go = Instantiate(Resources.Load("Modifiers/Plumage/Plumage_Default") as GameObject);
                break;
        }

        //set correct position relative to head parent
        Vector3 pos = go.transform.localPosition;
        // Assigning transform.parent keeps the world pose. The prefab's local position and
        // rotation are therefore saved first and reapplied, which puts the hat at its authored
        // offset from hatParent.
        Quaternion rot = go.transform.localRotation;

        go.transform.parent = hatParent.transform;
        go.transform.localPosition = pos;
        go.transform.localRotation = rot;


        // Without a controller, the hat is kept in this object's clothes array; otherwise the
        // controller takes it.
        if (cc == null) {
            AddToClothes(go);
        }
        else cc.AddToClothes(go);
    }

    /// <summary>
    /// Stores the hat in clothes slot 3 and moves it to the per-player model layer. A player ID of
    /// 0 gives "P1PlayerModel", and an ID of 2 gives "P3PlayerModel". NameToLayer returns -1 for a
    /// name that is not defined.
    /// </summary>
    public void AddToClothes(GameObject go)
    {
        model_Clothes[3] = go;
        go.layer = LayerMask.NameToLayer("P" + (playerInfo.ID + 1) + "PlayerModel");

    }

    //change the player's FeatherBurst based on the passed in FeatherBurst enum
    public void UpdateFeatherBursts(Modifiers.FeatherBurst newFeatherBurst)
    {
        GameObject go;
        GameObject go2;

        // Feathers are loaded as prefab assets and not instantiated. Each case picks a normal and
        // a fast prefab, and unknown values use the same pair as Default.
        switch (newFeatherBurst)
        {
            case Modifiers.FeatherBurst.Default:
                go = Resources.Load("Modifiers/Feathers/Feather_Default") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_DefaultFast") as GameObject;
                break;
            case Modifiers.FeatherBurst.Hearts:
                go = Resources.Load("Modifiers/Feathers/Feather_Heart") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_HeartFast") as GameObject;
                break;
            case Modifiers.FeatherBurst.Ghale:
                go = Resources.Load("Modifiers/Feathers/Feather_Ghale") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_GhaleFast") as GameObject;
                break;
            case Modifiers.FeatherBurst.Leaf:
                go = Resources.Load("Modifiers/Feathers/Feather_Leaf") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_LeafFast") as GameObject;
                break;
            case Modifiers.FeatherBurst.Star:
                go = Resources.Load("Modifiers/Feathers/Feather_Star") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_StarFast") as GameObject;
                break;
            case Modifiers.FeatherBurst.Numbers:
                go = Resources.Load("Modifiers/Feathers/Feather_Number") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_NumberFast") as GameObject;
                break;
            case Modifiers.FeatherBurst.Blossom:
                go = Resources.Load("Modifiers/Feathers/Feather_Blossom") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_BlossomFast") as GameObject;
                break;
            case Modifiers.FeatherBurst.Bell:
                go = Resources.Load("Modifiers/Feathers/Feather_Bell") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_BellFast") as GameObject;
                break;
            case Modifiers.FeatherBurst.Feet:
                go = Resources.Load("Modifiers/Feathers/Feather_Feet") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_FeetFast") as GameObject;
                break;
            default:
                go = Resources.Load("Modifiers/Feathers/Feather_Default") as GameObject;
                go2 = Resources.Load("Modifiers/Feathers/Feather_DefaultFast") as GameObject;
                break;
        }

        // The prefabs are only handed to the controller, so on an object without one this method
        // leaves everything unchanged.
        if (cc != null)
        {
            cc.FeatherPrefab = go;
            cc.FastFeatherPrefab = go2;
        }
    }

    //change the player's Sword (model) based on the passed in Sword enum
    public void UpdateSwords(Modifiers.Sword newSword)
    {
        // go can stay null without a controller because it is only read under cc != null. go2
        // needs no initial value, since every switch branch, including default, assigns it.
        GameObject go = null;
        GameObject go2;

        if (cc != null)
        {
            go = cc.GetFPSword();
            go2 = cc.GetWorldSword();
        }

        // Each case instantiates the first-person model only when a controller exists but always
        // instantiates the world model. Unknown values fall back to the kendo pair, the same as
        // Default.
        switch (newSword)
        {
            case Modifiers.Sword.Default:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_KendoFP") as GameObject);

                go2 =Instantiate(Resources.Load("Modifiers/Swords/Sword_KendoWorld") as GameObject);

                break;
            case Modifiers.Sword.Old:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_OldFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_OldWorld") as GameObject);
                break;
            case Modifiers.Sword.Swimitar:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_SwimitarFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_SwimitarWorld") as GameObject);
                break;
            
            case Modifiers.Sword.Warfan:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_WarfanFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_WarfanWorld") as GameObject);
                break;
            case Modifiers.Sword.Cane:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_CaneFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_CaneWorld") as GameObject);
                break;
            case Modifiers.Sword.Stick:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_StickFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_StickWorld") as GameObject);
                break;
            case Modifiers.Sword.Staff:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_StaffFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_StaffWorld") as GameObject);
                break;
            case Modifiers.Sword.Guitar:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_GuitarFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_GuitarWorld") as GameObject);
                break;
            case Modifiers.Sword.Umbrella:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_UmbrellaFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_UmbrellaWorld") as GameObject);
                break;
            case Modifiers.Sword.Flower:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_FlowerFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_FlowerWorld") as GameObject);
                break;
			case Modifiers.Sword.Leek:
				if (cc != null)
					go = Instantiate(Resources.Load("Modifiers/Swords/Sword_LeekFP") as GameObject);

				go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_LeekWorld") as GameObject);
				break;
			case Modifiers.Sword.Paper:
				if (cc != null)
					go = Instantiate(Resources.Load("Modifiers/Swords/Sword_PaperFP") as GameObject);

				go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_PaperWorld") as GameObject);
				break;

            default:
                if (cc != null)
                    go = Instantiate(Resources.Load("Modifiers/Swords/Sword_KendoFP") as GameObject);

                go2 = Instantiate(Resources.Load("Modifiers/Swords/Sword_KendoWorld") as GameObject);
                break;
        }

        if (cc != null)
        {
            // This uses the same reparenting pattern as the hat, and it also saves and restores
            // local scale, so the first-person sword keeps its prefab's scale under fpSwordParent.
            Vector3 pos = go.transform.localPosition;
            Quaternion rot = go.transform.localRotation;
            Vector3 scale = go.transform.localScale;

            go.transform.parent = fpSwordParent.transform;
            go.transform.localPosition = pos;
            go.transform.localScale = scale;
            go.transform.localRotation = rot;

            cc.AddFPSword(go);
        }



        // After reparenting, the world sword has its local position and rotation restored; its
        // scale is left as Unity sets it when keeping the world pose.
        Vector3 pos2 = go2.transform.localPosition;
        Quaternion rot2 = go2.transform.localRotation;

        go2.transform.parent = worldSwordParent.transform;
        go2.transform.localPosition = pos2;
        go2.transform.localRotation = rot2;

        // This is recorded in both modes, so mySwordWorld refers to the world sword created by the
        // latest call.
        mySwordWorld = go2;

        if (cc != null)
        {
            cc.AddWorldSword(go2);
        }
        else
        {
            AddWorldSword(go2);
        }
    }

    /// <summary>
    /// Holds the world sword when no controller is present. It is set by AddWorldSword.
    /// </summary>
    [SerializeField]
    GameObject model_sword;

    private void AddWorldSword(GameObject go)
    {
        model_sword = go;

        // Uses the same P(ID+1)PlayerModel layer name as AddToClothes, so it also depends on
        // playerInfo from SetUp.
        go.layer = LayerMask.NameToLayer("P" + (playerInfo.ID + 1) + "PlayerModel");

    }

    /// <summary>
    /// Applies cosmetics for a player. A null modifier becomes Default plumage, feathers and sword,
    /// so SetUp always works with a non-null myModifier.
    /// </summary>
    public void SetModifier(Modifiers.Modifier m, BelvaNo.Player.PlayerInfo info)
    {
        //if no saved modifier, generate a default one
        if(m!= null) myModifier = m;
        else myModifier = new Modifiers.Modifier(Modifiers.Plumage.Default, Modifiers.FeatherBurst.Default, Modifiers.Sword.Default);

        //apply modifier
        SetUp(info);
    }
}
