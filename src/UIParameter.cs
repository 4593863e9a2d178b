/*
 * Pushes distance, colour and alpha into the Text's material and colour. In edit mode this happens
 * every frame. In play mode it happens only after isStart is set, while the title clip plays, and
 * the parent is then destroyed.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIParameter : MonoBehaviour
{
    [SerializeField]
    float distance;
    [SerializeField,Range(0,1)]
    float alpha;
    [SerializeField]
    Color color;
    public bool isStart;
    SimpleAnimation sim;
    float rate;
    float currentRate;
    Material mater;
    void Start()
    {
        sim = GetComponent<SimpleAnimation>();
        rate = sim.clip.frameRate;
        currentRate = 0;
        mater = GetComponent<Text>().material;
    }

    // Update is called once per frame
    void Update()
    {
        if(Application.isPlaying)
        {
            StartFade();
        }
        else
        {
            mater.SetFloat("_Distance", distance);
            mater.SetColor("_Color", color);
            GetComponent<Text>().color = new Color(1,1,1,alpha);
        }
    }

    void StartFade()
    {
        if(isStart == false)
        {
            return;
        }
        sim.Play("title");
        Debug.Log("ss");
        currentRate++;
        mater.SetFloat("_Distance", distance);
        mater.SetColor("_Color", color);
        GetComponent<Text>().color = new Color(1, 1, 1, alpha);
        // currentRate grows by one per Update, so with a 30 fps clip the parent is destroyed on
        // the 30th frame after isStart is set.
        if(currentRate == rate)
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
