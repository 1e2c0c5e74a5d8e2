/*
 * Tracks one character's single throwable blade. Throw spawns a projectile ahead of the camera and
 * marks it in flight. PickUp takes a projectile back as ammo, and Reset restores ammo and destroys
 * any projectile still tracked.
 */
using UnityEngine;

//attach to character prefab
public class Sherukin : MonoBehaviour {

    //assignable stuff
    public GameObject sherukin_prf;
    public Material sherukin_mat;

    public int sherukinCount = 1;

    public float sherukinSpeed = 75f;

    //private variables
    private SherukinDetection sherukinDetection;

    //references
    private GameObject liveSherukin;

    //vectors
    public Vector3 trajectory;

    int myPlayerNumber;

    //bools
    public bool isLive = false;
    public bool isHittingPlayer;

    


    public void Throw(Vector3 trajectory, int playerNumber, Transform mainCam)
    {
        // A throw needs ammo and no blade already in flight, and it sets the ammo to 0 rather than
        // decrementing it.
        if (sherukinCount > 0 && !isLive)
        {
            sherukinCount = 0;

            myPlayerNumber = playerNumber;

            liveSherukin = Instantiate(sherukin_prf, mainCam.position + mainCam.forward.normalized * 2, transform.rotation);
            // The direction is normalized, so with the default sherukinSpeed the blade moves at 75
            // units per second, however long the trajectory vector is.
            liveSherukin.GetComponent<Rigidbody>().velocity = trajectory.normalized * sherukinSpeed;
            liveSherukin.GetComponent<SherukinProjectile>().parent = this;
            liveSherukin.GetComponent<SherukinProjectile>().parentNumber = playerNumber;
            liveSherukin.GetComponent<SherukinProjectile>().isLive = true;
            isLive = true;
            AudioManager.PostEvent("Play_sfx_blade_oc", gameObject);
        }
    }

    public void PickUp(SherukinProjectile projectile, SherukinDetection detect)
    {
        

        // Picking up is refused while this character's own blade is in flight. A successful pickup
        // refills the ammo to 1 and destroys the projectile.
        if (!isLive)
        {
            if (projectile.gameObject != null)
            {

                detect.myCharacter.sherukinUIModel.SetActive(true);
                detect.isPickingUp = true;

                AudioManager.PostEvent("Play_sfx_blade_pickup", gameObject);
                sherukinCount = 1;
                projectile.parent.liveSherukin = null;
                projectile.parent = this;
                projectile.parentNumber = myPlayerNumber;

                Destroy(projectile.gameObject);
            }
        }
    }

    public void SetSherukinDetectionScript(SherukinDetection sh)
    {
        sherukinDetection = sh;
    }


    //resets the fly status and the ammo counter
    public void Reset()
    {
        sherukinCount = 1;
        isLive = false;

        // The null check skips the Destroy call when nothing was thrown or when a pickup has
        // already cleared the reference.
        if(liveSherukin != null)
        {
            Destroy(liveSherukin);
        }
    }
}
