/*
 * Runs the stage intro and outro. It fades in the stage name, starts the goal animator after the
 * FadeIn wipe finishes, then releases the player animation and spawns a door at the player, and it
 * plays the door particle again when the stage ends. Start prepares both parts, and Update runs
 * NameScript and DoorScript every frame. DoorScript moves through isCount, isAnim and isEnd: it
 * waits for the goal's OpenIdle or Close clip before counting playerWaitTime, and scenes without a
 * Goal go straight to that count. Many lookups are by object name, so the FadeIn, FadeOut, Pause,
 * ResetArea and NamePallet objects shape what happens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

public class StartManager : MonoBehaviour
{
	GameObject player;
	Animator playerAnim;
	Animator goal;
	RuleManager reset;

	bool isAnim;
	bool isCount;
	bool isEnd;
	bool isGoal;
	bool isStartSound;
	bool isAlpha;
	/// <summary>
	/// Shared timer: GoalSet counts up to goalWaitTime and sets it back to 0, and PlayerAnim then
	/// reuses it for playerWaitTime.
	/// </summary>
	float count;
	/// <summary>
	/// Input to the sine used for the stage name's fade; it grows by deltaTime / 1000 each frame.
	/// </summary>
	float alpha;

	[ SerializeField ]
	float goalWaitTime = 0.5f;

	[ SerializeField ]
	float playerWaitTime = 0.5f;

	//! ステージ名
	Text sceneName;

	void Start()
	{
		isStartSound = false;
		NameScriptStart();
		DoorScriptStart();
		count = 0;
		alpha = 0;
		isAlpha = false;

		SaveScript.Set();
		if ( GameObject.Find( "ResetArea" ) != null )
		{
			reset = GameObject.Find( "ResetArea" ).GetComponent<RuleManager>();
		}

		if( SceneManager.GetActiveScene().name.Contains( "Title" ) )
		{
			AudioManager.instance.Play( AudioKey.Bgm_Title );
		}
	}

	void Update()
	{
		NameScript();
		DoorScript();
	}

	//==================================//
	//		  ドアの開け閉め処理		//
	//==================================//

	void DoorScriptStart()
	{
		player = GameObject.FindWithTag( "Player" );
		// The Animator is expected on the player's fourth child (index 3); Credit scenes use
		// maskPlayer's Animator instead.
		playerAnim = player.transform.GetChild( 3 ).GetComponent<Animator>();
		var scene = SceneManager.GetActiveScene();
		if(scene.name.Contains("Credit"))
		{
			playerAnim = player.GetComponent<PlayerControl>().maskPlayer.GetComponent<Animator>();
		}
		if(GameObject.FindWithTag("Goal") != null)
		{
			goal = GameObject.FindWithTag("Goal").GetComponent<Animator>();
			// The goal animation is held at speed 0 until GoalSet starts it.
			goal.speed = 0;
		}
		
		isAnim = isCount = isEnd = isGoal = false;

		if ( !SceneManager.GetActiveScene().name.Contains( "Title" ) )
		{
			// Outside Title scenes the player animation is frozen until PlayerAnim releases it.
			playerAnim.speed = 0;
		}
	}

	void DoorScript()
	{
		// GoalEnd runs before the early returns, so the end check still happens after isAnim is
		// set.
		GoalEnd();

		if ( isAnim )
		{
			return;
		}

		if ( isCount )
		{
			PlayerAnim();
			return;
		}

		// With no goal there is no door clip to wait for, so the player count starts at once.
		if ( goal == null )
		{
			isCount = true;
			return;
		}

		GoalSet();

		AnimationClip goalClip = null;

		ClipSet( ref goalClip );

		if ( goalClip == null )
		{
			return;
		}
		if ( ClipName( goalClip.name ) )
		{
			// The door sound plays at most once, and never in scenes whose name contains Opening.
			if ( !isStartSound )
			{
				if ( !SceneManager.GetActiveScene().name.Contains( "Opening" ) )
				{
					AudioManager.instance.PlayOnShot( AudioKey.Se_Door );
					isStartSound = true;
				}
			}
			isCount = true;
		}
	}

	//！ ゴール時のパーティクルの設定
	void ParticleSet()
	{
		if ( Resources.Load( "Effect/DoorParticle" ) == null )
		{
			return;
		}

		GameObject Particle = ( GameObject )Resources.Load( "Effect/DoorParticle" );

		if ( Particle.GetComponent < ParticleSystem >() == null )
		{
			return;
		}

		GameObject particle = Instantiate( Particle, new Vector3( 0f, 0f, 0f ), Quaternion.identity );
		Vector3 pos = goal.transform.position;
		// The particle is parented to the goal and placed 60 units below it.
		pos.y -= 60;
		particle.transform.parent = goal.transform;
		particle.transform.position = pos;

		InputManager.instance.SetValumTime();
	}

	//! ゴール設置
	void GoalSet()
	{
		// Expects a FadeIn object with a WipeFade, and waits for its fadeFinish; after that, goal
		// speed 1 marks that the goal has already started.
		if ( GameObject.Find( "FadeIn" ).GetComponent<WipeFade>().fadeFinish == false )
		{
			return;
		}

		if ( goal.speed == 1.0f )
		{
			return;
		}

		count += Time.deltaTime;

		// With goalWaitTime 0.5 at 60 frames per second, the goal starts after about 30 frames.
		if ( count < goalWaitTime )
		{
			return;
		}

		ParticleSet();

		isGoal = true;

		goal.speed = 1.0f;

		count = 0f;

		AudioManager.instance.PlayOnShot( AudioKey.Se_Door );
	}

	//！ アニメーターのクリップを設定
	void ClipSet( ref AnimationClip clip )
	{
		if ( goal.GetCurrentAnimatorClipInfo( 0 ) != null )
		{
			if ( goal.GetCurrentAnimatorClipInfo( 0 ).Length > 0 )
			{
				clip = goal.GetCurrentAnimatorClipInfo( 0 )[ 0 ].clip;
			}
		}
	}

	//！ クリップネームの設定判定
	bool ClipName( string name )
	{
		if ( name == "OpenIdle" || name == "Close" )
		{
			return true;
		}
		return false;
	}

	//! ドアの設置
	void DoorMake()
	{
		Scene scene = SceneManager.GetActiveScene();
		if ( scene.buildIndex < 3 )
		{
			return;
		}

		GameObject obj = ( GameObject )Resources.Load( "Prefab/Door" );

		GameObject Door = Instantiate( obj, new Vector3( 0f, 0f, 0f ), Quaternion.identity );
		Door.transform.parent = transform.parent;
		Vector3 pos = Door.transform.position;
		if ( player != null )
		{
			pos = player.transform.position;
		}
		// The door is placed 20 units above the player, or at the origin plus 20 if no player was
		// found.
		pos.y += 20f;
		Door.transform.position = pos;

		AudioManager.instance.PlayOnShot( AudioKey.Se_Door );

		InputManager.instance.SetValumTime();
	}



	void GoalEnd()
	{
		if ( isEnd ) return;
		if ( goal == null ) return;

		// With a RuleManager present the end waits for its clear flag; then FadeOut must be
		// playing and the pause screen must not report not-clear.
		if ( reset != null )
		{
			if ( !reset.clear )
			{
				return;
			}
		}

		if ( !GameObject.Find( "FadeOut" ).GetComponent<WipeFade>().Playing() )
		{
			return;
		}

		if ( GameObject.Find( "Pause" ) != null )
		{
			if ( GameObject.Find( "Pause" ).GetComponent<PauseScene>().GetIsNotClear() )
			{
				return;
			}
		}

		ParticleSet();

		isEnd = true;
		AudioManager.instance.Play( AudioKey.Se_Door );
	}

	//! ドアからぬけるアニメーション
	void PlayerAnim()
	{
		// Waits while any object named Door(Clone) exists in the scene.
		if( GameObject.Find( "Door(Clone)" ) != null )
		{
			return;
		}

		count += Time.deltaTime;

		if ( count >= playerWaitTime )
		{
			playerAnim.speed = 1f;
			isAnim = true;
			DoorMake();
		}
	}

	//===================================//
	//		   ステージ名の書き方		 //
	//===================================//

	//! ステージネームの初期化呼び出し
	void NameScriptStart()
	{
		//	シーンの取得
		var scene = SceneManager.GetActiveScene();

		//	クリアシーンかどうかを判定
		if ( scene.name.Contains( "Clear" ) )
		{
			// Clear scenes keep sceneName null, so NameScript does nothing there and isAlpha stays
			// false.
			return;
		}

		//	ステージ名のパレットを探す
		if ( GameObject.Find( "NamePallet" ) == null )
		{
			return;
		}

		//	見つかったら
		//	テキスト型のテキストに代入
		GameObject transObject = GameObject.Find( "NamePallet" );
		sceneName = transObject.transform.GetChild( 0 ).GetComponent<Text>();
		sceneName.gameObject.SetActive( true );
		sceneName.text = GetStageName();

		var color = sceneName.color;
		color.a = 0f;

		sceneName.color = color;
	}



	//ステージ名の取得
	string GetStageName()
	{
		string Text = Resources.Load( "Text/StageNameText" ).ToString();
		if ( LanguageManager.Get() )
		{
			Text = Resources.Load( "Text/StageEnglishNameText" ).ToString();
		}
		StringReader reader = new StringReader( Text );
		List<string> list = new List<string>();

		while ( reader.Peek() >= 0 )
		{
			list.Add( reader.ReadLine() );
		}

		reader.Close();

		var scene = SceneManager.GetActiveScene();

		int stage = 3;

		var name = list[ scene.buildIndex - stage ];

		if ( name == string.Empty )
		{
			name = StageManager.GetStage()[ scene.buildIndex - stage ];
		}

		return name;
	}

	//ステージ名の文字表示
	void NameScript()
	{
		if ( sceneName == null ) return;

		if ( isAlpha )
		{
			return;
		}

		if ( player == null )
		{
			return;
		}

		var color = sceneName.color;
		alpha += Time.deltaTime / 1000;

		// The sine argument reaches pi/2 at alpha of about 0.00278, about 2.8 s, so the text is
		// fully visible then and back to 0 at about 5.6 s.
		color.a = Mathf.Sin( alpha * 180 * Mathf.PI );
		sceneName.color = color;

		// Alpha 0.007 is reached after about 7 s, and the fade then stops updating.
		if ( alpha >= 0.007f )
		{
			isAlpha = true;
		}
	}

	/// <summary>
	/// True once the name fade has finished; it stays false in scenes that have no name text or no
	/// player.
	/// </summary>
	public bool IsAlpha{ get{ return isAlpha; } }
}
