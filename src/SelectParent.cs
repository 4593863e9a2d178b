/*
 * Rebuilds the stage-select boxes under this object from the scene name list, keeping the old
 * boxes' positions and neighbour links. ResetScenes must run its steps in order. Read loads the
 * names, Delete records each old child's position and the Numbers of its four neighbours and then
 * destroys it, and Create makes one SceneBox per name and numbers it. ChildName, BasePosition and
 * BranchWrite then name, place and re-link the new children and send the link table to
 * EditorSceneBranch. The stored neighbour Numbers are used as child indices in the new set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using UnityEngine.UI;
using UniRx;

public class SelectParent : MonoBehaviour {
    public int sceneCount;

    private List<string> sceneNames;
    //#has to be the same as sceneNames.Count 
    private List<Vector3>posList;
    //縦横４つにわけて数字を割り振る
    private int[,] numbers;

    public void Init(){
        // Moves each child onto the parent and clears its four links, so every box is left with no
        // lines until links are set again.
        var children=transform.GetChildrens().ToList();
        for(int i=0;i<children.Count;i++){
            children[i].transform.localPosition=Vector3.zero;
            ResetLine(children[i]);
        }
    }

    private void ResetLine(GameObject obj){
        var line=obj.GetComponent<ParentLine>();
        line.Top=null;
        line.Bottom=null;
        line.Left=null;
        line.Right=null;

        line.LineDraw();
    }

    public void ResetScenes(){

        Read();

        Delete();
        Create();

        ChildName();
        BasePosition();

        BranchWrite();

        ParamaterSet();

        sceneCount=this.transform.childCount;
    }

    //おまけうんぬん
    private void ParamaterSet(){
        var lines=new List<ParentLine>();
        foreach(var chil in transform.GetChildrens()){
            if(chil.GetComponent<ParentLine>()!=null){
                lines.Add(chil.GetComponent<ParentLine>());
            }
        }
        for(int i=0;i<lines.Count;i++){
            // Boxes past the length of StageManager.Extras keep their paramater unchanged.
            if(StageManager.Extras.Count<=i){return;}
            if(StageManager.Extras[i]){
                lines[i].paramater=StageParamater.paramater.Extra;
            }else{
                lines[i].paramater=StageParamater.paramater.Normal;
            }
        }
    }

    private void Read(){
        string text=Resources.Load("Text/SceneText").ToString();

        StringReader reader=new StringReader(text);

        sceneNames=new List<string>();

        // Each line of the resource becomes one scene name in file order, blank lines included.
        while(reader.Peek()>=0){
            sceneNames.Add(reader.ReadLine());
        }

        reader.Close();
    }

    //消す
    private void Delete(){
        int num=this.transform.childCount;

        posList=new List<Vector3>();

        numbers=new int[num,4];

        // NumberSet runs on every neighbour before LineIn reads its Number, so the stored numbers
        // match the boxes as they are now.
        ParNum(num);

        for(int i=0;i<num;i++){
            posList.Add(this.transform.GetChild(i).position);
            LineIn(i);
        }

        for(int i=0;i<num;i++){
            // DestroyImmediate removes the child at once, so index 0 is always the next child
            // left.
            DestroyImmediate(this.transform.GetChild(0).gameObject);
        }

    }

    private void ParNum(int num){
        for(int i=0;i<num;i++){
            ParentLine par=this.transform.GetChild(i).GetComponent<ParentLine>();
            if(par.Top!=null)   {par.Top.GetComponent<ParentLine>().NumberSet();}
            if(par.Bottom!=null){par.Bottom.GetComponent<ParentLine>().NumberSet();}
            if(par.Left!=null)  {par.Left.GetComponent<ParentLine>().NumberSet();}
            if(par.Right!=null) {par.Right.GetComponent<ParentLine>().NumberSet();}
        }
    }

    private void LineIn(int num){
        ParentLine par=this.transform.GetChild(num).GetComponent<ParentLine>();
        numbers[num,0]= par.Top!=null ? par.Top.GetComponent<ParentLine>().Number :-1;
        numbers[num,1]= par.Bottom!=null? par.Bottom.GetComponent<ParentLine>().Number :-1;
        numbers[num,2]= par.Left!=null? par.Left.GetComponent<ParentLine>().Number :-1;
        numbers[num,3]= par.Right!=null? par.Right.GetComponent<ParentLine>().Number :-1;
    }

    //生成
    private void Create(){
        IntBox();

        // With 10 old boxes and 8 names, num is 2 and the last 2 positions are dropped. With more
        // names than positions, num is negative and nothing is trimmed. The extra boxes then stay
        // at the parent's position, because PositionSet and BasePosition only cover posList.
        int num=posList.Count-sceneNames.Count;

        if(sceneNames.Count()<posList.Count){
            for(int i=0;i<num;i++){
                posList.RemoveAt(posList.Count-1);//消す
            }
        }

        PositionSet();
        TextSet();
    }

    //全ての数に箱を生成する　場所は親の場所
    private void IntBox(){
        for(int i=0;i<sceneNames.Count();i++){
            GameObject obj=(GameObject)Resources.Load("Prefab/SceneBox");
            Transform parent=this.transform;
            Instantiate(obj,parent.position,Quaternion.identity,parent);
        }
    }

    //場所登録
    private void PositionSet(){
        for(int i=0;i<posList.Count;i++){
            this.transform.GetChild(i).position=posList[i];
        }
    }

    //上下左右
    private void LineSet(int number){
        ParentLine par=this.transform.GetChild(number).GetComponent<ParentLine>();
        for(int i=0;i<4;i++){
            LineBranch(number,i,ref par);
        }
    }

    //上下左右の分岐関数
    private void LineBranch(int number,int i,ref ParentLine par){
        // A stored number at or past the new child count, as when names were removed, leaves that
        // side unlinked.
        if(numbers[number,i]!=-1 && numbers[number,i]<this.transform.childCount){
            if(i==0){par.Top=this.transform.GetChild(numbers[number,i]).gameObject;}
            if(i==1){par.Bottom=this.transform.GetChild(numbers[number,i]).gameObject;}
            if(i==2){par.Left=this.transform.GetChild(numbers[number,i]).gameObject;}
            if(i==3){par.Right=this.transform.GetChild(numbers[number,i]).gameObject;}
        }else{
            if(i==0){par.Top=null;}
            if(i==1){par.Bottom=null;}
            if(i==2){par.Left=null;}
            if(i==3){par.Right=null;}
        }
    }

    //元あった場所に戻す
    private void BasePosition(){
        for(int i=0;i<posList.Count;i++){//場所
            this.transform.GetChild(i).position=posList[i];
            LineSet(i);
        }
    }

    //数字
    private void TextSet(){
        float childCount=this.transform.GetChildrens().Length;
        var numberSprites=Resources.LoadAll<Sprite>("PixelSprite/Number");
        for(int i=1;i<=childCount;i++){
            var obj=this.transform.GetChildrens()[i-1].transform;
            for(int j=0;j<i.ToString().Length;j++){//二桁の時用　二桁だと数字の位置がおかしいので直す
                // Single,Doubleが書いてあるから数が１でも２でも一桁分のゲームオブジェクトを
                //セットするだけで可能
                var numObj=obj.GetChildrens()[j].transform;//数字の位置変更用
                var tex=numObj.GetComponent<SpriteRenderer>();
                // Each decimal digit of the 1-based index picks a sprite from the loaded Number
                // set by its value, one digit child per digit.
                int value=int.Parse(i.ToString()[j].ToString());
                tex.sprite=numberSprites[value];
                tex.color=Color.white;
                if(i.ToString().Length==2){
                    var pos=numObj.position;
                    // For two-digit indices, j=0 gives (-8+0)*2=-16 and j=1 gives (-8+16)*2=16.
                    // For 12, the "1" moves 16 left and the "2" moves 16 right. Other lengths are
                    // not shifted.
                    pos.x+=(-8+(j*16))*2;
                    numObj.position=pos;
                }
            }
        }
    }

    //名前
    private void ChildName(){
        for(int i=1;i<=sceneNames.Count();i++){
            // Names take the form index:scene, so a second scene named Stage becomes "2:Stage".
            this.transform.GetChildrens()[i-1].name=i+":"+sceneNames[i-1];
        }
    }

    //git用のが云々
    private void BranchWrite(){
        var dic=new Dictionary<int,List<int>>();
        for(int i=0;i<sceneNames.Count;i++){
            // Keys are child indices from 0. Each value lists the Numbers of the linked neighbours
            // in Top, Bottom, Left, Right order, skipping sides with no link.
            dic[i]=BranchSet(i);
        }
        EditorSceneBranch.Branch(dic);
    }

    //分岐点
    private List<int> BranchSet(int i){
        ParentLine line=this.transform.GetChild(i).GetComponent<ParentLine>();
        var list=new List<int>();
        if(line.Top!=null){
            line.Top.GetComponent<ParentLine>().NumberSet();
            list.Add(line.Top.GetComponent<ParentLine>().Number);
        }
        if(line.Bottom!=null){
            line.Bottom.GetComponent<ParentLine>().NumberSet();
            list.Add(line.Bottom.GetComponent<ParentLine>().Number);
        }
        if(line.Left!=null){
            line.Left.GetComponent<ParentLine>().NumberSet();
            list.Add(line.Left.GetComponent<ParentLine>().Number);
        }
        if(line.Right!=null){
            line.Right.GetComponent<ParentLine>().NumberSet();
            list.Add(line.Right.GetComponent<ParentLine>().Number);
        }
        return list;
    }
}
