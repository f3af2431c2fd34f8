/*
 * Drives a touch-launched ball: a touch that begins within 2 world units of it arms the shot,
 * dragging aims it and sets its strength, and lifting the same finger sets its velocity opposite
 * to the drag. While in flight, Update samples velocity and position history, optionally draws the
 * path and pulls the ball toward the other ball, and the trigger and collision callbacks apply
 * Landmark effects such as speed zones, wind, size change, one-way walls, bouncing and sticking.
 * Reflection and one-way passage both rely on the preVelocity and prePos history recorded before
 * the contact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Player_Fire
/// </summary>
public class PlayerFire : MonoBehaviour
{
	public enum STATE {
		_NONE,		// 비활성화
		_READY,		// 발사준비  && 조준
		_HOLD,
		_FIRE,		// 발사
	}
	public bool isGravity;
	public bool iselasticity;
	STATE mmSTATE;
	public STATE mSTATE {
		get {
			return mmSTATE;
		}
		set {
			mmSTATE = value;
		}
	}
	/// <summary>
	/// Launch strength. DrawTrajectory sets it while dragging, and fire turns it into speed as
	/// fireStrength / 50, so the default 500 gives 10 units per second.
	/// </summary>
	float mfireStrength = 500f;
	public float fireStrength {
		get {
			return mfireStrength;
		}
		set {
		 	mfireStrength = value;
		}
	}
	/// <summary>
	/// The finger that armed the shot; Moved and Ended touches from other fingers are ignored.
	/// Stays -1 until a shot is armed.
	/// </summary>
	int fingerId = -1;
	Vector3 touchStart;
	Vector3 touchEnd;

	public Rigidbody mRigidbody;
	PhysicMaterial mPhysicMaterial;
	/// <summary>
	/// Velocity sampled each Update during flight, so collision handlers work with the motion from
	/// before the physics response.
	/// </summary>
	Vector3 preVelocity;
	/// <summary>
	/// Positions during flight, appended only when the ball has moved since the last entry; Reflect
	/// and one-way passage read it newest first.
	/// </summary>
	List<Vector3> prePos = new List<Vector3>();

	/// <summary>
	/// Radius for Reflect's sphere casts and PassCheck's overlap test; size-change landmarks
	/// multiply it along with the scale.
	/// </summary>
	float nowSize = 0.43f;
	public float maxPow = 2000f;

	public float strengthRate = 1f;
	public float dynamicFriction;
	public float staticFriction;

	public bool b_DrawTrajectory;
	LineRenderer mLineRenderer;

	public PhysicMaterialCombine frictionCombine = PhysicMaterialCombine.Minimum;

	/// <summary>
	/// Another PlayerFire in the scene and the target of the magnet pull; if several exist, the
	/// last one found in Start is used.
	/// </summary>
	PlayerFire otherPlayerFire;

	public GameObject g_itemEff;
	public GameObject g_stickEff;

	/////////////
	public void Start() {
		// Each ball gets its own material. Zero bounciness combined by Minimum makes the contact
		// itself non-bouncy, so bounces come only from Reflect.
		mPhysicMaterial = new PhysicMaterial();
		GetComponent<Collider>().material = mPhysicMaterial;
		mPhysicMaterial.bounceCombine = PhysicMaterialCombine.Minimum;
		mPhysicMaterial.bounciness = 0f;
		mPhysicMaterial.frictionCombine = frictionCombine;
		mPhysicMaterial.dynamicFriction = dynamicFriction;
		mPhysicMaterial.staticFriction = staticFriction;

		mRigidbody = GetComponent<Rigidbody>();
		// Continuous dynamic detection keeps a fast ball from passing through thin colliders
		// between physics steps.
		mRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

		gameObject.layer = LayerMask.NameToLayer("PlayerFire");

		foreach (PlayerFire item in FindObjectsOfType<PlayerFire>()) {
			if (item != this) {
				otherPlayerFire = item;
			}
		}
		// Without a UIMain both effects start hidden; otherwise the item effect follows
		// b_videoItem.
		if (UIMain.Instance) {
			g_itemEff.SetActive(UIMain.Instance.b_videoItem);
			g_stickEff.SetActive(false);
		} else {
			g_itemEff.SetActive(false);
			g_stickEff.SetActive(false);
		}
	}
	public void OnVideoItem(bool b_On) {
		g_itemEff.SetActive(b_On);
	}

	public void Update() {
		// Flight updates and touch input both pause while the video UI is shown.
		if (UIMain.Instance != null && UIMain.Instance.mVideoUI.gameObject.activeSelf) {
			return;
		}
		if (mSTATE == STATE._FIRE) {
			preVelocity = mRigidbody.velocity;
			if (prePos.Count == 0) {
				prePos.Add(transform.position);
			} else {
				if (prePos[prePos.Count - 1] != transform.position) {
					prePos.Add(transform.position);
				}
			}
			if (b_DrawTrajectory) {
				if (!mLineRenderer) {
					mLineRenderer = gameObject.AddComponent<LineRenderer>();
					mLineRenderer.startWidth = 0.2f;
					mLineRenderer.endWidth = 0.2f;
				}
				// The path line is only extended while the ball is within 20 units of the world
				// origin.
				if (Vector3.Distance(transform.position, Vector3.zero) < 20) {
					mLineRenderer.positionCount = prePos.Count;
					mLineRenderer.SetPosition(prePos.Count - 1, prePos[prePos.Count - 1]);
				}
			}
			// Magnet: within magnetDis of the other ball, velocity loses fromOther * magnetPow
			// every frame, which turns it toward the other ball.
			if (UIMain.Instance != null && UIMain.Instance.b_videoItem && otherPlayerFire != null) {
				float dis = Vector3.Distance(transform.position, otherPlayerFire.transform.position);
				if (dis < InGameManager.Instance.magnetDis) {
					Vector3 fromOther = (transform.position - otherPlayerFire.transform.position);
					mRigidbody.velocity -= fromOther * InGameManager.Instance.magnetPow;
				}
			}
		}
		foreach (var item in Input.touches) {
			TouchCon(item);
		}
	}
	void TouchCon(Touch touch) {
		if (touch.phase == TouchPhase.Began) {
			if (mmSTATE == STATE._NONE) {
				// Depth is the negative of the main camera's z, which puts the point on the z = 0
				// plane when the camera sits on negative z looking along +z.
				Vector3 objPos = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, -Camera.main.transform.position.z));
				if (Vector3.Distance(transform.position, objPos) < 2f) {
					touchStart = touch.position;
					mSTATE = STATE._READY;
					fingerId = touch.fingerId;
				}
			}
		} else if (touch.phase == TouchPhase.Ended) {
			if (fingerId == touch.fingerId) {
				if (mSTATE == STATE._READY) {
					touchEnd = touch.position;
					// Pull-back control: drag is start minus end, so the ball flies opposite to
					// the finger's movement. Only the direction is used; speed comes from
					// fireStrength.
					Vector2 drag = touchStart - touchEnd;
					fire(drag);
					// fireStrength is whatever the last Moved touch set, or its earlier value if
					// the finger never moved.
					mSTATE = STATE._FIRE;
				}
			}
		} else if (touch.phase == TouchPhase.Moved) {
			if (fingerId == touch.fingerId) {
				if (mSTATE == STATE._READY) {
					// 평면인 1920x 1080좌표로 변경
					float touchStartX = touchStart.x * (1920f / Screen.width);
					float touchStartY = touchStart.y * (1080f / Screen.height);
					float moveToX = touch.position.x * (1920f / Screen.width);
					float moveToY = touch.position.y * (1080f / Screen.height);
					// Strength is measured in a 1920x1080 reference space, so the same fraction of
					// the screen gives the same strength at any resolution. The aim direction uses
					// raw pixels.
					Vector2 direction = (Vector2)touchStart - touch.position;
					float distance = Vector2.Distance(new Vector2(touchStartX, touchStartY), new Vector2(moveToX, moveToY));
					DrawTrajectory(direction, distance);
				}
			}
		}
	}

	void DrawTrajectory(Vector2 dir, float strength) {
		// Points the ball's up axis along the drag, so it faces the launch direction.
		transform.up = new Vector3(dir.x, dir.y, 0);
		// Example: a 300-unit reference drag with strengthRate 1 gives 1500; a 500-unit drag gives
		// 2500, which is capped to maxPow 2000, a launch speed of 40.
		fireStrength = strength * 5 * strengthRate;
		if (fireStrength > maxPow) {
			fireStrength = maxPow;
		}
	}
	/// <summary>
	/// Sets velocity directly instead of adding force: the direction comes from force, the speed is
	/// fireStrength / 50. Gravity is switched on only here, according to isGravity.
	/// </summary>
	void fire(Vector3 force) {
		// 강한정도
		mRigidbody.velocity = force.normalized * (fireStrength / 50f);
		mRigidbody.useGravity = isGravity;
		SoundManager.Instance.Play(SoundManager.Sound._shoot);
	}

	void OnTriggerEnter(Collider other) {
		GameObject hitGO = other.gameObject;

		Landmark landScript = hitGO.GetComponent<Landmark>();
		if (landScript != null) {
			// A speed zone multiplies velocity on entry and OnTriggerExit divides by the same
			// factor. E.g. 6 with addVelocity 2 becomes 12 inside and returns to 6 on exit if
			// nothing else changed it. Factors below 1 play the slow sound.
			if (landScript.mTYPE == Landmark.TYPE._Velocity) {
				mRigidbody.velocity = mRigidbody.velocity * landScript.addVelocity;
				if (landScript.addVelocity < 1) {
					SoundManager.Instance.Play(SoundManager.Sound._pass_velocity_slow);
				} else {
					SoundManager.Instance.Play(SoundManager.Sound._pass_velocity_fast);
				}
			} else if (landScript.mTYPE == Landmark.TYPE._DIE) {
				mRigidbody.isKinematic = true;
				InGameManager.Instance.DieEff();
			} else if (landScript.mTYPE == Landmark.TYPE._SizeChange) {
				// The landmark is destroyed so the change applies once. nowSize scales with it,
				// e.g. 0.43 * 0.5 = 0.215, which keeps the casts matched to the new size.
				transform.localScale *= landScript.changeSize;
				Destroy(landScript.gameObject);

				nowSize *= landScript.changeSize;
				if (landScript.changeSize < 1) {
					SoundManager.Instance.Play(SoundManager.Sound._sizeChange_down);
				} else {
					SoundManager.Instance.Play(SoundManager.Sound._sizeChange_up);
				}
			}
		}
	}
	public void OnTriggerExit(Collider other) {
		GameObject hitGO = other.gameObject;
		Landmark landScript = hitGO.GetComponent<Landmark>();
		if (landScript != null) {
			if (landScript.mTYPE == Landmark.TYPE._Velocity) {
				mRigidbody.velocity = mRigidbody.velocity / landScript.addVelocity;
			} else if (landScript.mTYPE == Landmark.TYPE._ONEWAY) {
				// Leaving a one-way landmark's trigger turns the ball's own collider back into a
				// solid one.
				mRigidbody.GetComponent<Collider>().isTrigger = false;
			}
		}
	}
	public void OnTriggerStay(Collider other) {
		GameObject hitGO = other.gameObject;
		Landmark landScript = hitGO.GetComponent<Landmark>();
		// Wind acts only in flight, adding windVelocity per second while the ball is inside the
		// trigger.
		if (mSTATE == STATE._FIRE) {
			if (landScript != null) {
				if (landScript.mTYPE == Landmark.TYPE._Wind) {
					mRigidbody.velocity += landScript.windVelocity * Time.deltaTime;
				}
			}
		}
	}
	public void OnCollisionEnter(Collision other) {
		// Touching anything on layer 8 ends the shot: the success effect plays at the first
		// contact and the ball is destroyed.
		if (other.gameObject.layer == 8) {
			InGameManager.Instance.SucEff(other.contacts[0].point);
			Destroy(gameObject);
		} else {
			GameObject hitGO = other.gameObject;
			Landmark landScript = hitGO.GetComponent<Landmark>();
			if (landScript != null) {
				if (landScript.mTYPE == Landmark.TYPE._NONE) {
					if (iselasticity) {
						mRigidbody.velocity = Reflect(other);
					}
					SoundManager.Instance.Play(SoundManager.Sound._hit_none);
					InGameManager.Instance.bumpEff(other.contacts[0].point);
				} else if (landScript.mTYPE == Landmark.TYPE._ONEWAY) {
					// A one-way wall is passed only if the velocity before contact points in the
					// wall's WAY direction, e.g. _RIGHT needs preVelocity.x > 0.
					bool b_pass = false;
					if (landScript.mWAY == Landmark.WAY._RIGHT) {
						if (preVelocity.x > 0)
							b_pass = true;
					} else if (landScript.mWAY == Landmark.WAY._LEFT) {
						if (preVelocity.x < 0)
							b_pass = true;
					} else if (landScript.mWAY == Landmark.WAY._UP) {
						if (preVelocity.y > 0)
							b_pass = true;
					} else if (landScript.mWAY == Landmark.WAY._DOWN) {
						if (preVelocity.y < 0)
							b_pass = true;
					}
					if (b_pass) {
						// On a pass, the ball is placed one frame past its last recorded position
						// and collision with the wall is disabled until PassCheck sees the ball
						// clear of it. The pre-contact velocity is restored, which undoes the
						// physics response.
						transform.position = prePos[prePos.Count - 1] + preVelocity * Time.deltaTime;
						Physics.IgnoreCollision(mRigidbody.GetComponent<Collider>(), other.collider);
						StartCoroutine(PassCheck(other.collider));
						mRigidbody.velocity = preVelocity;
						SoundManager.Instance.Play(SoundManager.Sound._pass_oneWay);
					} else {
						if (iselasticity) {
							mRigidbody.velocity = Reflect(other);
						}
						SoundManager.Instance.Play(SoundManager.Sound._hit_oneWay);
						InGameManager.Instance.bumpEff(other.contacts[0].point);
					}
				} else if (landScript.mTYPE == Landmark.TYPE._BOUNCE) {
					// Bounce landmarks reflect whether or not iselasticity is set.
					mRigidbody.velocity = Reflect(other);
					SoundManager.Instance.Play(SoundManager.Sound._hit_bounce);
				}
				else if (landScript.mTYPE == Landmark.TYPE._STICK) {
					// Sticking: motion is stopped and frozen, the ball's rotation is moved onto
					// its children and its own rotation is reset, and the ball is parented to the
					// hit object so it follows it.
					mRigidbody.velocity = Vector3.zero;
					mRigidbody.constraints = RigidbodyConstraints.FreezeAll;
					for (int i = 0; i < transform.childCount; i++) {
						transform.GetChild(i).localEulerAngles = transform.localEulerAngles;
					}
					transform.localEulerAngles = Vector3.zero;
					transform.parent = other.transform;
					SoundManager.Instance.Play(SoundManager.Sound._hit_stick);
				} else if (landScript.mTYPE == Landmark.TYPE._DIE) {
					// Unlike the trigger case, this only stops physics; DieEff is not called.
					mRigidbody.isKinematic = true;
				}
			}
		}
	}
	/// <summary>
	/// Searches recorded positions newest first, sphere-casting with radius nowSize along
	/// preVelocity up to 3 units against layer mask 1. The first hit on the collided object
	/// supplies the normal that preVelocity is reflected about. If none matches, preVelocity is
	/// returned unchanged, so the ball keeps its pre-contact motion.
	/// </summary>
	Vector3 Reflect(Collision hitCollision) {
		RaycastHit hit;
		for (int i = prePos.Count - 1; i >= 0; i--) {
			if (Physics.SphereCast(prePos[i], nowSize, preVelocity, out hit, 3, 1)) {
				if (hitCollision.gameObject == hit.collider.gameObject) {
					return Vector3.Reflect(preVelocity, hit.normal);
				}
			}
		}
		return preVelocity;
	}
	Vector3 Stick(Collision hitCollision) {
		Vector3 hitPoint = hitCollision.contacts[0].point;
		RaycastHit hit;
		if (Physics.Raycast(transform.position, hitPoint, out hit, 1)) {
			if (hitCollision.gameObject == hit.collider.gameObject) {
				return Vector3.MoveTowards(hitPoint, hitPoint - preVelocity, transform.localScale.x / 2);
			}
		}
		return transform.position;
	}
	/// <summary>
	/// Checks once per frame whether the ball still overlaps the passed wall within nowSize.
	/// Collision with that wall is turned back on only after a frame with no overlap.
	/// </summary>
	public IEnumerator PassCheck(Collider mCollider) {
		bool b_pass = true;
		do {
			b_pass = true;
			Collider[] c = Physics.OverlapSphere(transform.position, nowSize);
			for (int i = 0; i < c.Length; i++) {
				if (c[i] == mCollider) {
					b_pass = false;
				}
			}
			yield return 0;
		} while (!b_pass);

		Physics.IgnoreCollision(mRigidbody.GetComponent<Collider>(), mCollider, false);
	}
}
