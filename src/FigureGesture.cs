/*
 * Decides whether a recorded swipe traces a circle. The caller runs Init, fills swipeDatas with
 * points and then calls Motion, which thins the points and turns each remaining segment into one
 * of eight direction codes. Runs of the same code are then collapsed into a digit string, and
 * isCircle is set from how steadily that string steps by one. Motion replaces swipeDatas with the
 * thinned list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FigureGesture {
    public List<Vector2> swipeDatas;//轨迹列表
    private List<float> dirsArr;//存储划动方向
    public bool isCircle = false;//是否圆
    public void Init(){
        swipeDatas=new List<Vector2>();
    }
    public void Motion() {
        // Keeps the first point, then each point more than 10 units from the last kept one. An
        // empty swipeDatas throws on the first index.
        List<Vector2> newSwipeDatas = new List<Vector2>();
        int n = 0;
        int swipeCount = swipeDatas.Count;
        newSwipeDatas.Add(swipeDatas[n]);
        for(var i = 0; i < swipeCount; i++) {
            if(Vector2.Distance(swipeDatas[n],swipeDatas[i])>10f) {
                n = i;
                newSwipeDatas.Add(swipeDatas[n]);
            }
        }
        swipeDatas=newSwipeDatas;
        ParseDirection();
    }
    private void ParseDirection() {
        dirsArr = new List<float>();
        int swipeCount = swipeDatas.Count;
        for(int i=0;i<swipeCount-1;i++){
            Vector2 p1=swipeDatas[i];
            Vector2 p2=swipeDatas[i+1];
            float d_y=p1.y-p2.y;
            float distance=Vector2.Distance(p1,p2);
            // The thinning guarantees a distance above 10, so the division is defined. d_y is
            // positive when y falls, which gives an angle from -90 to 90 that Quadrant places on
            // the correct side.
            float angle=Mathf.Asin (d_y / distance)*Mathf.Rad2Deg;
            int quadrant=Quadrant(p1,p2);
            int dir=GetDirByAngQuad(angle,quadrant);
            dirsArr.Add(dir);
        }
        string str=RepDiff();
        JudgeIfCircle(str);
    } 
    private int Quadrant(Vector2 p1,Vector2 p2) {
        if(p2.x>=p1.x) {
            if(p2.y<=p1.y) {
                    return 1;
            }else {
                    return 4;
            }    
        }else {
            if(p2.y<=p1.y) {
                return 2;
            }else {
                return 3;
            }    
        }
    }
    /// <summary>
    /// Codes 1 to 8 cover 45-degree sectors: 1 points toward +x, 3 toward +y, 5 toward -x, 7 toward
    /// -y, and the even codes sit on the diagonals. For example, (0,0) to (10,10) falls in quadrant
    /// 4 with an angle of -45, so it gets code 2.
    /// </summary>
    private int GetDirByAngQuad(float ang,int quad) {
        switch(quad){
            case 1:
                if (ang <= 22.5f && ang >= 0) {
                    return 1;
                }else if (ang<= 67.5f && ang > 22.5f) {
                    return 8;
                }else {
                    return 7;
                }
            case 2:
                if (ang <= 22.5 && ang >= 0) {
                    return 5;
                }else if (ang <= 67.5 && ang > 22.5) {
                    return 6;
                }else {
                    return 7;
                }
            case 3:
                if (ang <= -67.5 && ang >= -90) {
                    return 3;
                }else if (ang <= -22.5 && ang > -67.5) {
                    return 4;
                }else {
                    return 5;
                }
            case 4:
                if (ang <= -67.5 && ang >= -90) {
                    return 3;
                }else if (ang <= -22.5 && ang > -67.5) {
                    return 2;
                }else {
                    return 1;
                }
            default:
                return 0;
        }
    }
    private string RepDiff() {  
        string newStr = "";  
        int count=dirsArr.Count;
        // Codes are never 0, so the first code is always kept, and each later one is kept only
        // when it differs from the one before. For example, 1,1,2,2,3 becomes "123".
        int d=0;
        for (int i = 0; i < count ; i++) 
        {  
            if (d != dirsArr[i]) 
            { 
                d = (int)dirsArr[i]; 
                newStr += dirsArr[i]; 
            } 
        }  
        return newStr;  
    }
    private void JudgeIfCircle(string str) {
        List<int> dirIndex=new List<int>();
        for(int i=0;i<str.Length;i++) {
            dirIndex.Add(int.Parse(BreakUpStr(str,i)));
        }
        // The first pass tests for descending steps of one, and the second for ascending ones. A
        // continuous error is a neighbour pair that breaks the step, and a reverse error is a
        // middle entry where both its step in and its step out break it.
        int reverseErrors=0;
        int continuousErrors=0;
        for(int i=0;i<dirIndex.Count-1;i++) {
            if(i>0) {
                if(dirIndex[i-1]-dirIndex[i]!=1&&dirIndex[i]-dirIndex[i+1]!=1) {
                    reverseErrors+=1;
                }
            }
            if(dirIndex[i]-dirIndex[i+1]!=1) {
                continuousErrors+=1;
            }
        }
        int reverseErrorsCW=0;
        int continuousErrorsCW=0;
        for(int i=0;i<dirIndex.Count-1;i++) {
            if(i>0) {
                if((dirIndex[i+1]-dirIndex[i])!=1&&(dirIndex[i]-dirIndex[i-1])!=1) {
                    reverseErrorsCW+=1;
                }
            }
            if((dirIndex[i+1]-dirIndex[i])!=1) {
                continuousErrorsCW+=1;
            }
        }
        // The step from 8 to 1 counts as a continuous error, so "567812345" still counts as a
        // circle. Fewer than eight collapsed codes never counts as one.
        if(dirIndex.Count>=8) {
            if((reverseErrors==0&&continuousErrors<=2)||(reverseErrors==1&&continuousErrors<=1)||(reverseErrorsCW==0&&continuousErrorsCW<=2)||(reverseErrorsCW==1&&continuousErrorsCW<=1)) {
                isCircle=true;
                Debug.Log("isCircle");
            }else {
                isCircle=false;
            }
        }else {
            isCircle=false;
        }
        
    }

    private string BreakUpStr(string str,int sub) { //分割字符串
        return str.Substring(sub,1);
    }
}
