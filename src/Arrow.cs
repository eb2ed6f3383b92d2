/*
 * Flies an arrow each physics step by pushing its rigidbody along the parent's forward axis,
 * adding downward velocity and spinning it. Each frame, Update casts a ray from the last position
 * to the tip to find hits. Any hit ends at OnImpact: a protective bubble destroys the arrow, and a
 * layer 11 surface either deflects it off rock or sticks it with a puff and a sound. An explosive
 * arrow also spawns an explosion and is removed. The Used flag, set on impact, stops all three
 * per-frame paths.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
	public enum ArrowTypes
	{
		Normal,
		Explosive
	}

	public ArrowTypes ArrowType;

	/// <summary>
	/// Spin rate in degrees per second, applied about the local x axis each physics step.
	/// </summary>
	private Vector3 m_kVel = new Vector3(5f, 0f, 0f);

	[HideInInspector]
	public bool Used;

	private static readonly float EXPLOSION_RADIUS = 25f;

	private float m_fSpeed;

	private float m_fWeight;

	public LayerMask GroundLayer;

	public GameObject ArrowExplosionPrefab;

	/// <summary>
	/// Shared by all arrows, so the bubble dialog appears on the first bubble hit only, not once
	/// per arrow.
	/// </summary>
	private static bool ProtectiveArrowBubbleAdviceShown;

	/// <summary>
	/// Rigidbody position at the previous Update and the start of the next sweep ray.
	/// </summary>
	private Vector3 prevPos;

	public static int GetBehaviourID()
	{
		return 641662483;
	}

	private void Awake()
	{
		// Bounds the life of an arrow that never hits anything.
		UnityEngine.Object.Destroy(base.gameObject, 2f);
		// ArrowType is read here, so it must be set on the prefab; Awake runs inside Instantiate,
		// before a caller could change it.
		if (ArrowType == ArrowTypes.Normal)
		{
			m_fSpeed = 75f;
			m_fWeight = 3f;
		}
		else if (ArrowType == ArrowTypes.Explosive)
		{
			m_fSpeed = 25f;
			m_fWeight = 10f;
		}
	}

	private void Start()
	{
		prevPos = base.transform.position;
	}

	public void OnImpact(GameObject kTarget)
	{
		Used = true;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		// Rock hits are not parented to the target.
		if (kTarget.tag != "Rock")
		{
			GetComponent<Rigidbody>().transform.parent = kTarget.transform;
		}
		// Needs a grandchild at index 0 under child 0; it is removed 0.3 seconds after impact.
		UnityEngine.Object.Destroy(base.transform.GetChild(0).GetChild(0).gameObject, 0.3f);
		UnityEngine.Object.Destroy(base.gameObject, 3f);
		// Rock deflects only while gravity is off; with gravity on it drops to the generic puff,
		// since no later branch tests for Rock.
		if (kTarget.tag == "Rock" && !GetComponent<Rigidbody>().useGravity)
		{
			Effects.AddCachedEffect(GetComponent<Rigidbody>().position, EposEffects.Instance.RockPuff, 2f, true);
			GameAudioManager.Instance.PlaySound("arrow_rock", 0.6f);
			ArrowTarget.Deflect(GetComponent<Collider>());
			return;
		}
		if (kTarget.tag == "Grass")
		{
			Effects.AddCachedEffect(GetComponent<Rigidbody>().position, EposEffects.Instance.GrassPuff, 2f, true);
			GameAudioManager.Instance.PlaySound("arrow_paper", 0.36f);
		}
		else if (kTarget.tag == "Wood")
		{
			Effects.AddCachedEffect(GetComponent<Rigidbody>().position, EposEffects.Instance.WoodPuff, 2f, true);
			GameAudioManager.Instance.PlaySound("arrow_wood", false);
		}
		else if (kTarget.tag == "Dirt")
		{
			Effects.AddCachedEffect(GetComponent<Rigidbody>().position, EposEffects.Instance.DirtPuff, 2f, true);
			GameAudioManager.Instance.PlaySound("arrow_ground", false);
		}
		else
		{
			Effects.AddCachedEffect(GetComponent<Rigidbody>().position, EposEffects.Instance.GenericPuff, 2f, true);
			GameAudioManager.Instance.PlaySound("arrow_ground", false);
		}
		// Kinematic from here, so physics no longer moves the stuck arrow.
		GetComponent<Rigidbody>().isKinematic = true;
		if (ArrowType == ArrowTypes.Explosive)
		{
			GameAudioManager.Instance.PlaySoundRange("explosive_arrow", 2);
			UnityEngine.Object.Instantiate(ArrowExplosionPrefab, base.transform.position, Quaternion.identity);
			CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.03f, 0.1f, 0.1f, 0.1f, true, true);
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(EposEffects.Instance.ExplosiveArrowEffect, base.transform.position, Quaternion.identity), 3f);
			// Explosive arrows go at once instead of waiting out the three-second delay above.
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// Stops Update and FixedUpdate from running again.
		base.enabled = false;
	}

	private void FixedUpdate()
	{
		if (Used)
		{
			return;
		}
		// In FixedUpdate this is the fixed step: at 0.02 s a normal arrow moves 1.5 units and
		// gains 0.06 downward velocity per step, an explosive one 0.5 and 0.2.
		float deltaTime = Time.deltaTime;
		// Needs a parent, whose forward sets the direction; only the drop goes through velocity.
		GetComponent<Rigidbody>().position += base.transform.parent.forward * m_fSpeed * deltaTime;
		GetComponent<Rigidbody>().velocity += Vector3.down * m_fWeight * deltaTime;
		Quaternion spin = Quaternion.Euler(m_kVel * deltaTime);
		GetComponent<Rigidbody>().MoveRotation(GetComponent<Rigidbody>().rotation * spin);
	}

	private void OnCollisionEnter(Collision theCollision)
	{
		// Layer 11 is the only layer that counts as an impact, here and in Update's sweep.
		if (!Used && theCollision.collider.gameObject.layer == 11)
		{
			OnImpact(theCollision.collider.gameObject);
		}
	}

	private void Update()
	{
		if (Used)
		{
			return;
		}
		Vector3 origin = prevPos;
		Vector3 tipPos = GetComponent<Rigidbody>().transform.TransformPoint(-Vector3.up * 1.2f);
		Vector3 travel = tipPos - prevPos;
		Vector3 normalized = travel.normalized;
		Debug.DrawRay(origin, travel, Color.red, 1f);
		RaycastHit[] hits = WorldGame.Instance.ArrowRaycast(origin, normalized, travel.magnitude);
		// The next ray starts at the body, not the tip, so consecutive rays overlap by about the
		// tip offset.
		prevPos = GetComponent<Rigidbody>().position;
		bool inBowChallenge = false;
		if (BowChallengesManager.Instance != null && BowChallengesManager.Instance.IsInChallenge)
		{
			inBowChallenge = true;
		}
		for (int i = 0; i < hits.Length; i++)
		{
			RaycastHit raycastHit = hits[i];
			ProtectiveArrowBubble protectiveArrowBubble = raycastHit.collider.gameObject.GetComponentInParent<ProtectiveArrowBubble>();
			// In a bow challenge bubbles are ignored and only the layer decides.
			if (inBowChallenge)
			{
				protectiveArrowBubble = null;
			}
			// Hits are taken in array order; the first bubble or layer 11 hit ends the scan.
			if (protectiveArrowBubble != null)
			{
				if (!ProtectiveArrowBubbleAdviceShown)
				{
					WorldGame.Instance.BowHUD.gameObject.SetActive(false);
					DialogsManager.Instance.ShowDialog("ProtectiveBubbleDialog", base.gameObject);
					ProtectiveArrowBubbleAdviceShown = true;
				}
				GameUtils.Instantiate(this, EposEffects.Instance.ProtectiveBubbleFX, protectiveArrowBubble.transform.position, protectiveArrowBubble.transform.rotation, 1f);
				GameUtils.Instantiate(this, EposEffects.Instance.ProtectiveBubbleFXSmash, raycastHit.point, Quaternion.identity, 0.3f);
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			else if (raycastHit.collider.gameObject.layer == 11 || protectiveArrowBubble != null)
			{
				WorldGame.Instance.AddDebugSphere(raycastHit.point, 2f);
				OnImpact(raycastHit.collider.gameObject);
				return;
			}
		}
	}
}
