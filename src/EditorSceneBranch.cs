/*
 * Writes a branch table to Assets/Resources/Text/BranchText.txt and replaces the file on each
 * call. Write emits an empty "i:" line for each index, and Branch emits each key's list as
 * "i:a,b," lines.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public static class EditorSceneBranch
{
    private static StreamWriter writer;

    public static void Write(int count)
    {
        writer = new StreamWriter("Assets/Resources/Text/BranchText.txt", false);

        for (int i = 0; i < count; i++)
        {
            writer.WriteLine(i + ":");
        }
        writer.Close();
    }

    public static void Branch(Dictionary<int, List<int>> branch)
    {
        writer = new StreamWriter("Assets/Resources/Text/BranchText.txt", false);

        // Keys are read as 0 to Count-1, so the dictionary must hold every key in that range.
        for (int i = 0; i < branch.Count; i++)
        {
            writer.Write(i + ":");
            for (int j = 0; j < branch[i].Count; j++)
            {
                writer.Write(branch[i][j] + ",");
            }
            writer.WriteLine();
        }
        writer.Close();
    }



}
