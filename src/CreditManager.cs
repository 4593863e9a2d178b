/*
 * Drives a credits scene from the player's horizontal position. Each frame Update ramps the "main"
 * track, fades a background image against the cave-wind volume, cross-fades the masked and
 * unmasked player sprites, fades credit text groups in and out, and spawns movement effects. Most
 * fades turn the player's x between a start and a stop Transform into a 0–1 time for an
 * AnimationCurve. Entering the trigger switches the music. Staying in it walks the player to
 * lastPos and then loads the scene one build index lower.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreditManager : MonoBehaviour
{
    [SerializeField]
    private GameObject player;

    private PlayerControl playerControl;        //プレイヤー制御
    [SerializeField]
    private GameObject maskPlayer;        //作成仮面プレイヤー
    private GameObject maskPlayerObj;        //作成仮面プレイヤー

    private SpriteRenderer maskSprite;      //仮面スプライト

    [SerializeField]
    private GameObject normalPlayer;        //仮面なしプレイヤー
    private SpriteRenderer normalSprite;      //仮面なしスプライト

    [SerializeField]
    private GameObject fadeImage;  //フェードイメージ
    [SerializeField]
    private AnimationCurve imageCurver; //イメージアルファ値
    private float imageAlpha;                   //イメージアルファ値

    [SerializeField]
    private AnimationCurve spriteCurve;      //スプライトアルファ値
    /// <summary>
    /// This is a scratch value. PlayerSpriteChange and both UI fade methods overwrite it before
    /// reading it, so nothing carries between calls.
    /// </summary>
    private float spriteAlpha = 1.0f;      //スプライトアルファ値

    /// <summary>
    /// The player's x from playerstartPos to playerstopPos drives the sprite cross-fade. The range
    /// is only entered when the start lies left of the stop.
    /// </summary>
    [SerializeField]
    private Transform playerstartPos;

    [SerializeField]
    private Transform playerstopPos;

    [SerializeField]
    private Transform imagestopPos;

    [SerializeField]
    private Transform imagestartPos;

    [SerializeField]
    private GameObject moveEffect;

    private GameObject moveEffectObj;       //移動エフェクトの実態

    [SerializeField]
    private float effectTime;        //エフェクトの表示時間
    private float effectCurrentTime;        //エフェクトの現在の経過時間

    [SerializeField]
    private float soundfadetime = 10.0f;

    private float currentfadetime;   //サウンドフェードの経過時間
    private bool isSoundFadeFinish;            //サウンド終了フラグ

    /// <summary>
    /// Both are set once in PlayerStartSetting as absolute x gaps, e.g. start x 2 and stop x 12
    /// give 10. They divide the remaining distance to get a 0–1 time.
    /// </summary>
    private float playertotalDistance = 0.0f;   //総距離
    private float imagetotalDistance = 0.0f;   //総距離

    [SerializeField]
    private Transform lastPos;   //最終ポジション

    [SerializeField]
    private float lastmoveSpeed;   //最終ポジション移動速度

    [SerializeField]
    private GameObject uiPlanning;

    private List<UnityEngine.UI.Text> uiPlanningText;

    /// <summary>
    /// Indices 0, 1 and 2 are read, so each MovePos list needs at least three entries. Entries 0 to
    /// 1 are the fade-in range, entry 2 starts the fade-out, and the next group's entry 1 ends it.
    /// </summary>
    [SerializeField]
    private List<Transform> uiPlanningMovePos;

    [SerializeField]
    private GameObject uiProgramming;

    private List<UnityEngine.UI.Text> uiProgrammingText;

    [SerializeField]
    private List<Transform> uiProgrammingMovePos;

    [SerializeField]
    private GameObject uiLevelDesign;

    private List<UnityEngine.UI.Text> uiLevelDesignText;

    [SerializeField]
    private List<Transform> uiLevelDesignMovePos;

    [SerializeField]
    private GameObject uiGraphicEffect;

    private List<UnityEngine.UI.Text> uiGraphicEffectText;

    [SerializeField]
    private List<Transform> uiGraphicEffectMovePos;

    [SerializeField]
    private GameObject uiSound;

    private List<UnityEngine.UI.Text> uiSoundText;

    [SerializeField]
    private List<Transform> uiSoundMovePos;

	// game start.
	void Start ()
    {
        PlayerStartSetting();

        isSoundFadeFinish = false;

        // Every credit text starts fully transparent but keeps its RGB. UIFadeInChange raises it
        // only once the player reaches that group's range.
        uiPlanningText = uiPlanning.GetComponentsInChildren<Text>().ToList();
        uiPlanningText.ForEach(x => x.color = new Color(x.color.r , x.color.g , x.color.b , 0.0f) );

        uiProgrammingText = uiProgramming.GetComponentsInChildren<Text>().ToList();
        uiProgrammingText.ForEach(x => x.color = new Color(x.color.r, x.color.g, x.color.b, 0.0f));

        uiGraphicEffectText = uiGraphicEffect.GetComponentsInChildren<Text>().ToList();
        uiGraphicEffectText.ForEach(x => x.color = new Color(x.color.r, x.color.g, x.color.b, 0.0f));

        uiLevelDesignText = uiLevelDesign.GetComponentsInChildren<Text>().ToList();
        uiLevelDesignText.ForEach(x => x.color = new Color(x.color.r, x.color.g, x.color.b, 0.0f));

        uiSoundText = uiSound.GetComponentsInChildren<Text>().ToList();
        uiSoundText.ForEach(x => x.color = new Color(x.color.r, x.color.g, x.color.b, 0.0f));


    }
	
	// Update is called once per frame.
	void Update ()
    {
        // ImageFade sets caveWind's volume on every frame the player is in the image range. This
        // overrides the full volume that StartSoundFade sets once it finishes.
        StartSoundFade();

        

        ImageFade();

        PlayerSpriteChange();

        Effect();

    }

    //--------------------
    // プレイヤー初期設定.
    //--------------------
    private void PlayerStartSetting()
    {
        playerControl = player.GetComponent<PlayerControl>();
        playerControl.isResult = true;

        // The masked copy spawns at the unmasked player's position as a child of player. It and
        // the unmasked sprite both start transparent until PlayerSpriteChange gives them alpha.
        maskPlayerObj = Instantiate(maskPlayer, normalPlayer.transform.GetPos2D(), Quaternion.identity, player.transform);
        maskSprite = maskPlayerObj.GetComponent<SpriteRenderer>();
        maskPlayerObj.GetComponent<Animator>().SetLayerWeight(0, 1f);
        maskSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        normalPlayer.GetComponent<Animator>().SetLayerWeight(1, 1f);
        normalSprite = normalPlayer.GetComponent<SpriteRenderer>();

        normalSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        playerControl.maskPlayer = maskPlayerObj;
        playerControl.SetMaskAnim(maskPlayerObj.GetComponent<Animator>());
        playerControl.SetMaskSprite(maskSprite);

        playertotalDistance = Mathf.Abs(playerstopPos.GetPos2D().x - playerstartPos.GetPos2D().x);
        imagetotalDistance = Mathf.Abs(imagestopPos.GetPos2D().x - imagestartPos.GetPos2D().x);
    }
    //-------------
    // UIのフェードイン.
    //-------------
    private void UIFadeInChange(float StartX, float StopX , List<UnityEngine.UI.Text> uitext)
    {
        // Inside StartX..StopX, the distance left to StopX over the full width gives a time that
        // falls from 1 to 0. For example, StartX 0, StopX 10 and player x 4 give 6/10 = 0.6, so
        // alpha is spriteCurve(0.6). Left of StartX the texts are hidden; right of StopX they keep
        // the last alpha set.
        float playerx = player.transform.GetPos2D().x;

        float totalDistance = Mathf.Abs(StopX - StartX);

        //フェードチェンジ.
        if ((playerx >= StartX) && (playerx <= StopX))
        {
            //移動距離.
            //--------------
            float currentDistance = Mathf.Abs(StopX - playerx);

            //距離によって％変化値取得.
            float time = Mathf.Min(currentDistance / totalDistance, 1.0f);
            //--------------

            spriteAlpha = spriteCurve.Evaluate(time);

            //変数アルファ値のスプライトアルファ値を戻す.
            uitext.ForEach(x => x.color = new Color(x.color.r, x.color.g, x.color.b, spriteAlpha));

        }
        else if(playerx < StartX)
        {
            uitext.ForEach(x => x.color = new Color(x.color.r, x.color.g, x.color.b, 0.0f));
        }
    }

    //-------------
    // UIのフェードエイト.
    //-------------
    private void UIFadeOutChange(float StartX, float StopX, List<UnityEngine.UI.Text> uitext)
    {
        // The time is computed as in UIFadeInChange, but alpha is 1 minus spriteCurve(time).
        // Outside the range nothing is written.
        float playerx = player.transform.GetPos2D().x;

        float totalDistance = Mathf.Abs(StopX - StartX);

        //フェードチェンジ.
        if ((playerx >= StartX) && (playerx <= StopX))
        {
            //移動距離.
            //--------------
            float currentDistance = Mathf.Abs(StopX - playerx);

            //距離によって％変化値取得.
            float time = Mathf.Min(currentDistance / totalDistance, 1.0f);
            //--------------

            spriteAlpha = spriteCurve.Evaluate(time);

            //変数アルファ値のスプライトアルファ値を戻す.
            uitext.ForEach(x => x.color = new Color(x.color.r, x.color.g, x.color.b, 1.0f - spriteAlpha));

        }

    }


    //-------------
    // UIチェンジ.
    //-------------
    private void UITextChange()
    {
        UIFadeInChange(uiPlanningMovePos[0].GetPos2D().x, uiPlanningMovePos[1].GetPos2D().x, uiPlanningText);
        UIFadeInChange(uiProgrammingMovePos[0].GetPos2D().x, uiProgrammingMovePos[1].GetPos2D().x, uiProgrammingText);
        UIFadeInChange(uiLevelDesignMovePos[0].GetPos2D().x, uiLevelDesignMovePos[1].GetPos2D().x, uiLevelDesignText);
        UIFadeInChange(uiGraphicEffectMovePos[0].GetPos2D().x, uiGraphicEffectMovePos[1].GetPos2D().x, uiGraphicEffectText);
        UIFadeInChange(uiSoundMovePos[0].GetPos2D().x, uiSoundMovePos[1].GetPos2D().x, uiSoundText);


        // Each fade-out runs from the group's MovePos 2 to the next group's MovePos 1, and the
        // last one ends at imagestartPos. Running after the fade-ins means that where both ranges
        // hold the player, the fade-out alpha is the one left on the text.
        UIFadeOutChange(uiPlanningMovePos[2].GetPos2D().x, uiProgrammingMovePos[1].GetPos2D().x , uiPlanningText);
        UIFadeOutChange(uiProgrammingMovePos[2].GetPos2D().x, uiLevelDesignMovePos[1].GetPos2D().x, uiProgrammingText);
        UIFadeOutChange(uiLevelDesignMovePos[2].GetPos2D().x, uiGraphicEffectMovePos[1].GetPos2D().x, uiLevelDesignText);
        UIFadeOutChange(uiGraphicEffectMovePos[2].GetPos2D().x, uiSoundMovePos[1].GetPos2D().x, uiGraphicEffectText);
        UIFadeOutChange(uiSoundMovePos[2].GetPos2D().x, imagestartPos.GetPos2D().x, uiSoundText);

    }
    //-------------
    // プレイヤースプライトチェンジ.
    //-------------
    private void PlayerSpriteChange()
    {
        //初期化要請が来てなければ終了.
        if (playerControl.IsIn == false)
        {
            return;
        }

        // Time runs from 1 at playerstartPos to 0 at playerstopPos. The masked copy gets 1 minus
        // spriteCurve(time) and the unmasked sprite gets spriteCurve(time). Left of the range the
        // masked copy is opaque and the unmasked one hidden.
        float playerx = player.transform.GetPos2D().x;

        //フェードチェンジ.
        if ((playerx >= playerstartPos.GetPos2D().x) && (playerx <= playerstopPos.GetPos2D().x))
        {
            //移動距離.
            //--------------
            float currentDistance = Mathf.Abs(playerstopPos.GetPos2D().x - player.transform.GetPos2D().x);

            //距離によって％変化値取得.
            float time = Mathf.Min(currentDistance / playertotalDistance, 1.0f);
            //--------------

            spriteAlpha = spriteCurve.Evaluate(time);

            //変数アルファ値のスプライトアルファ値を戻す.
            maskPlayerObj.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f - spriteAlpha);

            normalPlayer.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, spriteAlpha);

        }
        else if(player.transform.GetPos2D().x < playerstartPos.GetPos2D().x)
        {
            maskPlayerObj.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f ,1.0f , 1.0f);

            normalPlayer.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        }

        // Credit texts update only on frames that pass the IsIn check above.
        UITextChange();

    }

    //-------------
    // 背景アルファ変化.
    //-------------
    private void ImageFade()
    {
        //フェードチェンジ.
        if ((player.transform.GetPos2D().x >= imagestartPos.GetPos2D().x) && (player.transform.GetPos2D().x <= imagestopPos.GetPos2D().x))
        {
            //移動距離.
            //--------------
            float currentDistance = Mathf.Abs(imagestopPos.GetPos2D().x - player.transform.GetPos2D().x);

            //距離によって％変化値取得.
            float time = Mathf.Min(1.0f - (currentDistance / imagetotalDistance), 1.0f);
            //--------------

            imageAlpha = imageCurver.Evaluate(time);

            //変数アルファ値のスプライトアルファ値を戻す.
            fadeImage.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, imageAlpha);

            //ＢＧＭフェード.
            BGMFade(time, "caveWind");

        }

    }

    
    //----------------
    // ＢＧＭのフェード.
    //----------------
    private void BGMFade(float time, string name)
    {
        //音量.
        float volum = imageCurver.Evaluate(1.0f - time);

        // Volume is imageCurver(1 - time). ImageFade passes a time rising from 0 at imagestartPos
        // to 1 at imagestopPos (start 0, stop 20, player x 5 gives 1 - 15/20 = 0.25), so the wind
        // moves along the curve opposite to the image alpha. The sound is found by name in
        // AudioManager.instance.sounds.
        AudioManager.instance.sounds.Find(x => x.name == name).source.volume = volum;

    }

    //-------------
    // 移動エフェクト.
    //-------------
    private void Effect()
    {
        // Any frame without rightward velocity drops the reference and resets the timer. The
        // spawned instance is not destroyed here.
        if(playerControl.velocity.x <= 0)
        {
            moveEffectObj = null;
            effectCurrentTime = 0.0f;
            return;
        }
        
            
        // While moving right, an effect spawns at the player. After effectTime seconds the
        // reference is cleared, so the next frame spawns another, giving roughly one effect per
        // effectTime.
        if(moveEffectObj == null)
        {
            moveEffectObj = Instantiate(moveEffect, player.transform.GetPos2D(), Quaternion.identity);

            effectCurrentTime = 0.0f;
        }
        else
        {
            effectCurrentTime += Time.deltaTime;
            if(effectCurrentTime >= effectTime)
            {
                moveEffectObj = null;
            }
        }

    }
    //-------------------
    // ゲーム開始時のサウンドフェード.
    //-------------------
    private void StartSoundFade()
    {
        //既に終了済みなら終了.
        if (isSoundFadeFinish == true)
        {
            return;
        }

        currentfadetime += Time.deltaTime;

        //フェードタイム以上なら終了してループ開始.
        if (currentfadetime > soundfadetime)
        {
            // Past soundfadetime, main stops and caveWind starts at full volume. The flag makes
            // every later call return at once.
            AudioManager.instance.Stop(AudioKey.Main);
            AudioManager.instance.Play(AudioKey.caveWind);

            AudioManager.instance.sounds.Find(x => x.name == "caveWind").source.volume = 1.0f;

            isSoundFadeFinish = true;

            return;
        }
        else
        {
            // For example, soundfadetime 10 with 2.5 seconds elapsed passes 0.25, giving main a
            // volume of imageCurver(0.75).
            BGMFade(currentfadetime / soundfadetime, "main");
        }

    }

    //# Event ################################################################

    /// <summary> 触れているコライダーから出るまで実行 </summary>
    private void OnTriggerStay2D(Collider2D col)
    {
        if (!col.CompareTag("Player")) return;
        col.GetComponent<PlayerControl>().isProduction = true;

        // The player moves toward lastPos at lastmoveSpeed units per second. MoveTowards returns
        // lastPos exactly once within one step, so the equality below is reached.
        col.transform.SetPos2D(Vector2.MoveTowards(col.transform.GetPos2D(), lastPos.GetPos2D(), lastmoveSpeed * Time.deltaTime));

        if (col.transform.GetPos2D() == lastPos.GetPos2D())
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
        }
    }

    /// <summary> コライダーに入った時に実行 </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // This runs for any entering collider, with no tag check.
        AudioManager.instance.Stop(AudioKey.caveWind);
        AudioManager.instance.Stop(AudioKey.Main);
        AudioManager.instance.Play(AudioKey.Oldman);
    }
}
