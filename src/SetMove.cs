/*
 * Drives a "Box" child between its start position and the "EndPos" child, shifted by half the box
 * size. A box without a PushSwitch moves back and forth on its own, pausing timeSet frames at each
 * end. With a switch, switchOn drives it toward the end and off drives it back. Each frame it
 * reports its state and displacement to LiftMove and to an optional "Ladders" LiftMove.
 */
using UnityEngine;

public class SetMove : MonoBehaviour
{
	public float speed = 3f;
	public int timeSet = 100;

	private GameObject endObj;
	private GameObject box;
	private LiftMove liftMove;
	private LiftMove laddersLiftMove;
	public PushSwitch switchs;

	private int time;
	private bool timeFlag;
	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3 boxPos;
	private Vector3 beforeBoxPos;
	private Vector3 move;
	private Vector3 center;
	private float leftX;
	private float rightX;
	private float upY;
	private float bottomY;
	private SpriteRenderer spr;
	private bool flag;
	private bool max;


	void Awake()
	{
		box = gameObject.transform.Find("Box").gameObject;
		spr = box.GetComponent<SpriteRenderer>();
		liftMove = box.GetComponent<LiftMove>();

		if (box.transform.Find("Ladders") != null) laddersLiftMove = box.transform.Find("Ladders").GetComponent<LiftMove>();
		endObj = transform.Find("EndPos").gameObject;
	}

	void Start()
	{
		BoxSet();
		MoveSet();
		Reset();

		box.transform.position = startPos;
		boxPos = box.transform.position;
		Set();
	}

	void Update()
	{
		// LiftMove is reset first each frame; PlayerMove passes the real motion later only if the
		// box moved.
		liftMove.Move(false, Vector3.zero);
		if (laddersLiftMove != null) laddersLiftMove.Move(false, Vector3.zero);
		TimeSet();

		if (timeFlag)
		{
			AreaX();
			AreaY();
			// While paused, the box is only clamped and its transform is not written.
			return;
		}

		beforeBoxPos = boxPos;
		Move();
		Area();

		box.transform.position = boxPos;
		PlayerMove();
	}

	//初期化
	private void Set()
	{
		timeFlag = false;
		time = 0;
		SetX();
		SetY();
		AreaX();
		AreaY();
	}

	//X軸設定
	private void SetX()
	{
		leftX = (startPos.x < endPos.x) ? startPos.x : endPos.x;
		rightX = (startPos.x < endPos.x) ? endPos.x : startPos.x;
	}

	//Y軸設定
	private void SetY()
	{
		upY = (startPos.y < endPos.y) ? endPos.y : startPos.y;
		bottomY = (startPos.y < endPos.y) ? startPos.y : endPos.y;
	}

	private void BoxSet()
	{
		float width = box.transform.localScale.x * spr.size.x / 2f;
		float height = box.transform.localScale.y * spr.size.y / 2f;

		// Example: scale 2 and sprite size (1,1) give (-1, 1, 0). The end point becomes EndPos
		// moved left by half the width and up by half the height. MoveSet relies on this, so
		// BoxSet must run first.
		center = new Vector3(-width, height, 0);
	}

	private void MoveSet()
	{
		startPos = box.transform.position;
		endPos = endObj.transform.position + center;
		move = endPos - startPos;
		move.Normalize();
	}

	private void TimeSet()
	{
		if (switchs != null) return;

		liftMove.Flag(true);
		if (laddersLiftMove != null) laddersLiftMove.Flag(true);

		// The pause counts frames, not seconds, and only for boxes without a switch.
		if (timeFlag) time++;
		if (time < timeSet)return;

		timeFlag = false;
		time = 0;
	}

	private void Reset()
	{
		endObj.SetActive(false);
	}

	//移動処理
	private void Move()
	{
		NotSwitchMove();
		Moveing();
	}

	//スイッチが押されたことにより移動する床
	private void Moveing()
	{
		if (switchs == null) return;

		Vector3 dir = (switchs.switchOn) ? move * speed : -move * speed;
		boxPos += dir * Time.deltaTime;
	}

	//スイッチに関係のない床
	private void NotSwitchMove()
	{
		if (switchs != null) return;

		Vector3 dir = (flag) ? move * speed : -move * speed;
		boxPos += dir * Time.deltaTime;
	}

	private void Area()
	{
		AreaX();
		AreaY();
		Vector3 leftTop = new Vector3(leftX, upY, boxPos.z);
		Vector3 leftBottom = new Vector3(leftX, bottomY, boxPos.z);
		Vector3 rightTop = new Vector3(rightX, upY, boxPos.z);
		Vector3 rightBottom = new Vector3(rightX, bottomY, boxPos.z);

		//場所が端と等しかったら
		if (boxPos == leftTop || boxPos == leftBottom || boxPos == rightTop || boxPos == rightBottom)
		{
			flag = !flag;
			max = true;
			timeFlag = switchs == null;
		}
		else
		{
			max = false;
		}
	}

	//X軸
	private void AreaX()
	{
		float x = (boxPos.x <= leftX) ? leftX : (boxPos.x >= rightX) ? rightX : boxPos.x;
		boxPos = new Vector3(x, boxPos.y, boxPos.z);
	}

	//Y軸
	private void AreaY()
	{
		float y = (boxPos.y <= bottomY) ? bottomY : (boxPos.y >= upY) ? upY : boxPos.y;
		boxPos = new Vector3(boxPos.x, y, boxPos.z);
	}

	//プレイヤーの処理
	private void PlayerMove()
	{
		liftMove.Flag(max);
		if (laddersLiftMove != null) laddersLiftMove.Flag(max);

		//位置が変わっているなら
		if (beforeBoxPos == boxPos) return;

		bool isFlag = (switchs == null) ? flag : switchs.switchOn;
		//speed...スピード　Time.deltaTime...さっきの位置から今の位置に移動するまでにかかる時間
		liftMove.Move(isFlag, move * speed * Time.deltaTime);
		if (laddersLiftMove != null) laddersLiftMove.Move(isFlag, move * speed * Time.deltaTime);
	}
}
