/*
 * Pre-creates fixed pools of slow and fast feathers, deactivated and grouped under two holder
 * objects, and hands them out round-robin when spawning. SetFeatherPrefab and SetFastFeatherPrefab
 * must be called before Start, because Start instantiates both prefabs. Once the index passes the
 * end it wraps to slot 0, so a feather still in use is taken over and relaunched.
 */
using UnityEngine;

public class FeatherPool : MonoBehaviour
{

    public const int MAX_NUM_FEATHERS = 500;
    public const int MAX_NUM_FAST_FEATHERS = 500;

    GameObject FeatherPrefab;
    GameObject FastFeatherPrefab;
    GameObject[] featherPool = new GameObject[MAX_NUM_FEATHERS];
    GameObject[] fastFeatherPool = new GameObject[MAX_NUM_FAST_FEATHERS];

    int featherIndex;
    int fastFeatherIndex;

    void Start()
    {
        GameObject FeatherPool = new GameObject("Feather Pool");
        GameObject FastFeatherPool = new GameObject("Fast Feather Pool");

        for (int i = 0; i < MAX_NUM_FEATHERS; ++i)
        {
            featherPool[i] = Instantiate(FeatherPrefab) as GameObject;
            featherPool[i].SetActive(false);
            featherPool[i].transform.SetParent(FeatherPool.transform);
        }
        for (int i = 0; i < MAX_NUM_FAST_FEATHERS; ++i)
        {
            fastFeatherPool[i] = Instantiate(FastFeatherPrefab) as GameObject;
            fastFeatherPool[i].SetActive(false);
            fastFeatherPool[i].transform.SetParent(FastFeatherPool.transform);
        }
    }


    public void SpawnFeathers(int numToSpawn, Vector3 worldPos, Material mat)
    {
        // A count of zero or less spawns nothing.
        for (; numToSpawn > 0; --numToSpawn)
        {
            // The wrap check runs before each use: starting at index 498 with four to spawn uses
            // slots 498, 499, 0 and 1.
            if (featherIndex >= MAX_NUM_FEATHERS)
            {
                featherIndex = 0;
            }
            featherPool[featherIndex].SetActive(true);
            // The child model is reset because FeatherCollision moved it to its contact point when
            // it last landed.
            featherPool[featherIndex].transform.GetChild(0).transform.localPosition = Vector3.zero;
            featherPool[featherIndex].transform.GetChild(0).transform.localRotation = Quaternion.identity;
            featherPool[featherIndex].transform.position = worldPos;
            // ResetFeather runs after the move, and it re-arms the child's collision.
            featherPool[featherIndex].GetComponent<FeatherScript>().ResetFeather();

            featherPool[featherIndex].transform.GetChild(0).GetComponent<Renderer>().material = mat;
            featherIndex++;
        }
    }

    public void SpawnFastFeathers(int numToSpawn, Vector3 worldPos, Vector3 dir, Material mat)
    {

        for (; numToSpawn > 0; --numToSpawn)
        {
            if (fastFeatherIndex >= MAX_NUM_FAST_FEATHERS)
            {
                fastFeatherIndex = 0;
            }
            fastFeatherPool[fastFeatherIndex].SetActive(true);

            // direction is set before ResetFastFeather because the reset reads it to compute the
            // velocity.
            fastFeatherPool[fastFeatherIndex].GetComponent<FastFeather>().direction = dir;
            fastFeatherPool[fastFeatherIndex].GetComponent<FastFeather>().ResetFastFeather();

            // Fast feathers take the material on their own Renderer, while slow feathers set it on
            // child 0.
            fastFeatherPool[fastFeatherIndex].GetComponent<Renderer>().material = mat;
            fastFeatherPool[fastFeatherIndex].transform.position = worldPos;
            fastFeatherIndex++;
        }
    }

    public void SetFeatherPrefab(GameObject go)
    {
        FeatherPrefab = go;
    }

    public void SetFastFeatherPrefab(GameObject go)
    {
        FastFeatherPrefab = go;
    }
}
