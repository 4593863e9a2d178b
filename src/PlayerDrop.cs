/*
 * Plays a timed spiral around the world origin. Over frame seconds, the radius, angular speed,
 * scale and spin are each sampled from an AnimationCurve at the progress rate, and the volume of
 * the sound named "quake" follows the scale curve. When the radius reaches zero and the scale is
 * at most zero, it spawns the effect once and shows fallStar. After fallStar's animation finishes,
 * it loads build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerDrop : MonoBehaviour
{
    //終了時のエフェクト
    [SerializeField] private GameObject effect;
    private GameObject effectObject;

    //ドロップ演出終了後の星
    [SerializeField] private GameObject fallStar;
    //演出時間
    [SerializeField] private float frame = 100.0f;
    private float currentframe;
    [SerializeField] private float maxSpeed = 10.0f;
    [SerializeField] private AnimationCurve speedCurve;
    [SerializeField] private float maxRadius = 400.0f;
    [SerializeField] private AnimationCurve radiusCurve;
    private float radius;
    [SerializeField] private float maxSize = 10.0f;
    [SerializeField] private AnimationCurve sizeCurve;
    [SerializeField] private float startRotateSpeed = 20.0f;
    [SerializeField] private AnimationCurve rotateSpeedCurve;
    private float angle;
    private float x;
    private float y;

    private void Start()
    {
        angle = 0.0f;
        this.currentframe = frame;
        AudioManager.instance.PlayOnShot(AudioKey.FallDown);
        transform.SetPos2D(radiusCurve.Evaluate(0) * maxRadius * Mathf.Cos(Time.time * speedCurve.Evaluate(0) * maxSpeed), radiusCurve.Evaluate(0) * maxRadius * Mathf.Sin(Time.time * speedCurve.Evaluate(0) * maxSpeed));
    }

    private void Update()
    {
        //非アクティブなら処理しない
        if (!gameObject.activeSelf)
            return;

        DropFinish();

        Drop();
    }

    //ドロップ演出終了時
    private void DropFinish()
    {
        // Finishing needs both a non-positive radius and a non-positive x scale. The null check
        // means the effect is spawned once.
        if (radius <= 0.0f)
        {
            if (this.transform.localScale.x <= 0)
            {
                if (effectObject == null)
                {
                    effectObject = Instantiate(effect, Vector2.zero, Quaternion.identity);
                }
                if (fallStar != null)
                {
                    fallStar.SetActive(true);
                    //回転しているSEを止める
                    AudioManager.instance.Stop(AudioKey.FallDown);
                    if (!AudioManager.instance.IsPlaying(AudioKey.FallStar))
                    {
                        AudioManager.instance.PlayOnShot(AudioKey.FallStar);
                    }
                    //ドロップ演出が終わった後
                    if (fallStar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                    {
                        AudioManager.instance.Stop(AudioKey.Wind);
                        Destroy(fallStar);
                        //ステージ1にシーンを遷移する
                        SceneManager.LoadScene(1);
                    }
                }
            }
        }
    }

    //ドロップ演出
    private void Drop()
    {
        //経過時間を進める
        this.currentframe -= Time.deltaTime;
        //変化率
        float rate = 1 - (this.currentframe / frame);

        //半径と縦横の速さとサイズとスピード
        transform.SetScale(sizeCurve.Evaluate(rate) * maxSize);
        radius = radiusCurve.Evaluate(rate) * maxRadius;
        float Speed = speedCurve.Evaluate(rate) * maxSpeed;
        // The angle is absolute time multiplied by the current speed, not an accumulated angle.
        x = radius * Mathf.Cos(Time.time * Speed);
        y = radius * Mathf.Sin(Time.time * Speed);
        transform.position = new Vector3(x, y, 0);
        //回転も加味した変化率を足す
        angle += rotateSpeedCurve.Evaluate(rate) * startRotateSpeed;
        //回転させる
        transform.SetAngleZ(angle);
        //揺れる音の音量
        AudioManager.instance.sounds.Find(x => x.name == "quake").source.volume = sizeCurve.Evaluate(rate);
    }
}
