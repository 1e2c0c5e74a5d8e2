/*
 * Flies a ghost from its current position to a spawn point along an upward arc over three seconds.
 * It then calls Respawn on the root's CharacterControllerChambara and disables itself.
 * SetSpawnPoint starts the flight. Update moves the root, turns the model to follow its path, and
 * holds still while paused.
 */
using UnityEngine;

public class GhostControl : MonoBehaviour {

    public Transform model;

    private Vector3 lastPosition = Vector3.zero;
    private Vector3 start, end;
    private bool goToSpawn;

    private float startTime, travelTime = 3.0f;
    private bool started;
    private float arcFactorHeight = 0.1f;

    private Vector3 right;
    private Vector3 arcFactor = new Vector3(0, 20, 0);


    GameManager GM;
    bool wasPaused; 
    bool firstPaused = true;

    void Start ()
    {
        GM = GameManager.Instance;
    }

    void Update()
    {
        // The Animator is turned off during a pause only once the flight has started, and turned
        // back on in later unpaused frames.
        if (GM.pauseManager.paused)
        {
            wasPaused = true;
            if (started && firstPaused)
            {
                GetComponent<Animator>().enabled = false;
            }
            return;
        }
        else if (wasPaused)
        {
            GetComponent<Animator>().enabled = true;
        }

        if (goToSpawn)
        {
            if (!started)
            {
                // The root faces the target once, so right is perpendicular to the plane of the
                // arc.
                transform.root.LookAt(end);
                right =transform.root.right;
                transform.localRotation = Quaternion.identity;
                startTime = Time.time;
                started = true;
            }
            if (Time.time < startTime + travelTime)
            {
                // Halfway through, 1.5 seconds in, fracComplete is 0.5 and the sine is 1, so the
                // ghost is at the top of the arc.
                float fracComplete = (Time.time - startTime) / travelTime;
                Vector3 pos = Vector3.Lerp(start, end, fracComplete);
                pos.y += arcFactor.y * Mathf.Sin(Mathf.Clamp01(fracComplete) * Mathf.PI);

                // up points along the direction of travel; the cross product is zero when the
                // ghost has not moved, and the rotation is then left as it was.
                Vector3 up = (pos - lastPosition).normalized;
                var angle = Vector3.Cross(right, up);
                
                if (angle != Vector3.zero)
                    transform.rotation = Quaternion.LookRotation(angle, up);
                transform.root.position = pos;
                lastPosition = pos;
            }
            else
            {
                transform.root.GetComponent<CharacterControllerChambara>().Respawn();
                goToSpawn = false;
                started = false;
                enabled = false;
            }
        }
    }

	public void SetSpawnPoint (Vector3 target) 
    {
        end = target;
        start = transform.root.position;
        goToSpawn = true;
        started = false;
        lastPosition = start;
        // Arc height is 0.1 plus the height difference, so a flight from y 0 to y 5 rises 5.1
        // above the straight line at its midpoint.
        arcFactor = new Vector3(0, arcFactorHeight + Mathf.Abs(end.y - start.y), 0);
    }
}
