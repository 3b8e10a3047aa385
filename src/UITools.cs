/*
 * Builds click-blocking and dimming frames around a target UI object. CalcWrapBounds measures the
 * target in its own local space. Each wrap method then converts that box, and the camera's visible
 * rectangle, into the local space of newPlace. It positions and sizes five children that
 * CreateOrGetWrapArea fetches or creates. The children are found by fixed names, so calling a wrap
 * method again on the same newPlace moves and resizes the existing pieces instead of adding new
 * ones. The wrap methods differ in how the top and bottom heights are chosen, and in which pieces
 * get full-size colliders, sized sprites or activation.
 */
using UnityEngine;



/// <summary>
/// Holds only static helpers; the empty constructor gives instances no state.
/// </summary>
public class UITools
{
    public UITools()
    {

    }
    
    //计算go包围盒
    public static Bounds CalcWrapBounds(GameObject go, bool considerInactive,bool useCollider = true)
    {
        // Starts as a zero box at the origin; every branch below sets both centre and size or
        // replaces the whole value.
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);

        // Looks for a BoxCollider on go first and only then among its children, so a collider on
        // go itself is preferred over any child collider.
        BoxCollider col = go.GetComponent<BoxCollider>();
        if (col == null)
        {
            col = go.GetComponentInChildren<BoxCollider>();
        }

        // The collider box is used only when useCollider is true and a collider was found;
        // considerInactive matters only in the last fallback branch.
        if (useCollider && (col != null))
        {
            Transform ct = col.transform;
            // Maps the collider centre from the collider's own transform through world space into
            // go's local space, so a collider on an offset or scaled child lands in the same frame
            // as a widget measurement.
            bounds.center = go.transform.InverseTransformPoint(ct.TransformPoint(col.center));
            // Size is carried as a vector the same way and picks up scale along the path; e.g.
            // size (10,4,0) on a child scaled 2 under an unscaled go becomes (20,8,0).
            Vector3 s = go.transform.InverseTransformVector(ct.TransformVector(col.size));
            // Absolute values keep the size non-negative when a negative scale or a rotation flips
            // an axis.
            bounds.size = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
        }
        else
        {
            // Without a usable collider, go's own UIWidget is tried next; children are not
            // searched in this step.
            UIWidget wiget = go.GetComponent<UIWidget>();
            if (wiget != null)
            {
                // drawingDimensions is read as left, bottom, right, top in the widget's local
                // space.
                Vector4 vec = wiget.drawingDimensions;
                // e.g. (-50,-20,50,20) gives centre (0,0); the z component stays 0.
                bounds.center = new Vector3((vec.x + vec.z) * 0.5f, (vec.y + vec.w) * 0.5f);
                // The same example gives size (100,40,0), so bounds.extents.y is 20.
                bounds.size = new Vector3(vec.z - vec.x, vec.w - vec.y);
            }
            else
            {
                // Fallback when go has neither a chosen collider nor a widget: NGUI combines the
                // widget bounds under go relative to go's transform.
                bounds = NGUIMath.CalculateRelativeWidgetBounds(go.transform, considerInactive);
            }
        }

        // The result is in go's local space; every caller converts its centre with
        // go.transform.TransformPoint before use.
        return bounds;
    }



    //包围圈
    public static GameObject[] WrapHoleArea(GameObject go, GameObject newPlace, GameObject prefab, int depth, float colqueue, bool considerInactive)
    {
        // The default useCollider is true, so a BoxCollider on or under go decides the hole's size
        // ahead of widget dimensions.
        Bounds bounds = CalcWrapBounds(go, considerInactive);
        GameObject wrap = null;
        //创建预置物体
        Transform wrapAreaObj = null;
        // pt is the frame every strip is placed in; screen bounds and target centre are both
        // converted into it.
        Transform pt = newPlace.transform;

        // Five slots in the order top, bottom, left, right, middle; the array index identifies
        // each piece.
        GameObject[] arr = new GameObject[5];

        //最大最小屏幕本地距离
        Camera cam = UICamera.mainCamera;
        // Projects viewport corners (0,0) and (1,1) at the near clip plane into world space,
        // giving the bottom-left and top-right of what UICamera.mainCamera shows.
        Vector3 min = cam.ViewportToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
        Vector3 max = cam.ViewportToWorldPoint(new Vector3(1f, 1f, cam.nearClipPlane));
        // Converted into newPlace's local space so positions and sizes can be assigned directly as
        // localPosition and collider size.
        min = pt.InverseTransformPoint(min);
        max = pt.InverseTransformPoint(max);




        //上包围 创建容器 区域名wrap_hole_top
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_top");
        wrap = wrapAreaObj.gameObject;
        arr[0] = wrap;

        // The target centre goes from go's local space to world and then into newPlace's space;
        // every strip edge is measured from this point plus or minus the bounds extents.
        Vector3 v = go.transform.TransformPoint(bounds.center);
        Vector3 lv = pt.InverseTransformPoint(v);
        // Top and bottom strips span the full visible width, so their x is the screen centre.
        float x = (max.x + min.x) / 2f;
        // Centred midway between the screen top and the target's top edge; e.g. max.y 320, lv.y
        // 100 and extents.y 40 give a top edge of 140 and y = 230.
        float y = (max.y + lv.y + bounds.extents.y) / 2f;
        wrapAreaObj.localPosition = new Vector3(x, y, 0f);
        BoxCollider col = wrap.GetComponent<BoxCollider>();
        float wd = Mathf.Abs(max.x - min.x);
        // Height is that gap, 320 - 140 = 180 in the example, floored at 2 so the collider and
        // sprite stay non-empty when the target reaches or passes the screen top.
        float ht = Mathf.Max(2.0f, (max.y - lv.y - bounds.extents.y));
        col.size = new Vector3(wd, ht, 0);
        // The collider is offset along z by colqueue while the strip object itself stays at z 0.
        col.center = new Vector3(0, 0, colqueue);
        UISprite sp = wrap.GetComponent<UISprite>();
        // The sprite gets the truncated width plus 2 and the truncated height; e.g. a width of
        // 960.0 gives a 962-wide sprite over a 960-wide collider.
        sp.SetDimensions((int)wd + 2, (int)ht);
        // Every strip sprite receives the same depth value.
        sp.depth = depth;
        //下包围
        //计算容器位置，X轴中心位置，Y轴从关联节点的底部到窗口显示区域的底部
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_bottom");
        
        wrap = wrapAreaObj.gameObject;

        arr[1] = wrap;

        Vector3 v1 = go.transform.TransformPoint(bounds.center);
        Vector3 lv1 = pt.InverseTransformPoint(v1);
        float x1 = (max.x + min.x) / 2f;
        // Mirrors the top strip, halfway between the screen bottom and the target's bottom edge;
        // e.g. min.y -320, lv1.y 100 and extents.y 40 give a bottom edge of 60 and y1 = -130.
        float y1 = (min.y + lv1.y - bounds.extents.y) / 2f;
        wrapAreaObj.localPosition = new Vector3(x1, y1, 0f);

        col = wrap.GetComponent<BoxCollider>();

        float wd1 = Mathf.Abs(max.x - min.x);
        // Height 60 - (-320) = 380 in that example, again floored at 2.
        float ht1 = Mathf.Max(2.0f, (lv1.y - bounds.extents.y) - min.y);
        col.size = new Vector3(wd1, ht1, 0);
        col.center = new Vector3(0, 0, colqueue);
        sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd1 + 2, (int)ht1);
        sp.depth = depth;

                //左包围
        //计算容器位置，Y轴中心位置，X轴从关联节点的左侧到窗口显示区域的左侧  ////
        //创建容器 区域名wrap_hole_left
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_left");
        wrap = wrapAreaObj.gameObject;
        arr[2] = wrap;
        Vector3 v2 = go.transform.TransformPoint(bounds.center);
        Vector3 lv2 = pt.InverseTransformPoint(v2);
        // The left strip spans from the screen's left edge to the target's left edge; e.g. min.x
        // -480, lv2.x 0 and extents.x 60 give x2 = -270.
        float x2 = (min.x + lv2.x - bounds.extents.x) / 2f;
        // Side strips are centred on the target vertically rather than on the screen.
        float y2 = (lv2.y ) ;
        wrapAreaObj.localPosition = new Vector3(x2, y2, 0f);

        col = wrap.GetComponent<BoxCollider>();
        // Width is 420 in that example; Abs keeps it positive even when the target's left edge
        // lies beyond the screen edge.
        float wd2 = Mathf.Abs((lv2.x - bounds.extents.x) - min.x);
        // Side strips are as tall as the target plus 2, so with the top and bottom strips they
        // close a frame that leaves only the target's box uncovered.
        float ht2 = bounds.extents.y * 2.0f + 2f;
        col.size = new Vector3(wd2, ht2, 0);
        col.center = new Vector3(0, 0, colqueue);
        sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd2 + 2, (int)ht2);
        sp.depth = depth;

        //右包围
        //计算容器位置，Y轴中心位置，X轴从关联节点的右侧到窗口显示区域的右侧  ////
        //创建容器 区域名wrap_hole_right
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_right");
        wrap = wrapAreaObj.gameObject;
        arr[3] = wrap;
        Vector3 v3 = go.transform.TransformPoint(bounds.center);
        Vector3 lv3 = pt.InverseTransformPoint(v3);
        // The right strip mirrors the left, centred between the target's right edge and the
        // screen's right edge.
        float x3 = (max.x + lv3.x + bounds.extents.x) / 2f;
        float y3 = (lv3.y) ;
        wrapAreaObj.localPosition = new Vector3(x3, y3, 0f);

        col = wrap.GetComponent<BoxCollider>();
        float wd3 = Mathf.Abs((max.x - lv3.x - (bounds.extents.x)));
        float ht3 = bounds.extents.y * 2.0f + 2f;
        col.size = new Vector3(wd3, ht3, 0);
        col.center = new Vector3(0, 0, colqueue);
        sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd3 + 2, (int)ht3);
        sp.depth = depth;


        //创建一个中间空出的碰撞和遮罩
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_middle");
        wrap = wrapAreaObj.gameObject;
        // In this overload the middle piece is deactivated, so only the four strips stay active;
        // it is still returned in slot 4.
        wrap.SetActive(false);
        arr[4] = wrap;
        return arr;
    }

    //单独边框设置yincang
    public static GameObject[] WrapHoleArea(GameObject go, GameObject newPlace, GameObject prefab, int depth, float colqueue, int topheight, int bottomheight, bool considerInactive)
    {
        // Same layout as the first overload, except that the top and bottom strips take
        // caller-given heights instead of reaching the screen edges.
        Bounds bounds = CalcWrapBounds(go, considerInactive);
        GameObject wrap = null;
        //创建预置物体
        Transform wrapAreaObj = null;
        Transform pt = newPlace.transform;

        GameObject[] arr = new GameObject[5];

        //最大最小屏幕本地距离
        Camera cam = UICamera.mainCamera;
        Vector3 min = cam.ViewportToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
        Vector3 max = cam.ViewportToWorldPoint(new Vector3(1f, 1f, cam.nearClipPlane));
        min = pt.InverseTransformPoint(min);
        max = pt.InverseTransformPoint(max);




        //上包围 创建容器 区域名wrap_hole_top
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_top");
        wrap = wrapAreaObj.gameObject;
        arr[0] = wrap;

        Vector3 v = go.transform.TransformPoint(bounds.center);
        Vector3 lv = pt.InverseTransformPoint(v);
        float x = (max.x + min.x) / 2f;
        // The top strip sits flush on the target's top edge; e.g. top edge 140 and topheight 50
        // give y = 165. topheight / 2 is integer division, so 51 also adds 25.
        float y = (lv.y + bounds.extents.y + topheight / 2);
        wrapAreaObj.localPosition = new Vector3(x, y, 0f);
        BoxCollider col = wrap.GetComponent<BoxCollider>();
        float wd = Mathf.Abs(max.x - min.x);
        // Height is exactly topheight with no minimum, so 0 yields a zero-height collider and
        // sprite.
        float ht = topheight;
        col.size = new Vector3(wd, ht, 0);
        col.center = new Vector3(0, 0, colqueue);
        UISprite sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd + 2, (int)ht);
        sp.depth = depth;
        //下包围
        //计算容器位置，X轴中心位置，Y轴从关联节点的底部到窗口显示区域的底部
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_bottom");

        wrap = wrapAreaObj.gameObject;
        arr[1] = wrap;

        Vector3 v1 = go.transform.TransformPoint(bounds.center);
        Vector3 lv1 = pt.InverseTransformPoint(v1);
        float x1 = (max.x + min.x) / 2f;
        // The bottom strip hangs below the target's bottom edge, its centre bottomheight / 2
        // further down with the same integer division.
        float y1 = (lv1.y - bounds.extents.y - bottomheight/2);
        wrapAreaObj.localPosition = new Vector3(x1, y1, 0f);

        col = wrap.GetComponent<BoxCollider>();

        float wd1 = Mathf.Abs(max.x - min.x);
        float ht1 =  bottomheight;
        col.size = new Vector3(wd1, ht1, 0);
        col.center = new Vector3(0, 0, colqueue);
        sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd1 + 2, (int)ht1);
        sp.depth = depth;

        //左包围
        //计算容器位置，Y轴中心位置，X轴从关联节点的左侧到窗口显示区域的左侧  ////
        //创建容器 区域名wrap_hole_left
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_left");
        wrap = wrapAreaObj.gameObject;
        arr[2] = wrap;

        Vector3 v2 = go.transform.TransformPoint(bounds.center);
        Vector3 lv2 = pt.InverseTransformPoint(v2);
        // Left and right strips match the first overload: screen edge to target edge, target
        // height plus 2.
        float x2 = (min.x + lv2.x - bounds.extents.x) / 2f;
        float y2 = (lv2.y);
        wrapAreaObj.localPosition = new Vector3(x2, y2, 0f);

        col = wrap.GetComponent<BoxCollider>();
        float wd2 = Mathf.Abs((lv2.x - bounds.extents.x) - min.x);
        float ht2 =bounds.extents.y * 2.0f + 2f;
        col.size = new Vector3(wd2, ht2, 0);
        col.center = new Vector3(0, 0, colqueue);
        sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd2 + 2, (int)ht2);
        sp.depth = depth;

        //右包围
        //计算容器位置，Y轴中心位置，X轴从关联节点的右侧到窗口显示区域的右侧  ////
        //创建容器 区域名wrap_hole_right
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_right");
        wrap = wrapAreaObj.gameObject;
        arr[3] = wrap;
        Vector3 v3 = go.transform.TransformPoint(bounds.center);
        Vector3 lv3 = pt.InverseTransformPoint(v3);
        float x3 = (max.x + lv3.x + bounds.extents.x) / 2f;
        float y3 = (lv3.y);
        wrapAreaObj.localPosition = new Vector3(x3, y3, 0f);

        col = wrap.GetComponent<BoxCollider>();
        float wd3 = Mathf.Abs((max.x - lv3.x - (bounds.extents.x)));
        float ht3 = bounds.extents.y * 2.0f + 2f;
        col.size = new Vector3(wd3, ht3, 0);
        col.center = new Vector3(0, 0, colqueue);
        sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd3 + 2, (int)ht3);
        sp.depth = depth;


        //创建一个中间空出的碰撞和遮罩
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_middle");
        wrap = wrapAreaObj.gameObject;
         // The middle piece is deactivated here as well.
         wrap.SetActive(false);
        arr[4] = wrap;

        return arr;
    }


    /**
     * 镂空高亮
     * 
     */
    public static GameObject[] OutlightHoleArea(GameObject go, GameObject newPlace, GameObject prefab, int depth, float colqueue, bool considerInactive)
    {
        // Positions the same four strips as the first overload but sets only their colliders;
        // their sprites keep the dimensions and depth they already had or got from the prefab.
        Bounds bounds = CalcWrapBounds(go, considerInactive);
        GameObject wrap = null;
        //创建预置物体
        Transform wrapAreaObj = null;
        Transform pt = newPlace.transform;

        GameObject[] arr = new GameObject[5];

        //最大最小屏幕本地距离
        Camera cam = UICamera.mainCamera;
        Vector3 min = cam.ViewportToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
        Vector3 max = cam.ViewportToWorldPoint(new Vector3(1f, 1f, cam.nearClipPlane));
        min = pt.InverseTransformPoint(min);
        max = pt.InverseTransformPoint(max);




        //上包围 创建容器 区域名wrap_hole_top
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_top");
        wrap = wrapAreaObj.gameObject;
        arr[0] = wrap;

        Vector3 v = go.transform.TransformPoint(bounds.center);
        Vector3 lv = pt.InverseTransformPoint(v);
        float x = (max.x + min.x) / 2f;
        float y = (max.y + lv.y + bounds.extents.y) / 2f;
        wrapAreaObj.localPosition = new Vector3(x, y, 0f);
        BoxCollider col = wrap.GetComponent<BoxCollider>();
        float wd = Mathf.Abs(max.x - min.x);
        float ht = Mathf.Max(2.0f, (max.y - lv.y - bounds.extents.y));
        col.size = new Vector3(wd, ht, 0);
        col.center = new Vector3(0, 0, colqueue);
        //下包围
        //计算容器位置，X轴中心位置，Y轴从关联节点的底部到窗口显示区域的底部
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_bottom");

        wrap = wrapAreaObj.gameObject;
        arr[1] = wrap;

        Vector3 v1 = go.transform.TransformPoint(bounds.center);
        Vector3 lv1 = pt.InverseTransformPoint(v1);
        float x1 = (max.x + min.x) / 2f;
        float y1 = (min.y + lv1.y - bounds.extents.y) / 2f;
        wrapAreaObj.localPosition = new Vector3(x1, y1, 0f);

        col = wrap.GetComponent<BoxCollider>();

        float wd1 = Mathf.Abs(max.x - min.x);
        float ht1 = Mathf.Max(2.0f, (lv1.y - bounds.extents.y) - min.y);
        col.size = new Vector3(wd1, ht1, 0);
        col.center = new Vector3(0, 0, colqueue);

        //左包围
        //计算容器位置，Y轴中心位置，X轴从关联节点的左侧到窗口显示区域的左侧  ////
        //创建容器 区域名wrap_hole_left
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_left");
        wrap = wrapAreaObj.gameObject;
        arr[2] = wrap;
        Vector3 v2 = go.transform.TransformPoint(bounds.center);
        Vector3 lv2 = pt.InverseTransformPoint(v2);
        float x2 = (min.x + lv2.x - bounds.extents.x) / 2f;
        float y2 = (lv2.y);
        wrapAreaObj.localPosition = new Vector3(x2, y2, 0f);

        col = wrap.GetComponent<BoxCollider>();
        float wd2 = Mathf.Abs((lv2.x - bounds.extents.x) - min.x);
        float ht2 = bounds.extents.y * 2.0f + 2f;
        col.size = new Vector3(wd2, ht2, 0);
        col.center = new Vector3(0, 0, colqueue);

        //右包围
        //计算容器位置，Y轴中心位置，X轴从关联节点的右侧到窗口显示区域的右侧  ////
        //创建容器 区域名wrap_hole_right
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_right");
        wrap = wrapAreaObj.gameObject;
        arr[3] = wrap;
        Vector3 v3 = go.transform.TransformPoint(bounds.center);
        Vector3 lv3 = pt.InverseTransformPoint(v3);
        float x3 = (max.x + lv3.x + bounds.extents.x) / 2f;
        float y3 = (lv3.y);
        wrapAreaObj.localPosition = new Vector3(x3, y3, 0f);

        col = wrap.GetComponent<BoxCollider>();
        float wd3 = Mathf.Abs((max.x - lv3.x - (bounds.extents.x)));
        float ht3 = bounds.extents.y * 2.0f + 2f;
        col.size = new Vector3(wd3, ht3, 0);
        col.center = new Vector3(0, 0, colqueue);

        //创建一个中间空出的碰撞和遮罩
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_middle");
        wrap = wrapAreaObj.gameObject;
        // Unlike the wrap methods, this activates the middle piece and makes it the visible layer.
        wrap.SetActive(true);
        arr[4] = wrap;
        // Centred on the visible area in newPlace's space.
        float x4 = (max.x + min.x) / 2f;
        float y4 = (max.y + min.y) / 2f;
        wrapAreaObj.localPosition = new Vector3(x4, y4, 0f);

        // Full visible width and height; e.g. a 960 by 640 view gives a 962 by 640 sprite.
        float wd4 = Mathf.Abs((max.x-min.x));
        float ht4 = Mathf.Abs(max.y-min.y);
        col = wrap.GetComponent<BoxCollider>();
        // Its collider shrinks to 2 by 2, so the full-screen sprite takes almost no clicks and hit
        // testing is left to the four strip colliders around the target.
        col.size = new Vector3(2.0f,2.0f, 0);
        col.center = new Vector3(0, 0, colqueue);

        UISprite sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd4 + 2, (int)ht4);
        // In this method, depth is applied only to this middle sprite.
        sp.depth = depth;

        return arr;
    }


    /// <summary>
    /// 新手状态，绕开可点击区域，外填充白色及透明度，除安全区域之外点击无作用
    /// </summary>
    public static GameObject[] OutlightWrapAreaUnclicked(GameObject go, GameObject newPlace, GameObject prefab, int depth, float colqueue, bool considerInactive)
    {
        // Swaps the roles used in OutlightHoleArea: the four strips get sprites sized to their
        // areas but 2 by 2 colliders, and the middle gets a full-screen collider with a 1 by 1
        // sprite.
        Bounds bounds = CalcWrapBounds(go, considerInactive);
        GameObject wrap = null;
        //创建预置物体
        Transform wrapAreaObj = null;
        Transform pt = newPlace.transform;

        GameObject[] arr = new GameObject[5];

        //最大最小屏幕本地距离
        Camera cam = UICamera.mainCamera;
        Vector3 min = cam.ViewportToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
        Vector3 max = cam.ViewportToWorldPoint(new Vector3(1f, 1f, cam.nearClipPlane));
        min = pt.InverseTransformPoint(min);
        max = pt.InverseTransformPoint(max);




        //上包围 创建容器 区域名wrap_hole_top
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_top");
        wrap = wrapAreaObj.gameObject;
        arr[0] = wrap;

        Vector3 v = go.transform.TransformPoint(bounds.center);
        Vector3 lv = pt.InverseTransformPoint(v);
        float x = (max.x + min.x) / 2f;
        float y = (max.y + lv.y + bounds.extents.y) / 2f;
        wrapAreaObj.localPosition = new Vector3(x, y, 0f);
        BoxCollider col = wrap.GetComponent<BoxCollider>();
        float wd = Mathf.Abs(max.x - min.x);
        float ht = Mathf.Max(2.0f, (max.y - lv.y - bounds.extents.y));
        // The collider collapses to 2 by 2, so this strip is drawn but barely clickable, while wd
        // and ht still size its sprite.
        col.size = new Vector3(2.0f, 2.0f, 0);
        col.center = new Vector3(0, 0, colqueue);
        UISprite sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd + 2, (int)ht);
        sp.depth = depth;
        //下包围
        //计算容器位置，X轴中心位置，Y轴从关联节点的底部到窗口显示区域的底部
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_bottom");

        wrap = wrapAreaObj.gameObject;
        arr[1] = wrap;

        Vector3 v1 = go.transform.TransformPoint(bounds.center);
        Vector3 lv1 = pt.InverseTransformPoint(v1);
        float x1 = (max.x + min.x) / 2f;
        float y1 = (min.y + lv1.y - bounds.extents.y) / 2f;
        wrapAreaObj.localPosition = new Vector3(x1, y1, 0f);

        col = wrap.GetComponent<BoxCollider>();

        float wd1 = Mathf.Abs(max.x - min.x);
        float ht1 = Mathf.Max(2.0f, (lv1.y - bounds.extents.y) - min.y);
        col.size = new Vector3(2.0f, 2.0f, 0);
        col.center = new Vector3(0, 0, colqueue);
        sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd1 + 2, (int)ht1);
        sp.depth = depth;

        //左包围
        //计算容器位置，Y轴中心位置，X轴从关联节点的左侧到窗口显示区域的左侧  ////
        //创建容器 区域名wrap_hole_left
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_left");
        wrap = wrapAreaObj.gameObject;
        arr[2] = wrap;

        Vector3 v2 = go.transform.TransformPoint(bounds.center);
        Vector3 lv2 = pt.InverseTransformPoint(v2);
        float x2 = (min.x + lv2.x - bounds.extents.x) / 2f;
        float y2 = (lv2.y);
        wrapAreaObj.localPosition = new Vector3(x2, y2, 0f);

        col = wrap.GetComponent<BoxCollider>();
        float wd2 = Mathf.Abs((lv2.x - bounds.extents.x) - min.x);
        float ht2 = bounds.extents.y * 2.0f + 2f;
        col.size = new Vector3(2.0f, 2.0f, 0);
        col.center = new Vector3(0, 0, colqueue);
        sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd2 + 2, (int)ht2);
        sp.depth = depth;

        //右包围
        //计算容器位置，Y轴中心位置，X轴从关联节点的右侧到窗口显示区域的右侧  ////
        //创建容器 区域名wrap_hole_right
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_right");
        wrap = wrapAreaObj.gameObject;
        arr[3] = wrap;
        Vector3 v3 = go.transform.TransformPoint(bounds.center);
        Vector3 lv3 = pt.InverseTransformPoint(v3);
        float x3 = (max.x + lv3.x + bounds.extents.x) / 2f;
        float y3 = (lv3.y);
        wrapAreaObj.localPosition = new Vector3(x3, y3, 0f);
        col = wrap.GetComponent<BoxCollider>();
        float wd3 = Mathf.Abs((max.x - lv3.x - (bounds.extents.x)));
        float ht3 = bounds.extents.y * 2.0f + 2f;
        col.size = new Vector3(2.0f, 2.0f, 0);
        col.center = new Vector3(0, 0, colqueue);
        sp = wrap.GetComponent<UISprite>();
        sp.SetDimensions((int)wd3 + 2, (int)ht3);
        sp.depth = depth;

        //创建一个中间空出的碰撞和遮罩
        wrapAreaObj = CreateOrGetWrapArea(newPlace, prefab, "wrap_hole_middle");
        wrap = wrapAreaObj.gameObject;
        // The middle piece is activated to carry the input blocking.
        wrap.SetActive(true);
        arr[4] = wrap;
        float x4 = (max.x + min.x) / 2f;
        float y4 = (max.y + min.y) / 2f;
        wrapAreaObj.localPosition = new Vector3(x4, y4, 0f);

        float wd4 = Mathf.Abs((max.x - min.x));
       float ht4 = Mathf.Abs(max.y-min.y);
        col = wrap.GetComponent<BoxCollider>();
        // The collider covers the whole visible area plus 2 on each axis, including the target's
        // area; e.g. 960 by 640 gives 962 by 642.
        col.size = new Vector3(wd4+2, ht4+2, 0);
        col.center = new Vector3(0, 0, colqueue);

        sp = wrap.GetComponent<UISprite>();
        // The middle sprite shrinks to 1 by 1, so the visible frame comes only from the four
        // strips.
        sp.SetDimensions(1, 1);
        sp.depth = depth;

        return arr;
    }

    //创建wrap_area
    private static Transform CreateOrGetWrapArea(GameObject newPlace, GameObject prefab, string areaname)
    {
        // Find with a plain name checks only newPlace's direct children, so a piece nested deeper
        // is not reused and a new one is added.
        Transform wrapAreaObj = newPlace.transform.Find(areaname);
        if (wrapAreaObj == null)
        {
            // AddChild instantiates prefab under newPlace; the copy is renamed so later calls find
            // it by areaname.
            GameObject obj = NGUITools.AddChild(newPlace, prefab);
            wrapAreaObj = obj.transform;
            wrapAreaObj.name = areaname;
            obj.name = areaname;
        }
        // An existing child is returned as it is, keeping its current active state, position and
        // size until the caller overwrites them.
        return wrapAreaObj;
    }
}
