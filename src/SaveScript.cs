/*
 * Saves progress as plain text files in the streaming assets Text folder, then reads them back
 * into StageManager and LanguageManager. Set writes the clear list, the select list and then the
 * flag file. Load reads the same three files in that order, so the line layout that SetWrite and
 * SetFlag write must match what LoadList and LoadFlag parse. WriteLine stores each boolean as the
 * text "True" or "False", one value per line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public static class SaveScript {

    //ルートパス
    private static string Path(){
        string path=Application.streamingAssetsPath;//エディタはAssets，本番は.appフォルダ（中にある）
        return path;
    }

    //起動時　SetFlag()だけする時…ゲーム開始
    public static void Set(){
        SetWrite("SaveClear");
        SetWrite("SaveSelect");
        SetFlag();
    }

    public static void SetFlag(){
        string txtpath="/Text/SaveFlag.txt";

        StreamWriter sw=new StreamWriter(Path()+txtpath,false);
        // This line order is the format LoadFlag parses: init flag, skip limit, stage number,
        // normal clear, language. Changing it means changing LoadFlag the same way.
        sw.WriteLine(StageManager.gameInit);
        sw.WriteLine(StageManager.skipRemit);
        sw.WriteLine(StageManager.Number);
        sw.WriteLine(StageManager.normalClear);
        sw.WriteLine(LanguageManager.Get());
        sw.Close();
    }

    private static void SetWrite(string name){
        string txtpath="/Text/"+name+".txt";

        StreamWriter sw=new StreamWriter(Path()+txtpath,false);
        List<bool> save;
        if(name.Contains("Clear")){
            save=StageManager.Clears;
        }else{
            save=StageManager.Selects;
            // This writes into StageManager.Selects itself, because save refers to that same list.
            // The list must have at least one entry here.
            save[0]=true;//常にステージ1は選択可能にしておく
        }
        for(int i=0;i<save.Count;i++){
            sw.WriteLine(save[i]);
        }
        sw.Close();
    }

    //ロード
    public static void Load(){
        // An empty file leaves the current list as it is. Each check reads the file, and the
        // assignment reads it again.
        if(LoadList("SaveClear").Count>0){
            StageManager.Clears=LoadList("SaveClear");
        }
        if(LoadList("SaveSelect").Count>0){
            StageManager.Selects=LoadList("SaveSelect");
        }
        LoadFlag();
    }

    //リストとして読み込む
    //クリアしたところ,ステージ選択できるところ
    private static List<bool> LoadList(string name){
        var readText=File.ReadAllLines(Path()+"/Text/"+name+".txt");
        var loadText=new List<string>(readText);
        var loadList=new List<bool>();
        for(int i=0;i<loadText.Count;i++){
            // Any line containing "True" counts as true, and every other line, blank ones
            // included, becomes false, so the list gets one entry per line.
            if(loadText[i].Contains("True")){
                loadList.Add(true);
            }else{
                loadList.Add(false);
            }
        }
        return loadList;
    }

    //フラグ読み込み
    private static void LoadFlag(){
        var readText=File.ReadAllLines(Path()+"/Text/SaveFlag.txt");
        var loadText=new List<string>(readText);
        // Each later field is read only when its line exists, so a shorter file keeps the current
        // values for the fields it lacks. int.Parse throws if the skip or number line is not an
        // integer.
        if(loadText.Count<=0){return;}
        if(loadText[0].Contains("True")){
            StageManager.gameInit=true;
        }else{
            StageManager.gameInit=false;
        }
        if(loadText.Count<=1){return;}
        StageManager.skipRemit=int.Parse(loadText[1]);
        if(loadText.Count<=2){return;}
        StageManager.Number=int.Parse(loadText[2]);
        if(loadText.Count<=3){return;}
        if(loadText[3].Contains("True")){
            StageManager.normalClear=true;
        }else{
            StageManager.normalClear=false;
        }
        if(loadText.Count<=4){return;}
        if(loadText[4].Contains("True")){
            LanguageManager.Set(true);
        }else{
            LanguageManager.Set(false);
        }
    }
}
