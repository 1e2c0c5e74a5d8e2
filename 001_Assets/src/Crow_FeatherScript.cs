/*
 * Animates a slow feather: first an outward burst that slows down, then a swaying descent, until
 * FeatherCollision sets isActive to false on landing. ResetFeather picks new burst and sway values
 * and re-arms the child's collision before reuse. Nothing moves while the game is paused or
 * force-paused.
 */
using UnityEngine;

public class FeatherScript : MonoBehaviour
{
    public bool falling = false;
    public Vector3 explosionDirection;
    public float fallSpeed = 0.0125f;
    public float swingSpeed = 2.0f;
    public bool isActive = true;
    public float explosionSpeed = 5;

    void Start()
    {
    }

    public void ResetFeather()
    {
        transform.rotation = Quaternion.Euler(0, Random.Range(0, 360),90);

        isActive = true;
        transform.GetChild(0).GetComponent<FeatherCollision>().ResetFeatherCollision();

        // y is drawn from [0, 1.5), so the burst never points downward; the vector is normalized
        // to unit length.
        explosionDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.0f, 1.5f), Random.Range(-1.0f, 1.0f)).normalized;
        fallSpeed = 0.0125f + Random.Range(-0.0075f, 0.0075f);
        swingSpeed = 2.0f + Random.Range(-0.5f, 0.5f);
        explosionSpeed = 5.0f + Random.Range(-1.25f, 1.25f);
        falling = false;

        Debug.DrawRay(transform.position, explosionDirection, Color.red, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.Instance.pauseManager.paused && !GameManager.Instance.pauseManager.forcePaused && isActive)
        {
            if (!falling)
            {
                // Speed drops by 5 per unscaled second, so a start speed of 3.75 to 6.25 gives a
                // burst lasting 0.75 to 1.25 seconds.
                explosionSpeed -= Time.unscaledDeltaTime * 5;
                if (explosionSpeed < 0)
                {
                    falling = true;
                    explosionSpeed = 0;
                }
                transform.position += explosionDirection * explosionSpeed * Time.deltaTime;
            }
            // The cosine term plus 2 ranges from 1 to 3, so with fallSpeed 0.0125 the feather
            // sinks between 0.75 and 2.25 units per second, on top of the 0.5 units per second on
            // the next line.
            transform.position = new Vector3(transform.position.x, transform.position.y
                                             - (Mathf.Cos(Time.time * 2.0f * swingSpeed + Mathf.PI * 0.5f) + 2.0f) * fallSpeed * 60f * Time.unscaledDeltaTime, transform.position.z);
            transform.position = new Vector3(transform.position.x, transform.position.y - 0.5f * Time.deltaTime, transform.position.z);
            // Adds a cosine offset to the child's z every frame, so the model sways side to side.
            transform.GetChild(0).localPosition = new Vector3(transform.GetChild(0).localPosition.x, transform.GetChild(0).localPosition.y,
                                                             transform.GetChild(0).localPosition.z + Mathf.Cos(Time.time * swingSpeed) * 0.025f);
            // Yaw swings ±30 degrees around 90 in step with the sway.
            transform.GetChild(0).localRotation = Quaternion.Euler(180, 90 + (Mathf.Sin(Time.time * swingSpeed + 0.5f * Mathf.PI)) * 30.0f, 90);
        }
    }
}
