/*
 * Draws a line map each frame and zooms the camera toward a target size. Start fits the main
 * camera's orthographic size to the screen aspect and records it as the target.
 * InitWinSizeAndLineCount sets a new target and initialises xmap, then mapLink from it, while
 * Update eases the camera toward the target and runs mapLink.Loop. A REFRESH event refreshes xmap,
 * and DrawShapes renders xmap only for the main camera, only while the game timer runs and only
 * when xmap.isSucc is set.
 */
using Shapes;
using UnityEngine;

public class DrawLineX : ImmediateModeShapeDrawer {
	
	public LineXMap xmap = new LineXMap();
	public static DrawLineX ins;


	public LineXMapLink mapLink = new LineXMapLink();

	public float targetOrthographicSize = 9f;
	// Start is called before the first frame update
	void Start()
	{
		ins = this;
		var mainCamera = Camera.main;
		// Rescales a size set for a 750x1334 portrait reference to the real aspect; for example, 5
		// on a 1080x1920 screen gives 5*750/1334*1920/1080 ≈ 5.0.
		mainCamera.orthographicSize = mainCamera.orthographicSize * 750 / 1334 * Screen.height / Screen.width;
		targetOrthographicSize = mainCamera.orthographicSize;

		GameEventMgr.ins.RegisterEvent(GameEvents.REFRESH, OnREFRESH);
	}

	public void InitWinSizeAndLineCount(int size,int lineCount){
		targetOrthographicSize =  size+3;
		xmap.Init(size,lineCount);
		mapLink.Init(xmap);
	}
	void OnREFRESH(object paramObj){
		xmap.Refresh();
	}

	// Update is called once per frame
	void Update() {
		var mainCamera = Camera.main;
		float curorthographicSize = mainCamera.orthographicSize;
		if(curorthographicSize < targetOrthographicSize){
			mainCamera.orthographicSize = curorthographicSize + 0.05f;
		}else if(curorthographicSize > targetOrthographicSize){
			mainCamera.orthographicSize = curorthographicSize - 0.05f;
		}
		float dis = Mathf.Max(mainCamera.orthographicSize, targetOrthographicSize) - Mathf.Min(mainCamera.orthographicSize, targetOrthographicSize);
		// Steps are 0.05 per frame, so once within 0.1 the size snaps exactly onto the target
		// instead of overshooting back and forth forever.
		if(dis > 0 && dis <= 0.1f){
			mainCamera.orthographicSize = targetOrthographicSize;
		}
		mapLink.Loop();
	}

	public override void DrawShapes( Camera cam )
	{
		var mainCamera = Camera.main;
		if(cam != mainCamera){
			return;
		}
		if(!GameTimeMgr.ins.timerRuning){
			return;
		}
		using (Draw.Command(mainCamera, UnityEngine.Rendering.CameraEvent.BeforeImageEffects)) {
			if(xmap.isSucc){
				Draw.LineGeometry = LineGeometry.Volumetric3D;
				Draw.ThicknessSpace = ThicknessSpace.Pixels;
				xmap.DrawMap();
			}
		}
			
		
	}
	
}
