/*
 * Shakes the parent's rotation and blurs the screen briefly after PunchScreen is called or
 * StartPunch is set. The next Update picks a random rotation offset, adds a blur effect and drives
 * both with a sine wave. Once the sine turns negative, the blur is removed.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PunchCamera : MonoBehaviour
{
    public float rotationIntensity = 1;
    public float punchSpeed = 1;
    public float blurIntensity = 1;
    public float fieldOfViewIntensity = 1;

    float punchIntensity;
    float punchTimer;

    public bool StartPunch;
    bool punching;

    Vector3 punchRotationOffset;

    BlurOptimized myBlurComponent;
    public Shader blurShader;

    void Start()
    {
    }
    void Update()
    {
        if (StartPunch)
        {
            StartPunch = false;
            punchTimer = Time.time;
            punching = true;
            // The offset has a length of 2.5 × rotationIntensity degrees in a random direction.
            punchRotationOffset = new Vector3(
                Random.Range(-0.5f, 0.5f),
                Random.Range(-0.5f, 0.5f),
                Random.Range(-0.5f, 0.5f)
            ).normalized * 2.5f * rotationIntensity;
        }

        if (punching)
        {
            if (myBlurComponent == null)
            {
                myBlurComponent = gameObject.AddComponent<BlurOptimized>();
                myBlurComponent.downsample = 1;
                myBlurComponent.blurIterations = 1;
                myBlurComponent.blurShader = blurShader;
            }
            // With punchSpeed 1, the sine turns negative after π/28, about 0.11 seconds, which
            // ends the punch.
            punchIntensity = Mathf.Sin((Time.time - punchTimer) * 28.0f * punchSpeed);

            // The offset is added to the current rotation each frame, so the tilt builds up over
            // the punch.
            transform.parent.localRotation = Quaternion.Euler(new Vector3(
                transform.parent.localRotation.eulerAngles.x + punchRotationOffset.x * punchIntensity,
                transform.parent.localRotation.eulerAngles.y + punchRotationOffset.y * punchIntensity,
                transform.parent.localRotation.eulerAngles.z + punchRotationOffset.z * punchIntensity));

            if (punchIntensity < 0)
            {
                punching = false;
                punchIntensity = 0;
                Destroy(myBlurComponent);
            }
        }

        // punchIntensity is set to 0 when the blur is destroyed, so this block never touches the
        // removed component.
        if (punchIntensity > 0)
        {
            myBlurComponent.enabled = true;
            // Blur peaks at 6 × blurIntensity when the sine reaches 1.
            myBlurComponent.blurSize = (punchIntensity) * 6 * blurIntensity;
        }
    }
    public void PunchScreen()
    {
        StartPunch = true;
    }
}
