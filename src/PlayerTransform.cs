/*
 * Runs a one-shot impact sequence. This object's box collider ignores the player's colliders, so
 * the first other 2D collision spawns the effect object, shows the player's sprite, hides and
 * freezes this object, and starts a camera shake that weakens each frame. While the spawned effect
 * still exists, the logo objects are switched on once the elapsed time passes logofadetime. When
 * the effect object is gone, this object destroys itself.
 */
using UnityEngine;

public class PlayerTransform : MonoBehaviour
{
    [SerializeField]
    GameObject player;
    [SerializeField]
    GameObject effect;
    GameObject effectobject;
    [SerializeField]
    float logofadetime;
    float currenttime;
    bool islogoStart;
    [SerializeField]
    GameObject logotitle;
    [SerializeField]
    GameObject logoOutLine;
    [SerializeField]
    float quakeTime = 10f;
    bool effectStart;
    float shakevalue;        
    // Start is called before the first frame update
    void Start()
    {
        // Every child collider of the player is set to ignore this BoxCollider2D, so the player's
        // own body can never start the impact.
        for (int i = 0; i < player.GetComponentsInChildren<Collider2D>().Length;i++)
        {
            Physics2D.IgnoreCollision(player.GetComponentsInChildren<Collider2D>()[i],GetComponent<BoxCollider2D>());
        }
        effectStart = false;
        shakevalue = 0;
        islogoStart = false;
        logotitle.SetActive(false);
        logoOutLine.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (shakevalue > 0)
        {
            Camera.main.GetComponent<ShakeCamera>().Shake(shakevalue);
        }
        // Once the spawned effect has been destroyed, Unity's null comparison on the stored
        // reference turns true and this object removes itself.
        if (effectStart&&effectobject == null)
        {
            Destroy(this.gameObject);
        }
        else if(effectStart)
        {
            // Shake strength falls by quakeTime per second. Starting from 20 at impact with the
            // default 10, it reaches 0 after 2 seconds, and Update stops calling Shake once the
            // value is no longer above 0.
            shakevalue -= Time.deltaTime * quakeTime;
            LogoFade();
        }       
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        effectobject = Instantiate(effect,transform.localPosition,Quaternion.identity);
        player.GetComponentInChildren<SpriteRenderer>().enabled = true;
        player.GetComponent<PlayerControl>().isProduction = false;
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // With the collider disabled, later contacts raise no new collision, so the effect, sound
        // and shake are not restarted.
        GetComponent<Collider2D>().enabled = false;
        InputManager.instance.SetValumTime();
        shakevalue = 20f;
        AudioManager.instance.PlayOnShot(AudioKey.OBJECT_stone);
        effectStart = true;
    }
    void LogoFade()
    {
        // currenttime counts only until it passes logofadetime. Both logos are switched on in the
        // frame it first crosses, and every later call returns at once.
        if(currenttime > logofadetime)
        {
            return;
        }
        currenttime += Time.deltaTime;
        if(currenttime > logofadetime)
        {
            logotitle.SetActive(true);
            logoOutLine.SetActive(true);
        }
    }
}
