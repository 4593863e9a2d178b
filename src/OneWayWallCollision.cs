/*
 * Controls when the player passes through one-way floors tagged OneWayWall. SetCollision does the
 * passing through by toggling Physics2D.IgnoreLayerCollision between layers 11 and 12 for the
 * whole physics scene, and isCollisioning mirrors that state. Each frame HitCollision probes a box
 * around the player and feeds two UniRx reactive properties: starting to overlap turns collision
 * off and sets ispiled, and leaving turns it back on. OnCollisionStay2D also turns it off while
 * jumping up through a floor or when down or jump is pressed on one, and Update restores it after
 * a fast fall while isOvelap is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
//====================================================
//[Player]乗っている壁の当たり判定 : OneWayWallaCollider
//概要:通り抜け床のあたり判定の制御
//====================================================
public class OneWayWallCollision : MonoBehaviour
{
	//当たりを無視しない親が作ったオブジェクト

	[SerializeField]
	private Collider2D embeddedcollider;
	private List<GameObject> realOneWayWall = new List<GameObject>();

	private StringReactiveProperty hitName = new StringReactiveProperty(string.Empty);
	private StringReactiveProperty exitHitName = new StringReactiveProperty(string.Empty);

	private Vector3 OneWayWallPos;

	public bool isCollisioning;

	public bool isOvelap;

	private JumpScript jumpScript;

	public bool isdrop;
	public bool ispiled;
	private void Awake()
	{
		jumpScript = GetComponentInChildren<JumpScript>();
		if (GameObject.FindGameObjectWithTag("OneWayWall"))
		{
			realOneWayWall = GameObject.FindGameObjectsWithTag("OneWayWall").ToList();
		}
	}

	// Start is called before the first frame update
	void Start()
	{
		isCollisioning = false;
		isOvelap = false;
		OneWayWallPos = Vector3.zero;
		SetCollision(false);
		//床のあたり判定を持つオブジェクト事に当たり判定無視
		if (realOneWayWall.Count != 0)
		{
			foreach (var f in realOneWayWall)
			{
				// embeddedcollider never collides with any OneWayWall found in Awake.
				Physics2D.IgnoreCollision(embeddedcollider, f.GetComponent<Collider2D>(), true);
			}
		}

		HitName();
		HitExitName();
		isdrop = false;
	}

	// Update is called once per frame
	void Update()
	{
		HitCollision();
		if (GetComponent<PlayerControl>().ladScript.isLadder)
		{
			return;
		}
		//ジャンプして乗ったところにいる間はなし
		if (isOvelap)
		{
			// Velocity below -300 means falling faster than 300 units per second; this ends the
			// isOvelap pass-through and makes floors solid again.
			if (GetComponent<PlayerControl>().velocity.y < -300f)
			{
				isOvelap = false;
				SetCollision(false);

			}
		}
	}

	/// <summary>
	/// コライダーに湯れているときのみ取得
	/// </summary>
	/// <param name="col"></param>
	private void OnCollisionStay2D(UnityEngine.Collision2D col)
	{
		if (!GetComponent<PlayerControl>().IsIn)
		{
			return;
		}

		if (!col.transform.CompareTag("OneWayWall"))
		{
			return;
		}

		if (InputManager.instance.GetKey(Code.Camera))
		{
			return;
		}

		if (GetComponent<PlayerControl>().ladScript.isLadder)
		{
			return;
		}

		// Rising through a floor mid-jump turns collision off once; checking both flags keeps the
		// toggle from repeating.
		if (!jumpScript.isGround.Value && jumpScript.isJump)
		{
			if (!isOvelap && !isCollisioning)
			{
				SetCollision(true);
			}
		}


		bool jump = (ispiled && InputManager.instance.GetKeyDown(Code.Jump));
		//接地状態の時、上から落ちられるものを十字を下に押したら
		bool isdown = (jumpScript.isGround.Value && jumpScript.isOneWayWall && InputManager.instance.GetDownDown());
		// Either input records the floor's local position and lets the player drop or jump through
		// it.
		if (isdown || jump)
		{

			OneWayWallPos = col.transform.localPosition;
			SetCollision(true);

		}
	}

	public void SetCollision(bool flag)
	{
		isCollisioning = flag;
		Physics2D.IgnoreLayerCollision(11, 12, flag);
	}

	public void jumpeCollision(bool flag)
	{
		isOvelap = flag;
	}

	private void HitCollision()
	{
		var pos = TransformEx.GetPos2D(this.transform);
		pos.y -= 10;
		// The probe is a 40 by 58 box centred 10 units below the player, and only colliders tagged
		// OneWayWall count.
		var result = Physics2D.OverlapBoxAll(pos, new Vector2(40, 58), 0).Where(h => h.tag == "OneWayWall");
		var one = result.FirstOrDefault();
		if (one != null)
		{
			// Stores the tag, not a name. ReactiveProperty publishes only when the value changes,
			// so the subscriber in HitName fires once per entry.
			hitName.Value = one.tag;
		}
		else
		{
			// On the first frame with no overlap, exitHitName takes the tag and fires HitExitName
			// once; on later frames it takes the now-empty value, which the filter ignores.
			exitHitName.Value = hitName.Value;
			hitName.Value = string.Empty;
		}
	}

	private void HitName()
	{
		// Subscribing also delivers the current value at once, and the empty start value is
		// filtered out. AddTo ends the subscription when this GameObject is destroyed.
		this.hitName
			.Where(name => name != string.Empty)//名前が付いていたら
			.Subscribe(name =>
			{
				ispiled = true;
				SetCollision(true);
			})
			.AddTo(this.gameObject);
	}

	private void HitExitName()
	{
		this.exitHitName
			.Where(name => name != string.Empty)//名前が付いていたら
			.Subscribe(name =>
			{
				ispiled = false;
				if (isCollisioning)
				{
					SetCollision(false);
				}
			})
			.AddTo(this.gameObject);
	}
}
