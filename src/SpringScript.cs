/*
 * Bounces Player, Block and Ball bodies by flipping vertical velocity and adding 100 in the new
 * direction, plus 100 more upward for a Player holding Space, capped at ±1200. Example: falling at
 * -300 becomes 400, or 500 with Space.
 */
using UnityEngine;

public class SpringScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag != "Player" && col.gameObject.tag != "Block" && col.gameObject.tag != "Ball") return;
		Rigidbody2D rigid = col.transform.GetComponent<Rigidbody2D>();
		Vector2 velocity = rigid.velocity;

		velocity.y = velocity.y * -1;
		if (velocity.y > 0f) velocity.y = velocity.y + 100;
		if (velocity.y < 0f) velocity.y = velocity.y - 100;
		if (velocity.y > 0f && col.gameObject.tag == "Player") if (Input.GetKey(KeyCode.Space)) velocity.y = velocity.y + 100;

		if (velocity.y > 1200f) velocity.y = 1200f;
		if (velocity.y < -1200f) velocity.y = -1200f;

		rigid.velocity = velocity;

	}



}
