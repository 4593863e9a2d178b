/*
 * Runs a mask sequence in three phases driven by Update. Until the player enters the trigger, the
 * mask bobs up and down. On entry the animator pauses, the player is put into production mode, and
 * the mask moves to stopPos. There the animator resumes and the Mask sound plays until the
 * Mask@Middle state has played through, which sets isFinish. After that the mask chases the
 * falling player, and the player is frozen at a low height. Once the mask reaches the player, the
 * fadeOut WipeFade starts from that point and nextProduction follows its completion.
 */
using UnityEngine;
public class MaskAnimation : MonoBehaviour
{
	[SerializeField]
	private GameObject player;
	[SerializeField]
	private GameObject fadeOut;
	[SerializeField]
	private Transform stopPos;
	[SerializeField]
	private float riseSpeed = 40f;
	[SerializeField]
	private float dropSpeed = 60f;
	public bool isStart { get; private set; }
	public bool isFinish { get; private set; }
	public bool nextProduction { get; private set; }

	private Animator anim;
	// Start is called before the first frame update
	void Start()
    {
		anim = GetComponent<Animator>();
		isStart = false;
		isFinish = false;
		nextProduction = false;
	}

    // Update is called once per frame
    void Update()
    {
		//画面に登場
		MoveProduction();
		//画面から退場
		LastProdection();
		
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (!col.CompareTag("Player"))
        {
			return;
        }
		anim.speed = 0f;
		isStart = true;
		player.GetComponent<PlayerControl>().isProduction = true;
		player.GetComponentInChildren<Animator>().SetBool("isWalk", false);
	}

	private void MoveProduction()
    {
		if (!isStart)
		{
			MaskPingPong();
		}
		else
		{
			FinishProdection();
		}
	}

	/// <summary>
	/// 仮面PingPong
	/// </summary>
	private void MaskPingPong()
	{
		const float mask_Time = 5f;
		const float mask_UptTime = 1.0f;
		const float mask_Distance = 2.5f;
		const float mask_Plus = 2f;
		// PingPong(Time.time * 5, 5) swings from 0 to 5 and back, rising over one second. After
		// adding 2.5 and doubling, local Y therefore cycles between 5 and 15 every two seconds.
		TransformEx.SetLocalPosY(transform, (Mathf.PingPong(Time.time * Mathf.Abs(mask_Time) / mask_UptTime, Mathf.Abs(mask_Time)) + mask_Distance) * mask_Plus);
	}

	private void FinishProdection()
	{
		if (isFinish)
		{
			return;
		}

		// Exact equality works because MoveTowards lands exactly on the target once the remaining
		// distance fits within one step.
		if (TransformEx.GetPos2D(transform) == TransformEx.GetPos2D(stopPos))
		{
			anim.speed = 1f;
			anim.SetBool("IsStart", isStart);

			// Checked every frame at stopPos so the sound is not restarted while it is still
			// playing.
			if (!AudioManager.instance.IsPlaying(AudioKey.Mask))
            {
				AudioManager.instance.Play(AudioKey.Mask);
            }
			
			AnimationFinish();
		}
		else
		{
			TransformEx.SetPos2D(transform,Vector2.MoveTowards(TransformEx.GetPos2D(transform), TransformEx.GetPos2D(stopPos), riseSpeed * Time.deltaTime));
		}
	}

	/// <summary>
	/// 掃除機に吸い込まれる演出
	/// </summary>
	private void LastProdection()
    {
		if (!isFinish)
		{
			return;
		}

		Vector2 playerPos = TransformEx.GetPos2D(player.transform);
		//掃除機の場所
		const int LIMIT = -360;
		const int V_WIDTH = 300;
		const float CAPTURE_POS = 40f;
		//吸い込まれそうになったら、仮面が捕まえに来てくれる
		if (playerPos.y + CAPTURE_POS < LIMIT + V_WIDTH)
		{
			// The mask chases when player y + 40 < -60, that is below y -100. The player is frozen
			// once y + 40 <= -360, that is at y -400 or lower. A player at y -250 is chased but
			// not yet frozen.
			TransformEx.SetPos2D(transform, Vector2.MoveTowards(TransformEx.GetPos2D(transform), TransformEx.GetPos2D(player.transform), dropSpeed * Time.deltaTime));

		}

		if (TransformEx.GetPos2D(player.transform).y  + CAPTURE_POS > LIMIT)
		{
			return;
		}

		// Freezing X, Y and rotation stops the fall so the chasing mask can reach the exact same
		// position.
		player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;

		if (TransformEx.GetPos2D(transform) != TransformEx.GetPos2D(player.transform))
		{
			return;
		}

		// Set on every frame while the positions match; nextProduction becomes true only when that
		// WipeFade reports it has finished.
		fadeOut.GetComponent<WipeFade>().fadeStart = true;
		fadeOut.GetComponent<WipeFade>().clearPos = TransformEx.GetPos2D(transform);
		nextProduction = fadeOut.GetComponent<WipeFade>().fadeFinish;
	}

	private void AnimationFinish()
	{
		AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);

		// normalizedTime above 1 means the state has played through at least once.
		if (stateInfo.IsName("Mask@Middle") && stateInfo.normalizedTime > 1.0f)
		{
			isFinish = true;
		}
		anim.SetBool("IsFinish", isFinish);
	}
}
