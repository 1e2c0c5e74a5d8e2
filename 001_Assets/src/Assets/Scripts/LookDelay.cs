/// <summary> 
/// Description: This looks to be the culprit for delayed rotation of the arms
/// and hence the swords and hopefully it can also fix an issue of the sword not
/// returning to vertical orientation after the player stops turning.
/// </summary>

using UnityEngine;

public class LookDelay : MonoBehaviour
{
		[SerializeField]
		SimpleSmoothMouseLook mouseLook;

		public Transform arms;
		Quaternion currArmRot;

		private float baseHandRotationY;
		float damping = 10f;
		public Transform swordParent;
		bool isTurningLeft;

		private float degreesToTilt;

		float cappedDeltaX = 0.15f;
		float cappedDeltaZ = 0.15f;

		void Start () {
				currArmRot = arms.rotation;

				baseHandRotationY = swordParent.localEulerAngles.y;
		}

		Vector3 SuperSmoothLerp(Vector3 x0, Vector3 y0, Vector3 yt, float t, float k) {
				Vector3 f = x0 - y0 + (yt - y0) / (k * t);
				return yt - (yt - y0) / (k * t) + f * Mathf.Exp(-k * t);
		}

		void LateUpdate ()
		{
				if (!mouseLook.quickTurning) {
						// Two-stage chase: currArmRot trails the head, and the arms trail
						// currArmRot at 1.5x the rate. At 60 fps, Time.deltaTime * damping is
						// about 0.17, so each stage closes about 17% and 25% of the gap per frame.
						currArmRot = Quaternion.Slerp (currArmRot, transform.rotation, Time.deltaTime * damping);
						arms.rotation = Quaternion.Slerp (arms.rotation, currArmRot, Time.deltaTime * damping * 1.5f);

		/* The angle based sword control*/

						Vector3 armDir = new Vector3 (arms.forward.x, 0, arms.forward.z);
						Vector3 lookDir = new Vector3 (transform	.forward.x, 0, transform.forward.z);
						Vector3 lookDirRaw = new Vector3 (transform.forward.x, transform.forward.y, transform.forward.z);

						// The sign of the cross product's y gives the side the head is turning
						// toward.
						isTurningLeft = (Vector3.Cross (armDir, lookDir).y < 0);

						// Filter out extremes if looking straight up or own.
						if (Mathf.Abs (lookDirRaw.normalized.y) < 0.995f) {
						// Min keeps the Acos input at or below 1, since rounding can push the dot
						// of unit vectors past 1 and Acos would return NaN. Acos is in radians, so
						// a 0.2 rad gap gives 15 degrees of tilt.
						degreesToTilt = (isTurningLeft? 1 : -1) * 75 * Mathf.Acos(Mathf.Min(Vector3.Dot(Vector3.Normalize(lookDir), Vector3.Normalize(armDir)), 1));
						}
						else {
								// slowly return to center if y value is high.
								degreesToTilt *= 0.9f;
						}

						// The target yaw is clamped to 60–120 degrees.
						Vector3 targetEuler = new Vector3(swordParent.localEulerAngles.x, Mathf.Clamp(baseHandRotationY + degreesToTilt, 60, 120), swordParent.localEulerAngles.z);
						swordParent.localEulerAngles = Vector3.Lerp(swordParent.localEulerAngles, targetEuler, Time.deltaTime * damping);
				}
				else { // Skip Lerps if jerking head around.

						// During a quick turn both rotations snap straight to the head, so no lag
						// builds up.
						currArmRot = transform.rotation;
						arms.rotation = currArmRot;
				}
		}
}
