/*
 * Runs a pause menu in which the pause input or Escape toggles a pause flag. While paused, the
 * object's children are shown and a cursor steps among four rows whose y positions are read at
 * start from the first child Image under pauseButtons. Choosing a row either resumes play, or
 * starts the FadeOut WipeFade and raises one of three flags. Init, Select and Title then load the
 * current scene, scene 2 or scene 1 once that fade reports finished. While a fade is playing,
 * pause input is ignored and the time scale is forced to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseManager : MonoBehaviour
{
    public GameObject cursor;
    public List<Transform> allChildren;
    public Transform pauseButtons;
    /// <summary>
    /// Needs at least four entries, because Area indexes it by number from 0 to 3.
    /// </summary>
    public List<float> yPositionList;
    GameObject fadeOut;

    int number;
    bool isPause;
    bool isInit;
    bool isSelect;
    bool isTitle;
    // Use this for initialization
    void Start()
    {

        foreach (Transform i in transform)
        {
            allChildren.Add(i);
        }

        // Found before the early returns below, since Update reads it every frame.
        fadeOut = GameObject.Find("FadeOut");

        if (pauseButtons == null)
        {
            // Without pauseButtons, yPositionList keeps only its serialized entries.
            return;
        }

        Image buttonps = pauseButtons.GetComponentInChildren<Image>();

        //子がない場合
        if (buttonps.transform.childCount == 0)
        {
            return;
        }

        // Each child appends its own world y: one cursor position per row.
        foreach (Transform child in buttonps.transform)
        {
            Debug.Log(child.name);
            yPositionList.Add(child.position.y);
        }

        FlagInit();
    }

    // Update is called once per frame
    void Update()
    {
        Init();

        Select();

        Title();

        if (!isPause)
        {
            // This runs on every unpaused frame, so the menu stays hidden and reopens on row 0.
            AllSetActive(allChildren, false);
            NumberInit();
        }

        //もしフェード中なら何もしない
        if (GameObject.Find("FadeIn").GetComponent<WipeFade>().Playing() || fadeOut.GetComponent<WipeFade>().Playing())
        {
            Time.timeScale = 1f;
            return;
        }

        if (InputManager.instance.Pause() || Input.GetKeyDown(KeyCode.Escape))
        {
            isPause = !isPause;
        }
        if (!isPause)
        {
            return;
        }

        AllSetActive(allChildren, true);

        Area();

        Load();
    }

    //ムーブ中なら
    public bool IsMove()
    {
        // True while paused, or while a restart, select or title load is waiting for its fade.
        return isPause || isInit || isSelect || isTitle;
    }

    public bool IsPause()
    {
        return isPause;
    }

    void NumberInit()
    {
        number = 0;
    }

    void FlagInit()
    {
        isInit = false;
        isSelect = false;
        isTitle = false;
    }

    void Area()
    {
        Vector3 position = cursor.transform.localPosition;

        if (InputManager.instance.GetUpDown() )
        {
            number--;
        }

        if (InputManager.instance.GetDownDown() )
        {
            number++;
        }

        //範囲制限

        number = (number >= 0) ? (number <= 3) ? number : 0 : 3;

        // The clamp above wraps around: -1 from row 0 becomes 3, and 4 from row 3 becomes 0.
        position.y = yPositionList[number];

        //適応する
        cursor.transform.localPosition = position;
    }

    void AllSetActive(List<Transform> ls, bool b)
    {
        foreach (Transform a in ls)
        {
            a.gameObject.SetActive(b);
        }
    }

    void Load()
    {
        if (!InputManager.instance.Decision())
        {
            return;
        }

        // Row 0 resumes without a fade; rows 1 to 3 start the fade and mark which scene to load
        // once it ends.
        if (number == 0)
        {
            isPause = false;
            return;
        }

        fadeOut.GetComponent<WipeFade>().fadeStart = true;
        isPause = false;

        //やり直し
        if (number == 1)
        {
            isInit = true;
        }

        //セレクト
        if (number == 2)
        {
            isSelect = true;
        }

        //タイトル
        if (number == 3)
        {
            isTitle = true;
        }
    }

    void Init()
    {
        // Update calls this every frame, so the load fires on the first frame the fade reports
        // finished.
        if (!FadeFinish())
        {
            return;
        }
        if (!isInit)
        {
            return;
        }

        //Fadeが終わったらやり直し
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void Select()
    {
        if (!FadeFinish())
        {
            return;
        }
        if (!isSelect)
        {
            return;
        }

        //Fadeが終わったらセレクトへ
        SceneManager.LoadScene(2);
    }

    void Title()
    {
        if (!FadeFinish())
        {
            return;
        }
        if (!isTitle)
        {
            return;
        }

        //Fadeが終わったらタイトルへ
        SceneManager.LoadScene(1);
    }


    bool FadeFinish()
    {
        return fadeOut.GetComponent<WipeFade>().fadeFinish;
    }

}
