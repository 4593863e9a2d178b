using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonsManager : MonoBehaviour
{
    public List<float> yPositionList;

    // Use this for initialization
    void Start()
    {
        int j = 0;

        // Records the world y of each direct child, in hierarchy order, after any entries already
        // in the list.
        foreach (Transform child in transform)
        {
            if (j >= 0)
            {
                yPositionList.Add(child.position.y);
            }
            j++;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
