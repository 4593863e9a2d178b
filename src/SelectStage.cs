/*
 * Runs a stage-select map whose children are ParentLine stages. The map moves so that the selected
 * stage sits at a fixed point, supportPos. On the first entry of a session, InitMoving plays a
 * timed pan and then starts the fade-out by itself. After that, digital input picks a neighbour
 * from the current stage's GetScenes list, Set stores the start and target, and Moving slides the
 * map until the target is reached. Every settled frame, FlagSet and SetColor unlock neighbours of
 * cleared stages and recolour the map. Load starts the fade on decision, and SceneLoad loads the
 * stage once the fade-out finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XInputDotNetPure;


public class SelectStage : MonoBehaviour
{
	/// <summary>
	/// When set, FlagSet marks every StageManager.Selects entry selectable each frame.
	/// </summary>
	[SerializeField] private bool isFullOpen;


	[SerializeField] private Color openColor, selectColor, closeColor, extraSelectColor, extraOpenColor;

	private GameObject mainCamera;

	//ステージ	
	private List<ParentLine> stages;
	//ステージから出てきて選択可能になるステージ
	private List<GameObject> selectScenes;
	//ステージの目標座標
	private List<Vector3> origins;

	private Vector3 velocity, supportPos;
	private GameObject fadeOut;

	//移動先の目標座標
	private Vector3 moveObj, moveOriginObj;

	//選択中のステージ番号
	private int nowNum;
	/// <summary>
	/// Static, so the last settled stage index survives scene reloads; ListSet falls back to it
	/// when StageManager.Number is negative, and NameDraw reads it.
	/// </summary>
	private static int number;
	private bool isMove;
	private float waitTime;

	//init処理
	private bool initMove;
	private float initCount;

	private Text sceneName;
	private StageNameSet nameSet;

	void Start()
	{
		// SetUp must run first because it decides between the intro pan and the normal select
		// state.
		SetUp();
		GamePadShake(0f);
		mainCamera = GameObject.Find("Main Camera");

		if (GameObject.Find("StageName") != null)
		{
			sceneName = GameObject.Find("StageName").GetComponent<Text>();
			nameSet = sceneName.GetComponent<StageNameSet>();
		}

		ListSet();
		if (GameObject.Find("Box") != null)
		{
			// ListSet has just reset supportPos to the camera position, so this offset must come
			// after it.
			supportPos += GameObject.Find("Box").transform.position - Vector3.one * 640f;
			supportPos.x -= 120f;
		}
		supportPos.z = 0f;

		if (initMove)
		{
			// A returning visit centres the saved stage at once; a first entry starts on the last
			// stage so InitMoving can pan from there.
			transform.position = supportPos - origins[nowNum];
		}
		else
		{
			transform.position = supportPos - origins[stages.Count - 1];
		}
		mainCamera.transform.GetChild(0).position = supportPos;
		fadeOut = GameObject.Find("FadeOut");
		Time.timeScale = 1f;

		AddLastParticle();
	}

	/// <summary>
	/// StageManager.gameInit is static, so only the first SelectStage of a session gets initMove ==
	/// false and plays the intro.
	/// </summary>
	private void SetUp()
	{
		if (!StageManager.gameInit)
		{
			StageManager.gameInit = true;
			initMove = false;
		}
		else
		{
			initMove = true;
		}
	}

	private void ListSet()
	{
		stages = new List<ParentLine>();
		foreach (GameObject child in transform.GetChildrens())
		{
			stages.Add(child.GetComponent<ParentLine>());
		}
		for (int i = 0; i < stages.Count; i++)
		{
			// Numbers follow child order, which also fixes origins, Clears and Selects indices and
			// the build index used in SceneLoad.
			stages[i].Number = i;
		}

		if (StageManager.Number < 0)
		{
			nowNum = number;
		}
		else nowNum = StageManager.Number;

		origins = new List<Vector3>();
		stages.ForEach(i => origins.Add(i.transform.localPosition));

		for (int i = 0; i < stages.Count; i++)
		{
			// Needs StageManager.Clears to hold at least stages.Count entries.
			stages[i].Clear = StageManager.Clears[i];
		}

		//ステージ生成
		selectScenes = new List<GameObject>();
		supportPos = mainCamera.transform.position;

	}

	/// <summary>
	/// Child index 3 of a stage is shown only while that stage is cleared; stages with three or
	/// fewer children are skipped.
	/// </summary>
	private void StarSet()
	{
		for (int i = 0; i < stages.Count; i++)
		{
			if (stages[i].Clear)
			{
				if (stages[i].transform.childCount > 3 && stages[i].transform.GetChild(3) != null)
				{
					stages[i].transform.GetChild(3).gameObject.SetActive(true);
				}

			}
			else if (stages[i].transform.childCount > 3 && stages[i].transform.GetChild(3) != null)
			{
				stages[i].transform.GetChild(3).gameObject.SetActive(false);
			}
		}
	}

	private void AddLastParticle()
	{
		GameObject _particle = Resources.Load("Prefab/FinalStageParticle") as GameObject;
		if (_particle == null) return;

		GameObject _instance = Instantiate(_particle, Vector3.zero, Quaternion.identity);

		// Marks stage StageManager.NormalLast() with the particle prefab, and does nothing if the
		// prefab is absent.
		_instance.transform.parent = stages[StageManager.NormalLast()].transform;
		_instance.transform.position = _instance.transform.parent.position;
		_instance.transform.SetScale2D(Vector2.one);
	}

	private void Update()
	{
		InitMoving();
		StarSet();

		if (!initMove) return;

		Moving();
		LineDraw();
		// No input, colour or load handling runs while sliding between stages.
		if (isMove) return;

		number = nowNum;
		SceneLoad();
		Move();
		// Refreshed after Move, so a move chosen this frame uses the previous neighbour list and
		// the next frame reads the new stage's list.
		selectScenes = stages[nowNum].GetScenes();
		//selectScenesにはnowNumのステージから生えているステージが格納されている
		//つまり生きている場合は移動できない

		if (!isMove)
		{
			// Snaps exactly onto the stage once MovingSet has ended the move without writing the
			// final position.
			transform.position = supportPos - origins[nowNum];
		}
		LineDraw();
		SetColor();
		Load();
	}

	private void Moving()
	{
		GameObject cameraHolder;
		if (mainCamera.transform.GetChild(0) != null)
		{
			if (GameObject.Find("FadeIn").GetComponent<WipeFade>().fadeFinish)
			{
				cameraHolder = mainCamera.transform.GetChild(0).gameObject;
				// The camera child is hidden during a slide, and only toggled once the fade-in has
				// finished.
				cameraHolder.SetActive(!isMove);
			}
		}
		if (!isMove) return;

		Vector3 org = supportPos - moveOriginObj;
		Vector3 mov = supportPos - moveObj;
		//2点間の距離
		Vector3 dir = mov - org;
		// Base speed is 500 units per second along the line between the two map positions;
		// MovingSet doubles it.
		dir = dir.normalized * Time.deltaTime * 500;

		MovingWait(ref dir);
		MovingSet(dir, org, mov);
	}

	private void MovingWait(ref Vector3 vel)
	{
		float h = InputManager.instance.GetAxis(Code.Horizontal);
		float v = InputManager.instance.GetAxis(Code.Vertical);

		//お尻以上とならない
		if (h != 0 || v != 0) waitTime += Time.deltaTime;
		// Holding a direction speeds travel in steps: 1.5x from 0.4 s, 3x from 0.8 s and 6x at the
		// 1.2 s cap. The full factor with MovingSet's doubling is 6000 units per second.
		if (waitTime > 1.2f) waitTime = 1.2f;

		if (waitTime >= 0.4f) vel *= 1.5f;
		if (waitTime >= 0.8f) vel *= 2f;
		if (waitTime >= 1.2f) vel *= 2f;
	}

	private void MovingSet(Vector3 vel, Vector3 org, Vector3 mov)
	{
		Vector3 pos = transform.position;
		pos += vel * 2;
		Vector2 max = Vector2.Max(org, mov);
		Vector2 min = Vector2.Min(org, mov);

		pos.x = Mathf.Clamp(pos.x, min.x, max.x);
		pos.y = Mathf.Clamp(pos.y, min.y, max.y);

		// Clamping to the rectangle between the two endpoints makes the target exact, so this
		// equality ends the move instead of overshooting.
		if (pos == mov)
		{
			isMove = false;
			return;
		}

		transform.position = pos;
	}

	/// <summary>
	/// stage移動処理
	/// </summary>
	private void Move()
	{
		// Input is ignored while a fade-out has started or the fade-in is playing.
		if (fadeOut.GetComponent<WipeFade>().fadeStart) return;
		if (GameObject.Find("FadeIn").GetComponent<WipeFade>().Playing()) return;

		Vector3 vel = velocity;
		MovePush();

		//入力なし　向きが変わった時waitをリセット
		if (velocity == Vector3.zero || Mathf.Sign(vel.x) != Mathf.Sign(velocity.x) || Mathf.Sign(vel.y) != Mathf.Sign(velocity.y))
		{
			// Mathf.Sign(0) is 1, so a reset happens on release or when a component turns
			// negative; turning right to up keeps the accumulated wait.
			waitTime = 0f;
		}

		MovePosition();
	}
	//押し込みの判定

	private void MovePush()
	{
		float h = InputManager.instance.GetAxis(Code.Horizontal);
		float v = InputManager.instance.GetAxis(Code.Vertical);

		//0.9以上で1　-0.9以下で-1　それ以外は０
		if (h > 0.9f) h = 1;
		else if (h < -0.9f) h = -1;
		else h = 0;
		// The axes become digital: beyond ±0.9 counts as full, anything else as zero.
		if (v > 0.9f) v = 1;
		else if (v < -0.9f) v = -1;
		else v = 0;

		//デバッグ用
		if (Input.GetKey(KeyCode.RightArrow)) h = 1;
		if (Input.GetKey(KeyCode.LeftArrow)) h = -1;
		if (Input.GetKey(KeyCode.UpArrow)) v = 1;
		if (Input.GetKey(KeyCode.DownArrow)) v = -1;


		// Horizontal input wins, so velocity never has both components set and at most one
		// direction below can fire.
		if (h != 0f) v = 0f;
		velocity = new Vector3(h, v, 0);

		//移動音
		if (velocity == Vector3.zero) return;
		AudioManager.instance.PlayOnShot(AudioKey.SelectMove);
	}

	//直線のステージを移動可能にする関数
	private void MovePosition()
	{
		//注目点から生えているステージをチェックを入力に応じてする
		GameObject _obj;
		for (int i = 0; i < selectScenes.Count; i++)
		{
			// GetScenes entries are positional: index 0 up, 1 down, 2 left, 3 right; further
			// entries are ignored.
			switch (i)
			{
				case 0:
					//上
					_obj = selectScenes[i];
					if (MoveFlag(_obj)) continue;
					MoveTop(_obj);
					break;
				case 1:
					//下
					_obj = selectScenes[i];
					if (MoveFlag(_obj)) continue;
					MoveBottom(_obj);
					break;
				case 2:
					//左
					_obj = selectScenes[i];
					if (MoveFlag(_obj)) continue;
					MoveLeft(_obj);
					break;
				case 3:
					//右
					_obj = selectScenes[i];
					if (MoveFlag(_obj)) continue;
					MoveRight(_obj);
					break;

				default:
					break;
			}
		}

		//音止める
		if (!isMove) AudioManager.instance.Stop(AudioKey.SelectMove);
	}

	//上
	private void MoveTop(GameObject obj)
	{
		if (velocity.y > 0f)
		{
			Set(obj);
		}
	}

	//下
	private void MoveBottom(GameObject obj)
	{
		if (velocity.y < 0f)
		{
			Set(obj);
		}
	}

	//左
	private void MoveLeft(GameObject obj)
	{
		if (velocity.x < 0f)
		{
			Set(obj);
		}
	}

	//右
	private void MoveRight(GameObject obj)
	{
		if (velocity.x > 0f)
		{
			Set(obj);
		}
	}

	/// <summary>
	/// EXステージを出すか
	/// trueならEXステージを選択できないも条件に含める
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	private bool MoveFlag(GameObject obj)
	{
		if (obj == null) return true;
		if (obj.GetComponent<ParentLine>() == null) return true;

		// Until StageManager.normalClear is set, Extra stages cannot be moved onto.
		if (!StageManager.normalClear)
		{
			if (obj.GetComponent<ParentLine>().paramater == StageParamater.paramater.Extra) return true;
		}
		return false;
	}

	/// <summary>
	/// ゲーム開始時の移動シーン
	/// </summary>
	private void InitMoving()
	{
		//Initが終わっていたら抜ける
		if (initMove) return;

		initCount += Time.deltaTime;
		moveObj = origins[StageManager.NormalLast()];
		moveOriginObj = origins[nowNum];


		Vector3 org = supportPos - moveOriginObj;
		Vector3 mov = supportPos - moveObj;
		//2点間の距離
		Vector3 dir = mov - org;


		Vector3 pos = transform.position;



		// Between 1 and 2.5 seconds the map moves opposite to dir, from the NormalLast position
		// toward the saved stage, clamped to their rectangle. At 4 seconds the intro ends.
		if (initCount < 2.5f && initCount > 1f) pos -= dir * Time.deltaTime;
		if (initCount >= 4f)
		{
			initCount = 0f;
			initMove = true;
		}

		Vector3 max = Vector2.Max(mov, org);
		Vector3 min = Vector2.Min(mov, org);

		pos.x = Mathf.Clamp(pos.x, min.x, max.x);
		pos.y = Mathf.Clamp(pos.y, min.y, max.y);
		transform.position = pos;

		if (initMove)
		{
			// The intro ends by starting the same fade and load sequence as Load, for the saved
			// stage.
			StageManager.Number = nowNum;
			AudioManager.instance.PlayOnShot(AudioKey.Decision);
			fadeOut.GetComponent<WipeFade>().fadeStart = true;
			fadeOut.GetComponent<WipeFade>().isReturn = true;
			fadeOut.GetComponent<WipeFade>().SetPos(supportPos);
		}
		LineDraw();
		SetColor();
	}

	private void Set(GameObject obj)
	{
		ParentLine co = obj.GetComponent<ParentLine>();
		//目標座標
		moveObj = obj.transform.localPosition;
		moveOriginObj = stages[nowNum].transform.localPosition;
		//選択場所を変更
		nowNum = co.Number;
		// Set does not check Select, so locked stages can be visited; Load refuses to enter them.
		isMove = true;
	}

	//ステージ間をつなぐ線を書く
	private void LineDraw()
	{
		foreach (ParentLine line in stages)
		{
			line.LineDraw();
		}
		NameDraw();
	}

	private void NameDraw()
	{
		// During the intro the name only updates after initMove turns true.
		if (!initMove && !isMove) return;

		GameObject[] childs = transform.GetChildrens();
		// Uses the static number, which is the last settled stage, so the name does not change
		// mid-slide. The displayed name is the text after the last ':' in the child's name, unless
		// StageNameSet has a non-empty entry.
		string[] name = childs[number].name.Split(':');
		sceneName.text = name[name.Length - 1];

		if(nameSet.GetSceneName[number] != string.Empty)
		{
			sceneName.text = nameSet.GetSceneName[number];
		}

		if (StageManager.Selects[number]) sceneName.color = selectColor;
		// Cleared wins over selectable because it is applied last.
		if (StageManager.Clears[number]) sceneName.color = openColor;
	}

	/// <summary>
	/// シーン読み込み
	/// </summary>
	private void Load()
	{
		if (fadeOut.GetComponent<WipeFade>().fadeStart) return;
		if (GameObject.Find("FadeIn").GetComponent<WipeFade>().Playing()) return;

		if (!InputManager.instance.Decision()) return;
		// Only stages whose Select flag was set by FlagSet can be entered.
		if (!stages[nowNum].Select) return;

		StageManager.Number = nowNum;
		AudioManager.instance.PlayOnShot(AudioKey.Decision);
		fadeOut.GetComponent<WipeFade>().fadeStart = true;
		fadeOut.GetComponent<WipeFade>().isReturn = true;
		fadeOut.GetComponent<WipeFade>().SetPos(supportPos);
	}

	//シーンへ移行
	private void SceneLoad()
	{
		if (!FadeFinish()) return;
		// Stage i is loaded from build index i + 3.
		SceneManager.LoadScene(nowNum + 3);
	}

	private void SetColor()
	{
		FlagSet();

		//非アクティブは色が変わる+ステージの画像も変わる
		for (int i = 0; i < stages.Count; i++)
		{
			var spr = stages[i].GetComponent<SpriteRenderer>();
			// Each later step overrides the previous one, in this order: open line colour, then
			// number colour by cleared state, then close colour if locked, then Extra colours.
			StageColorSet(i, openColor);

			if (stages[i].Clear)
			{
				//クリアしていればデフォルトの色（白）に戻す
				spr.color = Color.white;
				ColorSet(i, openColor);
			}
			else
			{
				spr.color = new Color(1f, 1f, 1f, 1f);
				ColorSet(i, selectColor);
			}

			//非アクティブな場合
			if (!stages[i].Select)
			{
				StageColorSet(i, closeColor);
				ColorSet(i, closeColor);
			}

			if (stages[i].paramater == StageParamater.paramater.Extra)
			{
				StageColorSet(i, extraSelectColor);
				ColorSet(i, extraSelectColor);
				if (StageManager.Clears[i])
				{
					StageColorSet(i, extraOpenColor);
					ColorSet(i, extraOpenColor);
				}
			}
		}
	}

	public Color OpenColor { get => openColor; }
	public Color CloseColor { get => closeColor; }

	private void StageColorSet(int number, Color color)
	{
		stages[number].Line.startColor = color;
		stages[number].Line.endColor = color;
		stages[number].WallSprite.color = color;
		// Open-coloured lines draw behind others with sorting order -1.
		if (color == openColor) stages[number].Line.sortingOrder = -1;
		else stages[number].Line.sortingOrder = 0;

		stages[number].StageSprite.color = color;
		// Locked stages swap to the first sprite of the resource folder and drop their tint; if
		// the folder is empty the sprite is left unchanged.
		if (color == closeColor)
		{
			Sprite[] _spriteArray = Resources.LoadAll<Sprite>("PixelSprite/StageSelectDiActiveTile");
			if (_spriteArray == null || _spriteArray.Length <= 0) return;
			stages[number].StageSprite.sprite = _spriteArray[0];
			stages[number].StageSprite.color = Color.white;
		}
	}

	private void ColorSet(int number, Color color)
	{
		for (int j = 0; j < 2; j++)
		{
			GameObject _num = stages[number].StageNumbers[j];
			var _color = _num.GetComponent<SpriteRenderer>().color;
			// Only digits that are currently visible are recoloured, so a hidden digit with alpha
			// 0 stays hidden.
			if (_color.a > 0f) _color = color;
			_num.GetComponent<SpriteRenderer>().color = _color;
		}
	}

	/// <summary>
	/// 選択できるかどうかフラグセット
	/// Normalステージが解放されると, EXステージも選択できるように変わる
	/// </summary>
	private void FlagSet()
	{
		//直接いじれば簡単にアンロックされる
		if (isFullOpen)
		{
			for (int i = 0; i < StageManager.Selects.Count; i++)
			{
				StageManager.Selects[i] = true;
			}
		}

		else if (stages[nowNum].Clear)
		{
			// A cleared stage unlocks every neighbour it sprouts in StageManager.Selects.
			selectScenes.ForEach
			(
				i =>
				{
					if (i != null)
					{
						StageManager.Selects[i.GetComponent<ParentLine>().Number] = true;
					}
				}
			);
		}

		for (int i = 0; i < StageManager.Selects.Count; i++)
		{
			// Selects may be longer than the stage list; extra entries are skipped.
			if (stages.Count > i)
				stages[i].Select = StageManager.Selects[i];
		}
	}

	/// <summary>
	/// パッドの振動
	/// </summary>
	/// <param name="shakepower"></param>
	private void GamePadShake(float shakepower)
	{
		GamePad.SetVibration(PlayerIndex.One, shakepower, shakepower);
	}

	//フェードのフラグを返す
	private bool FadeFinish()
	{
		return fadeOut.GetComponent<WipeFade>().fadeFinish;
	}

	public bool IsMove { get => isMove; }
	public bool InitMove { get => initMove; }
	/// <summary>
	/// True under the same two fade conditions that block Move and Load.
	/// </summary>
	public bool Fade
	{
		get
		{
			if (fadeOut.GetComponent<WipeFade>().fadeStart) return true;
			if (GameObject.Find("FadeIn").GetComponent<WipeFade>().Playing()) return true;
			return false;
		}
	}

	public int Number { get => nowNum; }
}
