/*
 * Fades a sprite in once the WipeFade on the object named FadeIn reports it has finished, then can
 * loop the sprite's colour along four inspector curves. Start takes the renderer's material and
 * builds two internal curves. Update waits for that WipeFade each frame and then calls Fade. Fade
 * first drives _Color alpha from 0 to 1 and shader _Level from 0.1 to 0 over fadefram seconds and
 * sets fadeFinish; only after that does it hand over to OutLine.
 */
using UnityEngine;

public class LogoFade : MonoBehaviour
{
    /// <summary>
    /// フェードが完了したか
    /// </summary>
    public bool fadeFinish { get; private set; }

    private Material mal;

    //フェード時間
    public float fadefram;
    private float currentfadefram;

    //透過度
    private AnimationCurve levelCuver;
    private float level;

    private AnimationCurve SpriteAlphaCuver;
    private float alpha;

    //アウトラインを動かすか
    public bool isOutLine;
    //アウトライン点滅時間
    public float outlinefram;
    private float currentlinefram;
    //アウトラインの値
    public AnimationCurve colorCurve_b;
    private float b;

    public AnimationCurve colorCurve_g;
    private float g;

    public AnimationCurve colorCurve_r;
    private float r;

    public AnimationCurve colorCurve_a;
    private float a;
    // Start is called before the first frame update
    void Start()
    {
        mal = GetComponent<SpriteRenderer>().material;
        levelCuver = AnimationCurve.EaseInOut(0f, 0.1f, 1f, 0f);
        SpriteAlphaCuver = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        fadeFinish = false;
        currentfadefram = fadefram;
        currentlinefram = outlinefram;
    }

    // Update is called once per frame
    void Update()
    {
        // An object named FadeIn carrying a WipeFade must exist, since this is looked up every
        // frame without a null check.
        if (!GameObject.Find("FadeIn").GetComponent<WipeFade>().fadeFinish)
        {
            return;
        }
        if (!gameObject.activeSelf)
        {
            return;
        }
        Fade();

    }

    private void Fade()
    {

        if (fadeFinish == false)
        {
            currentfadefram -= Time.deltaTime;

           // Progress runs from 0 to 1 as time passes; with fadefram 2, after 0.5 s it is 0.25. It
           // can pass 1 on the last frame, where the curves hold their end values.
           float flam = 1f - (currentfadefram / fadefram);

            alpha = SpriteAlphaCuver.Evaluate(flam);
            level = levelCuver.Evaluate(flam);

            if (currentfadefram <= 0f)
            {
                fadeFinish = true;
            }

            // Keeps the material's current RGB and replaces only alpha.
            mal.SetColor("_Color", new Color(mal.GetColor("_Color").r, mal.GetColor("_Color").g, mal.GetColor("_Color").b, alpha));
            mal.SetFloat("_Level", level);

            return;
        }

        if(isOutLine)
        {
            OutLine();
        }
        

    }

    private void OutLine()
    {
        // Refilling at zero makes the outline curves loop with a period of outlinefram, sampling
        // progress from 0 to 1 in each cycle.
        if (currentlinefram <= 0f)
        {
            currentlinefram = outlinefram;
        }

        currentlinefram -= Time.deltaTime;

        float flam = 1f - (currentlinefram / outlinefram);

        b = colorCurve_b.Evaluate(flam);
        r = colorCurve_r.Evaluate(flam);
        g = colorCurve_g.Evaluate(flam);
        a = colorCurve_a.Evaluate(flam);

        // Overwrites the whole colour, alpha included, with the curve values, so the fade's alpha
        // is no longer kept.
        mal.SetColor("_Color", new Color(r, g, b, a));
    }

}
