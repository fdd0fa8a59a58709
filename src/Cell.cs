using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Cell : MonoBehaviour {
    [NonSerialized] public Point point;
    public eType type;
    
    /* 보물 획득 상자 */
    [NonSerialized] public bool coin = false;
    public enum eDirection 
    {
        NONE = -1,
        LEFT, RIGHT,
        UP, DOWN,
    };
    public enum eBendDirection
    {
        NONE = -1,
        LEFT_UP = 0, LEFT_DOWN = 1,
        RIGHT_UP, RIGHT_DOWN
    };
    public enum eType
    {
        NORMAL = 0,
        BRIDGE,
        BLOCK,
        BEND,
        CROSS,
    };
    
    public tk2dSprite[] pathSprites;
    public tk2dSprite[] bendSprites;
    public PlaneMeshObject bg;

    [NonSerialized] public Camera viewCamera;
    [NonSerialized] PuzzleCtrl puzzleCtrl;
    public tk2dSprite notFilledBg;
    bool isNotFilled = false;

    [NonSerialized] public Color color = Color.black;
    
    public List<FlowHole> listFlowHole = new List<FlowHole>();
    public List<FlowHole> listStartHole = new List<FlowHole>();
    
    public FlowHole flowHole {
        get {
            if (this.listFlowHole.Count == 0)  {
                return null;
            }

            return this.listFlowHole[0];
        }

        set {
            if (null == value)  {
                this.listFlowHole.Clear();
                return;
            }
            
            if (this.listFlowHole.Count == 0) {
                this.listFlowHole.Add(value);
            } else {
                this.listFlowHole[0] = value;
            }
        }
    }
    
    public FlowHole startHole {
        get {
            if (this.listStartHole.Count == 0)  {
                return null;
            }

            return this.listStartHole[0];
        }

        set {
            if (null == value) {
                this.listStartHole.Clear();
                return;
            }

            if (-1 == this.listStartHole.IndexOf(value)) {
                this.listStartHole.Insert(0, value);
            }
        }
    }
    
    public bool isMultiHole {
        get {
            return 1 < this.listFlowHole.Count;
        }
    }

    // Use this for initialization
    public void Init (PuzzleCtrl puzzleCtrl) {
        this.puzzleCtrl = puzzleCtrl;

        listFlowHole.Clear();
        listStartHole.Clear();

        coin = false;
        
        color = Color.black;
        
        SetRenderInit();
    }

    public int x {
        get {
            return this.point.x;
        }
    }
    
    public int y {
        get {
            return this.point.y;
        }
    }

    public void SetData(int width, int height, Point point)
    {
        this.point = point;

        this.name = string.Format("Cell_{0}_{1}", point.x, point.y);
    }
    
    public bool IsConnected(Cell cell)
    {
        if (null == cell || null == flowHole || null == cell.flowHole) {
            return false;
        }

        for (int i = 0; i < this.listFlowHole.Count; i++) {
            FlowHole subFlowHole = this.listFlowHole[i];

            for (int j = 0; j < cell.listFlowHole.Count; j++) {
                FlowHole subCellFlowHole = cell.listFlowHole[j];

                if (subFlowHole.IsConnected(subCellFlowHole) || subCellFlowHole.IsConnected(subFlowHole)) {
                    return true;
                }
            }
        }

        return false;
    }
    
    public bool IsPair(Cell cell)
    {
         if (null == cell || null == flowHole || null == cell.flowHole) {
            return false;
        }

        for (int i = 0; i < this.listFlowHole.Count; i++) {
            for (int j = 0; j < cell.listFlowHole.Count; j++) {
                if (this.listFlowHole[i].pairHole == cell.listFlowHole[j]) {
                    return true;
                }
            }
        }

        return false;
    }
    
    
    public eDirection  DirectionTo(Cell cell)
    {
        eDirection dir = eDirection.NONE;

        if (null == cell) {
            return dir;
        }
        
        if (point == cell.point) {
            dir = eDirection.NONE;
        } else if (point.x == cell.point.x) {
            dir = (point.y < cell.point.y) ? eDirection.UP : eDirection.DOWN;
        } else if (point.y == cell.point.y) {
            dir = (point.x < cell.point.x) ? eDirection.RIGHT : eDirection.LEFT;
        }

        return dir;
    }
	
	public void SetRenderInit()
	{
		bg.renderer.enabled = false;

   		if (null != this.pathSprites) {
			foreach(tk2dSprite spr in this.pathSprites) {
				spr.renderer.enabled = false;
			}
		}
        
        if (null != this.bendSprites) {
        	foreach (tk2dSprite spr in this.bendSprites) {
				spr.renderer.enabled = false;
			}
        }
	}
    
    public void InvalidateCell(Cell cell, PuzzleData.Path path, Color color, bool show)
    {
        if (null == this.pathSprites) {
            return;
        }
        
        eDirection dir = DirectionTo(cell);
        if (eDirection.NONE == dir) {
            return;
        }


		#if UNITY_IPHONE
		this.pathSprites[(int)dir].renderer.enabled = show;
		#elif UNITY_ANDROID
		this.pathSprites[(int)dir].renderer.enabled = show;
		#endif
		this.pathSprites[(int)dir].color = color;
		InvalidateBend(cell, path, color, show);
    }
    
    
    public void ShowNotFilledAnimation(bool show)
    {
        if (show) {       
            isNotFilled = true;
            StartCoroutine(NotFilledAnimation());
        }
        else    {
            isNotFilled = false;
        }
    }

    IEnumerator NotFilledAnimation()
    {
        int preIndex = 0;
        notFilledBg.gameObject.SetActive(true);

        while (isNotFilled)
        {
            int index = UnityEngine.Random.Range(0 ,DataContainer<Data.Root>.Data.currentLevel.flows.Length );
            if(preIndex == index && DataContainer<Data.Root>.Data.currentLevel.flows.Length > 1) continue;

            preIndex = index;
            notFilledBg.color = Data.Const.FlowColors[index];
            yield return new WaitForSeconds(0.2f);
        }

        notFilledBg.color = Data.Const.FlowColors[preIndex];
        notFilledBg.color = new Color32(0,0,0,10);
        notFilledBg.gameObject.SetActive(false);
    }

    public bool IsNotFilledCell()
    {
        if(type == Cell.eType.BLOCK)
        {
            return false;
        }

        // Link mode shows no backgrounds; a cell is filled when a path runs through it.
        if(PuzzleInfo.IsFlowLink)
        {
            return listStartHole.Count <= 0;
        }

        if(false == bg.renderer.enabled)
        {
            return true;
        }

        return false;
    }

    void InvalidateBend(Cell cell, PuzzleData.Path path, Color color, bool show)
    {
        if (null == this.bendSprites || 0 >= this.bendSprites.Length) {
            return;
        }

        if (null == path.endCell) {
            return;
        }
        
        eDirection dir = DirectionTo(cell);
        if (eDirection.NONE == dir) {
            return;
        }

        // 왼쪽에서 진행  
        if (null != this.bendSprites && 0 < this.bendSprites.Length) {
            if (eDirection.LEFT == dir) {
                InvalidateBend(path, color, show, eBendDirection.LEFT_DOWN, eDirection.LEFT, eDirection.DOWN);
                InvalidateBend(path, color, show, eBendDirection.LEFT_UP, eDirection.LEFT, eDirection.UP);

           // 오른쪽에서 진행
            } else if (eDirection.RIGHT == dir) {              
                InvalidateBend(path, color, show, eBendDirection.RIGHT_DOWN, eDirection.RIGHT, eDirection.DOWN);
                InvalidateBend(path, color, show, eBendDirection.RIGHT_UP, eDirection.RIGHT, eDirection.UP);

            // 위에서 온 경우
            } else if (eDirection.UP == dir) {
                InvalidateBend(path, color, show, eBendDirection.LEFT_UP, eDirection.LEFT, eDirection.UP);
                InvalidateBend(path, color, show, eBendDirection.RIGHT_UP, eDirection.RIGHT, eDirection.UP);

            // 아래에서 온 경우
            } else if (eDirection.DOWN == dir) {
                InvalidateBend(path, color, show, eBendDirection.LEFT_DOWN, eDirection.LEFT, eDirection.DOWN);
                InvalidateBend(path, color, show, eBendDirection.RIGHT_DOWN, eDirection.RIGHT, eDirection.DOWN);
            }
        }
    }
    
    void InvalidateBend(PuzzleData.Path path, Color color, bool show, eBendDirection dirBend, eDirection dir1, eDirection dir2)
    {
        if (null == this.bendSprites || 0 >= this.bendSprites.Length) {
            return;
        }
    
        if (null == this.pathSprites || 0 >= this.pathSprites.Length) {
            return;
        }
        
        if (null == path.endCell) {
            return;
        }
    
        this.bendSprites[(int)dirBend].renderer.enabled = false;
        
        // 보여주지 않아도 되면
        if (false == show) {
            return;
        }
        
        // 마지막 경로 끝에 인과라면
        if (path.endCell == this) {
            return;
        }
        
        // 연결된 경로가 보여지지 않거나 
        if (false == this.pathSprites[(int)dir1].renderer.enabled || false == this.pathSprites[(int)dir2].renderer.enabled) {
            return;
        }
        
        // 연결된 경로의 색깔이 다르다면
        if (this.pathSprites[(int)dir1].color != color || this.pathSprites[(int)dir2].color != color) {
            return;
        }
        
        this.bendSprites[(int)dirBend].renderer.enabled = true;
        this.bendSprites[(int)dirBend].color = color;
    }
    
    public void SetRenderInfo(Cell cell, FlowHole flowHole, bool isShowPath = true, bool isShowBG = true) {
        if (null == this.pathSprites) {
            return;
        }
        
        Color color = flowHole.color;
        
        // 라인을 보여줌
        if (isShowPath) {
            eDirection dir = DirectionTo(cell);       
            if (eDirection.NONE != dir) {
                #if UNITY_IPHONE
                this.pathSprites[(int)dir].renderer.enabled = true;
                #elif UNITY_ANDROID
                this.pathSprites[(int)dir].renderer.enabled = true;
                #endif
                this.pathSprites[(int)dir].color = color;
            } 
        }

        if (null != this.bg && isShowBG) {
            #if UNITY_IPHONE
            this.bg.renderer.enabled = true;
            #elif UNITY_ANDROID
            this.bg.renderer.enabled = true;
            #endif
        }
    }

    public void DoSomething() {}
}
