/*
 * Turns left-mouse input into world-space grid events. A press that is not over UI dispatches
 * CLICK_DOWN_GRID, and dragging dispatches MOVE_CHANGE_GRID whenever the pointer's pixel position
 * changes. Release dispatches CLICK_UP_GRID. Each event carries the point five units along the
 * camera ray, with z set to 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class LineXControl : MonoBehaviour
{
    /// <summary>
    /// Set only by a press that passes the UI check, so drags that begin over UI never produce move
    /// events.
    /// </summary>
    private bool _MouseDown = false;
    public int lastMouseX;
    public int lastMouseY;
    public int lastGridX;
    public int lastGridY;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // 检测鼠标左键按下
        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            _MouseDown = true;
            Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            Vector3 v = ray.GetPoint(5);
            GameEventMgr.ins.DispatchEvent(GameEvents.CLICK_DOWN_GRID, new Vector3(v.x,v.y,0));
            int mouseX = (int)Input.mousePosition.x;
            int mouseY = (int)Input.mousePosition.y;
            lastMouseX = mouseX;
            lastMouseY = mouseY;
            // Returning keeps a press frame from also being handled as a drag in the same Update.
            return;
        }

        // 检测鼠标左键松开
        if (Input.GetMouseButtonUp(0))
        {
            _MouseDown = false;
            // 鼠标左键释放时，将mouseDown设置为false
            Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            Vector3 v = ray.GetPoint(5);
            GameEventMgr.ins.DispatchEvent(GameEvents.CLICK_UP_GRID, new Vector3(v.x, v.y, 0));
        }

        // 检测鼠标移动
        else if (_MouseDown)
        {
            int mouseX = (int)Input.mousePosition.x;
            int mouseY = (int)Input.mousePosition.y;
            // Comparing whole pixels skips frames where the mouse did not move, so listeners are
            // not sent repeated identical points.
            if (mouseX != lastMouseX || mouseY != lastMouseY)
            {
                Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
                Vector3 v = ray.GetPoint(5);
                // Casting truncates toward zero, so a point at x = -0.7 and one at 0.7 both give
                // gridX 0.
                int gridX = (int)v.x;
                int gridY = (int)v.y;
                if (gridX != lastGridX || gridY != lastGridY)
                {
                    lastGridX = gridX;
                    lastGridY = gridY;
                }
                GameEventMgr.ins.DispatchEvent(GameEvents.MOVE_CHANGE_GRID, new Vector3(v.x, v.y, 0));
            }
            lastMouseX = mouseX;
            lastMouseY = mouseY;
        }
    }
}
