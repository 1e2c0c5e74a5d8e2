/*
 * Drives the body object shown when a player is hit. Impact activates it and launches it along the
 * opponent's facing after an optional delay. Unless it is the last hit, the body also shrinks.
 * Smoke spawns while the body is still larger than a small threshold. Each time it is enabled it
 * ignores collisions with the spawned players. Deactivate, also called on the match-end event,
 * resets it.
 */
using UnityEngine;
using System.Collections;

public class PlayerDeathController : MonoBehaviour
{
		#region Fields

		private Rigidbody mRigidBody;
		private Collider mCollider;

		/// <summary>
		/// Scale captured once so Deactivate can undo Shrink.
		/// </summary>
		private Vector3 mBaseScale;

		private bool mIsLastHit;

		private Vector3 mForward;

		#endregion

		#region MonoBehaviour Methods

		private void Awake()
		{
				mRigidBody = GetComponent<Rigidbody>();
				mCollider  = GetComponent<Collider>();

				mBaseScale = transform.localScale;

				// Paired with the removal in OnDestroy so a destroyed object isn't called at match
				// end.
				MatchUI.OnMatchEnd += HandleMatchEnd;
		}

		private void HandleMatchEnd()
		{
				Deactivate();
		}

		private void OnDestroy()
		{
				MatchUI.OnMatchEnd -= HandleMatchEnd;
		}

		private void OnEnable()
		{
				// Indexes PlayerManager's array up to PlayerCount, so the manager must exist and
				// its array be at least that long.
				for (int i = 0; i < GameSettings.PlayerCount.value; ++i) {

						GameObject o = BelvaNo.Player.PlayerManager.Instance.playerObjects[i];

						if (o != null) {
								Physics.IgnoreCollision(o.GetComponent<Collider>(), mCollider);
						}
				}

				mRigidBody.velocity = Vector3.zero;
		}

		#endregion
		#region Public Methods
		
		public void Impact(GameObject opponent, GameObject smokeEffect, bool isLastHit)
		{
				/* Activate immediately if not last hit */
				float delay = isLastHit ? 0.25f : 0.00f;

				// Activation comes first because coroutines can't be started on an inactive
				// object.
				gameObject.SetActive(true);

				mForward    = opponent.transform.forward;
				mIsLastHit  = isLastHit;

				// On the last hit the body keeps its size, so the smoke loop keeps running until
				// Deactivate turns the object off.
				if (!isLastHit) {
						StartCoroutine(Shrink());
				}

				StartCoroutine(ImpactInternal(delay));

				/* Start emitting smoke */
				StartCoroutine(SpawnEffect(smokeEffect, isLastHit, delay));
		}

		public void Deactivate()
		{
				mRigidBody.velocity = Vector3.zero;
				// Rotation stays frozen until the next ImpactInternal releases it.
				mRigidBody.freezeRotation = true;

				transform.localScale = mBaseScale;

				mIsLastHit = false;

				gameObject.SetActive(false);
		}

		#endregion
		#region Coroutines

		private IEnumerator ImpactInternal(float time)
		{
				yield return new WaitForSeconds(time);

				mRigidBody.freezeRotation = false;
				// An impulse of 200 along the opponent's forward, plus a torque of 400 about the
				// body's own up axis.
				mRigidBody.AddForce(mForward * 200, ForceMode.Impulse);
				mRigidBody.AddTorque(transform.up * 400);
		}

		private IEnumerator Shrink()
		{
				var t = 0.0f;

				// t grows by 0.01 each step and is applied to the already reduced scale, so
				// shrinking speeds up. The loop ends once the squared scale length is 0.01 or
				// less.
				while (transform.localScale.sqrMagnitude > 0.01) {
						transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, t);

						t += 0.01f;

						yield return new WaitForSeconds(0.01f);
				}
		}

		private IEnumerator SpawnEffect(GameObject smokeEffect, bool isLastHit, float delay)
		{
				// Last-hit smoke waits the same 0.25 s as the launch; otherwise it starts at once.
				if (isLastHit) 
						yield return new WaitForSeconds(delay);
					
				while (transform.localScale.sqrMagnitude > 0.01) {

						var splosionPoint = transform.position;
						// One smoke object per step, placed 0.8 below the body with a random
						// rotation.
						var newSmoke = (GameObject) Instantiate(smokeEffect, 
										transform.position - new Vector3(0.0f,0.8f,0.0f), 
										Quaternion.Euler(Random.Range(0, 360), 
														Random.Range(0, 360), 
														Random.Range(0, 360)));

						yield return new WaitForSeconds(0.01f);
				}
		}

		#endregion
}
