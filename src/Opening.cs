/*
 * Runs an opening cutscene as a chain of per-frame stages polled from Update, where flags set by
 * one stage gate the next. A language prompt holds time at zero until up or down is pressed and
 * then starts a fade-in. The player then walks to a marker. Once the mask animation finishes, a
 * white flash hides Block-tagged objects and spawns debris, followed by a slow-motion impact.
 * After the walk-in, the pause input fades out and loads scene index 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Opening : MonoBehaviour
{
	[SerializeField] private GameObject startWall;
	[SerializeField] private GameObject player;
	[SerializeField] private GameObject debrisPrefab;
	private GameObject debris;
	[SerializeField] private GameObject finialProduct;
	[SerializeField] private GameObject fadein;
	[SerializeField] private GameObject fadeout;
	[SerializeField] private MaskAnimation maskAnim;
	[SerializeField] private Transform moveFadeEndPos;
	[SerializeField] private float moveFadeEndPosSpeed = 200;
	[SerializeField] private float flashSpeed = 60;
	[SerializeField] private Image flashImage;
	/// <summary>
	/// Drop raises flashStart; Flash ends by setting flashFinish and isDropSetFinish, after which
	/// Drop only runs the impact stage.
	/// </summary>
	private bool flashStart;
	private bool flashFinish;
	private float flashAlpha;
	[SerializeField] private float playerDropAngle;
	private bool isDropSetFinish;
	private bool isIn;
	private float slowTimeCurrent;
	private ShakeCamera shakeCamera;
	private List<GameObject> floor = new List<GameObject>();
	bool isSkip;
	bool isLanguage;
	[SerializeField] private Text text;

	void Awake()
	{
		// 攻略来シーンのゲームオブジェクトすべてを取得
		floor = GameObject.FindGameObjectsWithTag("Block").ToList();
		// 動きのゴール表示を非表示
		moveFadeEndPos.GetComponent<SpriteRenderer>().enabled = false;
		// タイムスケール初期化
		Time.timeScale = 1;
		LanguageManager.Set(true);
	}

	void Start()
	{
		// 初期化
		isDropSetFinish = false;
		slowTimeCurrent = 0;
		flashAlpha = 0;
		flashStart = false;
		flashFinish = false;
		isIn = false;
		isSkip = false;
		shakeCamera = Camera.main.GetComponent<ShakeCamera>();
		AudioManager.instance.Play(AudioKey.Opning);
	}

	void Update()
	{
		// プログラムを終了
		if (InputManager.instance.ShutDown())
		{
			InputManager.instance.ShakeStop();
			Application.Quit();
		}

		Langauge();
		SkipCheck();
		StartAnimation();
		Production();
		Flash();
	}

	void Langauge()
	{
		if (!isLanguage)
		{
			// Reapplied every frame until a choice; with a zero scale Time.deltaTime is zero, so
			// scaled movement stays frozen behind the prompt.
			Time.timeScale = 0;

			string blank = " ";
			string Languase = "Langauge";
			string Japanese = "日本語";
			string English = "English";
			text.text = Languase + blank + "↑:" + Japanese + blank + "↓:" + English;

			// 上矢印で日本語
			if (InputManager.instance.GetUpDown())
			{
				LanguageManager.Set(false);
				isLanguage = true;
			}
			// 下矢印で英語
			if (InputManager.instance.GetDownDown())
			{
				LanguageManager.Set(true);
				isLanguage = true;
			}
			// フェードイン
			if (isLanguage == true)
			{
				Time.timeScale = 1;
				GameObject.Find("FadeIn").GetComponent<WipeFade>().fadeStart = true;
			}
		}
		else
		{
			// At 10 alpha per second the prompt vanishes from full opacity in about a tenth of a
			// second.
			if (text.color.a <= 0) return;
			Color c = text.color;
			c.a -= Time.deltaTime * 10;
			if (c.a < 0) c.a = 0;
			text.color = c;
		}
	}

	// 演出
	void Production()
	{
		// BGMフェード
		BGMFade();

		// 次段階（落下～ゴール表示）
		if (maskAnim.nextProduction)
		{
			shakeCamera.Shake(0);
			finialProduct.SetActive(true);
		}
		else
		{
			// 落下中
			Drop();
		}
	}

	// 床に落ちる
	void Drop()
	{
		// 設定が終わってたら終了
		if (isDropSetFinish)
		{
			DropSettingFinish();
		}
		else
		{
			// プレイヤー被弾まで終わる
			if (isDropSetFinish)
			{
				return;
			}

			// マスクが止まるまで終わる
			if (!maskAnim.isStart)
			{
				return;
			}
			if (!maskAnim.isFinish)
			{
				return;
			}


			// 画面フラッシュ
			flashStart = true;
			InputManager.instance.SetValumTime(4.0f, 1.0f);
			if (!AudioManager.instance.IsPlaying(AudioKey.Opning_Boom))
				AudioManager.instance.PlayOnShot(AudioKey.Opning_Boom, 1);
		}
	}

	// 床に落ちたあとの演出を設定
	void DropSettingFinish()
	{
		// At a 0.1 scale, scaled time reaches 0.1 after roughly one real second; then gravity,
		// stronger shake and normal speed take over, repeated each frame until the mask animation
		// asks for the next production.
		if (slowTimeCurrent > 0.1f)
		{
			// スロー解除
			shakeCamera.Shake(10);
			debris.GetComponent<Rigidbody2D>().gravityScale = 360;
			if (!AudioManager.instance.IsPlaying(AudioKey.Opning_Boom))
				AudioManager.instance.PlayOnShot(AudioKey.Opning_Boom, 1);
			Time.timeScale = 1;
		}
		else
		{
			// スロー
			slowTimeCurrent += Time.deltaTime;
			shakeCamera.Shake(1);
			if (!AudioManager.instance.IsPlaying(AudioKey.Opning_Boom))
				AudioManager.instance.PlayOnShot(AudioKey.Opning_Boom, 0.2f);
			Time.timeScale = 0.1f;
		}
	}
	// 床に落とす設定
	void DropSetting()
	{
		// 攻略来シーンのゲームオブジェクトすべて非表示
		for (int i = 0; i < floor.Count; i++)
		{
			floor[i].SetActive(false);
		}

		// 瓦礫生成
		debris = Instantiate(debrisPrefab);

		// プレイヤーの落下角度設定
		player.transform.SetAngleZ(playerDropAngle);

		AudioManager.instance.PlayOnShot(AudioKey.Ouch);
	}

	void StartAnimation()
	{
		if (!fadein.GetComponent<WipeFade>().fadeFinish) return;
		if (isIn) return;

		// プレイヤーのゴールまで移動する
		player.transform.position = Vector3.MoveTowards(player.transform.localPosition,
							moveFadeEndPos.transform.localPosition,
							moveFadeEndPosSpeed * Time.deltaTime);
		player.GetComponentInChildren<Animator>().SetBool("isWalk", true);

		// ゴール判定
		if (player.transform.GetPos2D() == moveFadeEndPos.transform.GetPos2D())
		{
			// プレイヤーの出現操作を開始する
			player.GetComponent<PlayerControl>().isProduction = false;
			//パネル（左表示用）
			startWall.SetActive(true);
			player.GetComponentInChildren<Animator>().SetBool("isWalk", false);
			isIn = true;
		}
	}

	void BGMFade()
	{
		if (!AudioManager.instance.IsPlaying(AudioKey.Opning_Boom)) return;
		if (!AudioManager.instance.IsPlaying(AudioKey.Opning)) return;
		// Runs only while both sounds play: from volume 1, dropping 2 per second, caveWind reaches
		// 0 in half a second.
		AudioManager.instance.sounds.Find(x => x.name == "caveWind").source.volume -= Time.deltaTime * 2;
		if (AudioManager.instance.sounds.Find(x => x.name == "caveWind").source.volume <= 0)
			AudioManager.instance.Stop(AudioKey.Opning);
	}

	void Flash()
	{
		if (!flashStart) return;
		if (flashFinish) return;

		// With flashSpeed 60 the alpha moves 6 per second, so it reaches 1 in about a sixth of a
		// second; the sign flip below fades it back at the same rate.
		flashAlpha += 0.1f * flashSpeed * Time.deltaTime; 

		if (flashAlpha >= 1 && flashStart)
		{
			flashAlpha = 1;
			// Runs once at full white, so the floor vanishes and debris appears behind the flash.
			flashSpeed *= -1;

			// 床が落ちるときの設定
			DropSetting();
		}
		else if(flashAlpha < 0)
		{
			flashAlpha = 0;
			flashStart = false;
			flashFinish = true;

			isDropSetFinish = true;
		}

		// 色更新
		flashImage.color = new Color(flashImage.color.r, flashImage.color.g, flashImage.color.b, flashAlpha);
	}

	// スキップ判定
	void SkipCheck()
	{
		if (!isIn) return;

		// Skip runs before the input check, so the scene loads on a later frame once the fade-out
		// finishes; isSkip ignores repeated presses.
		Skip();

		if (!InputManager.instance.Pause()||
			isSkip) return;

		// ポーズボタン押された
		AudioManager.instance.PlayOnShot(AudioKey.Shot_Button);
		isSkip = true;
		fadeout.GetComponent<WipeFade>().fadeStart = true;
	}
	// スキップ本体
	void Skip()
	{
		if (!isSkip) return;

		// フェードアウトが終わったらスキップ
		if (fadeout.GetComponent<WipeFade>().fadeFinish == false) return;

		// 音停止
		AudioManager.instance.Stop(AudioKey.Opning_Boom);
		AudioManager.instance.Stop(AudioKey.Opning);

		// スキップ（遷移）
		SceneManager.LoadScene(1);
	}
}
