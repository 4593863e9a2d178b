/*
 * Controls a physics object that can be carried and respawned. Each frame it checks for ground
 * below it with a box overlap and feeds the result through reactive properties; a landing spawns
 * smoke and shakes the camera. Its body stays frozen while a wipe fade plays or until the player's
 * IsIn is true, and it sets the global time scale from the pause screen. A child EmbeddedReset
 * drives the rest: an embedded signal plays death effects, and a reset signal hides the object,
 * moves it back to the stored position and brings it back after timed effects.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using System;

/// <summary>
/// 箱とかを操作した時に変わる処理
/// </summary>
public class CarryObject : MonoBehaviour
{

	public GameObject deadParticle;
	public GameObject rebornParticle;
	public GameObject rebornMiniParticle;
	public GameObject rebornFlushParticle;
	public GameObject groundSmokeParticle;

	private EmbeddedReset embeddedReset;
	private PauseScene pause;
	private Rigidbody2D rigid;
	private new Renderer renderer;
	private new Collider2D collider;
	private Collider2D embedCollider;
	/// <summary>
	/// Taken in Awake from the ResetPosition child's world position; Reset moves the object back
	/// here.
	/// </summary>
	private Vector3 resetPos;
	/// <summary>
	/// Tag of the ground currently under the object, or empty when nothing matching is under it.
	/// </summary>
	private StringReactiveProperty hitName = new StringReactiveProperty( string.Empty );
	/// <summary>
	/// Tag of the ground just left; GroundCheck sets it and clears hitName in the same frame.
	/// </summary>
	private StringReactiveProperty exitHitName = new StringReactiveProperty( string.Empty );
	private BoolReactiveProperty isGround = new BoolReactiveProperty();
	private void Awake()
	{

		// Expects a child named ResetPosition; it is deactivated once its position is stored, so
		// it acts only as a marker.
		Transform defaultTr = transform.Find( "ResetPosition" ).transform;
		resetPos = defaultTr.position;
		defaultTr.gameObject.SetActive( false );
	}

	private void Start()
	{
		// The property pushes its initial false on subscribe and only pushes changed values, so
		// Skip(2) drops that and the first landing; smoke appears from the second false-to-true
		// change on.
		isGround.Skip( 2 ).Where( b => b == true ).Subscribe( b =>
		{
			Instantiate( groundSmokeParticle, GetGroundPos(), Quaternion.identity );
			Camera.main.GetComponent<ShakeCamera>().Shake( 5f );
		} ).AddTo( gameObject );


		// hitName only emits on change, so this fires once per new ground tag rather than every
		// frame.
		hitName.Where( name => name != string.Empty ).Where( name => IsHitTagNames( name ) ).Subscribe( name =>
		{
			isGround.Value = true;
		} ).AddTo( gameObject );

		// Non-empty values appear here only when contact ends, which marks the object as airborne.
		exitHitName.Where( name => name != string.Empty ).Subscribe( name =>
		{
			isGround.Value = false;
		} ).AddTo( gameObject );
		//地面接触判定
		embeddedReset = GetComponentInChildren<EmbeddedReset>();
		// Dead only plays effects; moving the object back is left to the OnReset stream.
		embeddedReset.isEmbedded.Where( a => a == true ).Subscribe( _ => Dead() ).AddTo( gameObject );
		embeddedReset.OnReset.Subscribe( defult => Reset() ).AddTo( this );

		// The pause screen is optional; without it StopInPause returns at once and never touches
		// the time scale.
		var ob = GameObject.Find( "Pause" );
		if ( ob != null )
		{
			pause = ob.GetComponent<PauseScene>();
		}
		rigid = GetComponent<Rigidbody2D>();
		renderer = GetComponent<Renderer>();
		collider = GetComponent<Collider2D>();
		// The collider on the EmbeddedReset's own object, toggled together with this object's
		// collider during a reset.
		embedCollider = embeddedReset.GetComponent<Collider2D>();
	}

	private bool IsHitTagNames( string tag )
	{
		return tag == "Floor" || tag == "Slope" || tag == "OneWayWall" || tag == "Player";
	}

	private Vector3 GetGroundPos()
	{
		Vector3 pos = transform.position;
		// The ground probe is centred 16 units below the pivot; with the 31 by 2 box it covers y
		// from -17 to -15 relative to the object.
		pos.y -= 16;
		return pos;
	}

	private void Update()
	{
		// Constraints are set before the ground check, so a frozen body still updates its ground
		// state.
		StopInFade();
		StopInPause();
		GroundCheck();
	}
	private void GroundCheck()
	{
		// Only colliders with one of the four ground tags count; the first one found decides
		// hitName.
		var hits = Physics2D.OverlapBoxAll( GetGroundPos(), GetGroundHitSize(), 0 ).Where( h => IsHitTagNames( h.tag ) ).ToList();
		var hit = hits.FirstOrDefault();
		if ( hit != null )
		{
			hitName.Value = hit.tag;
			exitHitName.Value = string.Empty;
		}
		else
		{
			// exitHitName is emptied on every contact, so each later leave emits a fresh value.
			exitHitName.Value = hitName.Value;
			hitName.Value = string.Empty;
		}
	}

	private Vector2 GetGroundHitSize()
	{
		int x = 31;
		int y = 2;
		return new Vector2( x, y );
	}
	private void OnDrawGizmos()
	{
		Gizmos.DrawCube( GetGroundPos(), GetGroundHitSize() );
	}

	private void StopInPause()
	{
		//ポーズが存在しないなら停止しない
		if ( pause == null )
		{
			return;
		}
		int time;
		if ( pause.GetIsPause() )
		{
			time = 0;
		}
		else
		{
			time = 1;
		}
		// Time.timeScale is global, so a pause stops every timed and physics update in the scene,
		// not only this object.
		Time.timeScale = time;
	}

	private void StopInFade()
	{
		//フェードやってないか　渡してないなら停止
		if ( IsFade() || !IsPlayerGoalIn() )
		{
			// Frozen while either wipe fade is playing or while the player's IsIn is false or no
			// player is found.
			rigid.constraints = RigidbodyConstraints2D.FreezeAll;
		}
		else
		{
			rigid.constraints = RigidbodyConstraints2D.None;
		}
	}

	private bool IsPlayerGoalIn()
	{
		var playerObject = GameObject.FindWithTag( "Player" );
		if ( playerObject == null )
		{
			return false;
		}
		var player = playerObject.GetComponent<PlayerControl>();
		if ( player == null )
		{
			return false;
		}
		return player.IsIn;
	}

	// フェードの存在情報
	private bool IsFade()
	{
		// Looked up by name every frame; a fade counts only if its WipeFade reports Playing.
		var inObject = GameObject.Find( "FadeIn" );
		var outObject = GameObject.Find( "FadeOut" );
		if ( inObject == null && outObject == null )
		{
			return false;
		}

		var inFade = inObject != null ? inObject.GetComponent<WipeFade>() : null;
		var outFade = outObject != null ? outObject.GetComponent<WipeFade>() : null;
		if ( inFade == null && outFade == null )
		{
			return false;
		}

		return ( inFade != null && inFade.Playing() ) || ( outFade != null && outFade.Playing() );
	}

	private void Dead()
	{
		int power = 10;
		// Range gives 1 to 1.5, so the value passed to PlayOnShot is between 2 and 2.5.
		var random = UnityEngine.Random.Range( 1f, 1.5f );
		Instantiate( deadParticle, transform.position, Quaternion.identity );
		Camera.main.GetComponent<ShakeCamera>().Shake( power );
		AudioManager.instance.PlayOnShot( AudioKey.Se_Home_Die, 1f + random );
	}

	private void Reset()
	{
		// Hiding, disabling both colliders and going kinematic first keeps the object from
		// interacting while it waits at resetPos.
		embeddedReset.enabled = false;
		embedCollider.enabled = false;
		renderer.enabled = false;
		collider.enabled = false;
		rigid.isKinematic = true;
		transform.position = resetPos;
		transform.rotation = Quaternion.identity;
		// Velocities are zeroed so the body does not carry its old momentum after respawning.
		rigid.velocity = Vector2.zero;
		rigid.angularVelocity = 0;

		// Timeline after the reset: rebornParticle after resetLoadTime seconds, the reset sound
		// 0.25 s later, and the object re-enabled 1 s after the particle.
		Observable.Timer( TimeSpan.FromSeconds( embeddedReset.resetLoadTime ) ).Subscribe( time =>
		{
			Instantiate( rebornParticle, resetPos, Quaternion.identity );
			Observable.Timer( TimeSpan.FromSeconds( 0.25 ) ).Subscribe( time2 =>
			{
				AudioManager.instance.PlayOnShot( AudioKey.Se_Pull_Reset );
			} );
			Observable.Timer( TimeSpan.FromSeconds( 1 ) ).Subscribe( time2 =>
			{
				// The timer can fire after these objects are destroyed, and Unity's null check
				// then stops the re-enable.
				if ( embedCollider == null || embeddedReset == null )
				{
					return;
				}
				embeddedReset.enabled = true;
				embedCollider.enabled = true;
				renderer.enabled = true;
				collider.enabled = true;
				rigid.isKinematic = false;
				Instantiate( rebornMiniParticle, resetPos, Quaternion.identity );
				Instantiate( rebornFlushParticle, resetPos, Quaternion.identity );
			} );
		} );
	}
}
