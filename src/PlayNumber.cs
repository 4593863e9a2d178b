/*
 * Sets the text once at start to "current / total", where total is every stage after the normal
 * clear and otherwise NormalLast + 1; for example, index 2 with NormalLast 9 shows "3 / 10".
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayNumber : MonoBehaviour
{
    private int number;

    private int stageCount;

    [SerializeField]
    private Text text;

    private void Start()
    {
        if (StageManager.normalClear)
        {
            stageCount = StageManager.Count;
        }
        else
        {
            stageCount = StageManager.NormalLast() + 1;
        }

        number = StageManager.Number + 1;

        text.text = number + " / " + stageCount;

    }
    private void Update()
    {
    }
}
