/*
 * Static helpers for a Unity client built on NGUI. They size panel clip areas and colliders,
 * texture character models, supply shared random numbers, and check names, emails and server error
 * bodies with regexes. They also compare calendar days against ServerTime, check versions, convert
 * JSON through Newtonsoft.Json, and apply a reversible XOR byte transform. SetupDragPanel calls
 * SetPanelClipBox first, then reads back the clip range it wrote and passes it to AddCollider.
 * Packing runs FastEncryptJsonObject → ObjectToBytes → FastEncrypt, and the decrypt methods undo
 * FastEncrypt and strip the 128-byte header. globalRandom and the 16-entry fastcryptkeys table are
 * static state shared by the methods that use them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using MNE;
using MD5NS;
using System.Text.RegularExpressions;

public class Utils
{
    public delegate void GeneralDelegate();

    public delegate void GeneralDelegateParam(CardControl target);

    public delegate void NetMessageDelegate(NetSystem.Message msg);

    public delegate void GeneralStringDelegate(WordProgress wordprgress);

    public static void ASSERT(bool isSuccess, string message)
    {
    }

    public static void SetPanelClipBox(float panelXPercent, float panelYPercent, ref GameObject goBox)
    {
        // The parent must carry a UIAnchor because its relativeOffset.y, a fraction of screen
        // height, shifts the usable height: with Screen.height 800 and an offset of -0.1, yOffset
        // is -80.
        var anchor = goBox.transform.parent.GetComponent<UIAnchor>();
        ASSERT(anchor != null, "anchor can't be null");
        float yOffset = anchor.relativeOffset.y * Screen.height;
        // Height of the clip box: continuing the example with panelYPercent 0.5, (800 - 80) * 0.5
        // gives 360, and yHalf is 180.
        float boxYMax = (Screen.height + yOffset) * panelYPercent * 1f;
        float yHalf = boxYMax * 0.5f;

        var panel = goBox.GetComponent<UIPanel>();
        ASSERT(panel != null, "panel can't be null.");
        // clipRange is a Vector4 struct, so it is edited as a copy and assigned back at the end;
        // x,y serve as the centre and z,w as width and height, the same way AddCollider reads
        // them.
        var clipBox = panel.clipRange;
        clipBox.x = 0;
        // Centring at -yHalf puts the box's top edge at the panel origin, so the clipped area
        // extends downward by boxYMax (360 in the example).
        clipBox.y = -yHalf;
        // Width is screen width scaled by panelXPercent and then by a further 1.5.
        clipBox.z = Screen.width * panelXPercent * 1.5f;
        clipBox.w = boxYMax;
        panel.clipRange = clipBox;
    }

    /// <summary>
    /// Sizes a widget's BoxCollider to a clip box. After NGUITools.AddWidgetCollider, the centre
    /// takes the box's x,y and the given depth as z, and the size takes the box's z,w with a
    /// thickness of 1. This relies on a BoxCollider being present once AddWidgetCollider returns.
    /// </summary>
    public static void AddCollider(float depth, Vector4 clipBox, ref GameObject go)
    {

        NGUITools.AddWidgetCollider(go);

        var boxCollider = go.GetComponent<BoxCollider>();

        var newCenter = boxCollider.center;
        newCenter.x = clipBox.x;
        newCenter.y = clipBox.y;
        newCenter.z = depth;
        boxCollider.center = newCenter;
        boxCollider.size = new Vector3(clipBox.z, clipBox.w, 1f);

    }

    /// <summary>
    /// Same collider setup, but it keeps the size and x,y that AddWidgetCollider chose and only
    /// moves the centre along z to depth.
    /// </summary>
    public static void AddCollider(float depth, ref GameObject go)
    {
        NGUITools.AddWidgetCollider(go);
        var boxCollider = go.GetComponent<BoxCollider>();

        var newCenter = boxCollider.center;
        newCenter.z = depth;
        boxCollider.center = newCenter;
    }

    /// <summary>
    /// Returns the clip range so callers can reuse its centre and size.
    /// </summary>
    public static Vector4 SetupDragPanel(float xPercent, float yPercent, GameObject dragPanelCollision, ref GameObject dragPanel)
    {
        // Must run before clipRange is read below; otherwise the collider would be sized from the
        // panel's previous clip range.
        SetPanelClipBox(xPercent, yPercent, ref dragPanel);
        var panel = dragPanel.GetComponent<UIPanel>();
        var clipBox = panel.clipRange;
        // With no collision object the panel is still clipped but gets no collider; the returned
        // clip box is the same either way.
        if (dragPanelCollision != null)
        {
            // The collider sits at z = -1 and covers exactly the clipped area.
            AddCollider(-1f, clipBox, ref dragPanelCollision);
        }
        return clipBox;
    }

    public static Color GetColor(CardType type)
    {
        // Each card colour maps to a fixed RGB tint; any CardType not listed falls through to
        // Color.black.
        switch (type)
        {
            case CardType.Red:
                return new Color(0.945f, 0.339f, 0.312f);
            case CardType.Green:
                return new Color(0.336f, 0.836f, 0.308f);
            case CardType.Blue:
                return new Color(0.316f, 0.691f, 0.898f);
            case CardType.White:
                return new Color(0.89f, 0.851f, 0.25f);
            case CardType.Black:
                return new Color(0.914f, 0.543f, 0.98f);
        }
        return Color.black;
    }



    /// <summary>
    /// One generator shared by RandomRate and RandomRange, seeded once from the clock when the type
    /// is initialised. System.Random is not thread-safe, so these calls belong on one thread.
    /// </summary>
    static System.Random globalRandom = new System.Random((int)(System.DateTime.Now.Ticks % 65213));

    public static bool RandomRate(float probability)
    {
        // Next(0, 1000) yields 0..999, so a probability of 0.25 is true for values below 250,
        // which is 250 of 1000 outcomes. Values at or above 1 are always true, and values at or
        // below 0 never are.
        System.Random rd = globalRandom;
        return (rd.Next(0, 1000) < (probability * 1000));
    }

    // create character model to play
    public static GameObject GenerateModel(GameObject[] characterModels, ModelType modelType, string texture)
    {
        // The ModelType value is used directly as the array index, so characterModels must be
        // ordered like the enum. This overload does not clone: it re-materials the stored object
        // itself and returns that same object.
        int storageIndex = (int)modelType;
        var modelGo = characterModels[storageIndex];

        if (modelType == ModelType.TinyP)
        {
            // Child paths are fixed hierarchy indices, so a prefab with a different layout throws
            // or changes the wrong mesh. TinyP has a single skinned mesh.
            SkinnedMeshRenderer smr = modelGo.transform.GetChild(0).GetChild(1).GetComponent<SkinnedMeshRenderer>();
            smr.material = CreateMaterial(smr.material, texture);

        }
        else if (modelType == ModelType.Normal)
        {
            // Normal models get one new material that two mesh renderers share.
            MeshRenderer mr = modelGo.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<MeshRenderer>();
            var newMtl = CreateMaterial(mr.material, texture);
            mr.material = newMtl;
            mr = modelGo.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<MeshRenderer>();
            mr.material = newMtl;
        }

        else if (modelType == ModelType.Large)
        {

            // Large models share one material across five renderers found at fixed child paths.
            MeshRenderer mr = modelGo.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<MeshRenderer>();
            var newMtl = CreateMaterial(mr.material, texture);
            mr.material = newMtl;
            mr = modelGo.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<MeshRenderer>();
            mr.material = newMtl;

            mr = modelGo.transform.GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<MeshRenderer>();
            mr.material = newMtl;


            mr = modelGo.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<MeshRenderer>();
            mr.material = newMtl;


            mr = modelGo.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<MeshRenderer>();
            mr.material = newMtl;


        }

        // Other ModelType values are returned untouched.
        return modelGo;
    }

    /// <summary>
    /// Copies the source material, then swaps in the texture from a Resources path and the
    /// Unlit/Transparent shader; a missing resource leaves mainTexture null.
    /// </summary>
    public static Material CreateMaterial(Material m, string texture)
    {
        var newMtl = new Material(m);
        newMtl.mainTexture = Resources.Load(texture) as Texture;
        newMtl.shader = Shader.Find("Unlit/Transparent");
        return newMtl;
    }



    /// <summary>
    /// Clones the prefab chosen by ModelType, gives it fresh Unlit/Transparent materials with the
    /// named texture, and parents the clone under parent with an identity local transform.
    /// </summary>
    public static GameObject GenerateModel(UnityEngine.GameObject parent, UnityEngine.GameObject[] prefabs, ModelType modelType, string texturename)
    {
        var root = prefabs[(int)modelType];
        var roleRenderer = GameObject.Instantiate(root) as GameObject;
        // TinyP gets a material only on the first SkinnedMeshRenderer found in the clone.
        if (modelType == ModelType.TinyP)
        {
            SkinnedMeshRenderer mr = roleRenderer.GetComponentInChildren<SkinnedMeshRenderer>();
            var buildinShader = Shader.Find("Unlit/Transparent");
            var texture = Resources.Load(texturename) as Texture;
            if (buildinShader == null)
            {
                // A missing shader or texture is only logged, and the code carries on.
                Debug.Log("---- shader is null");
            }
            if (texture == null)
            {
                Debug.Log("---- texture is null");
            }
            var model = new Material(buildinShader);
            model.mainTexture = texture;

            mr.material = model;
        }
        else
        {
            var renderArray = roleRenderer.GetComponentsInChildren<MeshRenderer>();
            foreach (var renderer in renderArray)
            {
                // Renderers on objects named "shadow" keep their prefab material; every other
                // renderer gets its own new material instance rather than a shared one.
                if (renderer.gameObject.name != "shadow")
                {
                    var buildinShader = Shader.Find("Unlit/Transparent");
                    var texture = Resources.Load(texturename) as Texture;
                    if (buildinShader == null)
                    {
                        Debug.Log("---- shader is null");
                    }
                    if (texture == null)
                    {
                        Debug.Log("---- texture is null");
                    }
                    var model = new Material(buildinShader);
                    model.mainTexture = texture;
                    renderer.material = model;
                }
            }
        }
        {
            // Reset after parenting so the clone sits at the parent's origin at unit scale. Only
            // the root's layer is set to the parent's; child objects keep theirs.
            roleRenderer.transform.parent = parent.transform;
            roleRenderer.transform.localPosition = Vector3.zero;
            roleRenderer.transform.localRotation = Quaternion.identity;
            roleRenderer.transform.localScale = Vector3.one;
            roleRenderer.layer = parent.layer;
        }
        return roleRenderer;
    }

    /// <summary>
    /// Makes a button clickable: it activates the button, adds a collider at depth z if none
    /// exists, and enables its UIButton when one is present.
    /// </summary>
    public static void EnableButton(GameObject button, int z)
    {
        button.SetActive(true);
        var collider = button.GetComponent<Collider>();
        if (collider == null)
        {
            AddCollider(z, ref button);
        }

        var uibutton = button.GetComponent<UIButton>();
        if (uibutton != null)
        {
            uibutton.isEnabled = true;
        }
    }

    public static void SetTabSelected(GameObject button, bool selected)
    {
        // Inactive tabs are left unchanged.
        if (!button.activeSelf)
            return;

        // A selected tab's UIButton is disabled so it cannot be pressed again. The first UIButton
        // found in the hierarchy, including the button itself, is the one changed, and one must
        // exist.
        button.GetComponentInChildren<UIButton>().enabled = !selected;
        // Only the first sprite returned changes, so the indicator sprite must come first in
        // hierarchy order; a button without any UISprite throws an IndexOutOfRangeException.
        var sprites = button.GetComponentsInChildren<UISprite>();
        if (selected)
        {
            sprites[0].spriteName = "isselect";
        }
        else
        {
            sprites[0].spriteName = "noselect";
        }
    }

    public static void SetUseMouse(Camera camera)
    {
        // Turns mouse input off on the first UICamera on the camera or its children; a camera
        // without one is left alone.
        UICamera rayCaster = camera.GetComponentInChildren<UICamera>();
        if (rayCaster != null)
        {
            rayCaster.useMouse = false;
        }
    }

    public static void ClearList(UnityEngine.GameObject container)
    {
        // Destroy is deferred to the end of the frame, so the children stay in place during the
        // loop and index i remains valid for all itemCount children.
        var list = container.transform;
        int itemCount = list.GetChildCount();
        for (int i = 0; i < itemCount; i++)
        {
            var child = list.GetChild(i).gameObject;
            GameObject.Destroy(child);
        }
    }

    /// <summary>
    /// Returns count distinct values drawn from min..max inclusive. Each pick is removed from nums,
    /// so no value repeats, and asking for more than max - min + 1 values throws once nums runs
    /// out.
    /// </summary>
    public static List<int> GenerateRandomArray(int min, int max, int count)
    {
        var nums = new List<int>();

        for (int i = min; i <= max; i++)
        {
            nums.Add(i);
        }

        var rnums = new List<int>();

        var seed = System.DateTime.Now.Ticks;
        // Folds the high 32 bits of the tick count into the low 32 bits with OR to form an int
        // seed.
        System.Random random = new System.Random((int)(seed & 0xffffffffL) | (int)(seed >> 32));


        for (int c = 0; c < count; c++)
        {

            int j = random.Next(0, nums.Count - 1);
            rnums.Add(nums[j]);
            nums.Remove(nums[j]);
        }

        return rnums;
    }

    /// <summary>
    /// Builds a shuffled copy by inserting each item at a random position from 0 to the current
    /// length; the input list is not modified. Each call seeds a new Random from the clock.
    /// </summary>
    public static List<T> RandomSortList<T>(List<T> ListT)
    {
        System.Random random = new System.Random();
        var newList = new List<T>();
        foreach (T item in ListT)
        {
            newList.Insert(random.Next(newList.Count + 1), item);
        }
        return newList;
    }

    /// <summary>
    /// The elapsed milliseconds from beginTime to now are sent, with the function name, as an
    /// E_SERVER_CALL event through UserDataLogger.
    /// </summary>
    public static void LogExecuteTime(string funcName, System.DateTime beginTime)
    {
        var ts = System.DateTime.Now.Subtract(beginTime);

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("FunctionName", funcName);
        data.Add("ExecutionTime", ts.TotalMilliseconds.ToString());
        UserDataLogger.LogEvent("E_SERVER_CALL", data);
    }

    /// <summary>
    /// Joins pairs as key, token, value with commas between them, so {a:1, b:2} gives "a=1,b=2" in
    /// dictionary enumeration order. A null or empty map gives an empty string.
    /// </summary>
    public static string dictionaryToString(Dictionary<string, string> maps, char token = '=')
    {
        StringBuilder builder = new StringBuilder();
        if (maps != null)
        {
            foreach (var pair in maps)
            {
                if (builder.Length == 0)
                {
                    builder.AppendFormat("{0}{2}{1}", pair.Key, pair.Value, token);
                }
                else
                {
                    builder.AppendFormat(",{0}{2}{1}", pair.Key, pair.Value, token);
                }
            }
        }

        // The text is turned into UTF-8 bytes and read back with Encoding.Default, so non-ASCII
        // text comes back unchanged only when the default encoding is UTF-8.
        var utf8Bytes = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
        System.String unicode = string.Empty;

        unicode = System.Text.Encoding.Default.GetString(utf8Bytes);

        return unicode;
    }

    public static bool IsEmail(string source)
    {
        return Regex.IsMatch(source, "^[A-Za-z0-9](([_\\.\\-]?[a-zA-Z0-9]+)*)@([A-Za-z0-9]+)(([\\.\\-]?[a-zA-Z0-9]+)*)\\.([A-Za-z]{2,})$", RegexOptions.IgnoreCase);
    }


    public static bool IsLegalName(string inputname)
    {

        // Each character must be an ASCII letter or fall in the range 一 to 龥. Digits, spaces and
        // punctuation make the name illegal, and an empty name passes because the loop never runs.
        string pattern = "([a-zA-Z]|[一-龥])";
        Regex rg = new Regex(pattern);
        for (int i = 0; i < inputname.Length; i++)
        {
            string subitem = inputname.Substring(i, 1);
            if (rg.IsMatch(subitem) == false || subitem.Equals(string.Empty))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Matches bodies such as {"Error":"x","Code":42}, where group 3 holds the code digits that are
    /// cast into errorcode.
    /// </summary>
    public static bool TryParseErrorMessage(string inputmsg, ref MNEErrorCode errorcode)
    {

        string pattern = @"(""Error"":"".*?"")+?,(""Code"":(\d+))+?";
        Regex rg = new Regex(pattern);
        MatchCollection matchs = rg.Matches(inputmsg);
        if (matchs.Count > 0)
        {
            Match m = matchs[0];
            int icode = 0;
            string scode = m.Groups[3].Value;

            // If the digits don't fit in an int, the parse fails and errorcode keeps the caller's
            // value, yet the method still returns true.
            if (int.TryParse(scode, out icode))
            {
                errorcode = (MNEErrorCode)icode;
            }
            Debug.Log(errorcode.ToString());
            return true;
        }
        else
        {
            // Without an Error/Code pair, the result is true only for a body that is exactly
            // {"Message":"..."}, and errorcode is left unchanged.
            string pattern2 = @"^{(""Message"":"".*?"")}$";
            Regex rg2 = new Regex(pattern2);
            return rg2.IsMatch(inputmsg);
        }

    }

    public static bool IsErrorMessage(string inputmsg)
    {
        string smsg = @"(""Message"":""[\s\S]*"")+";
        string serr = @"(\s?,\s?""[\s\S]+"":""[\s\S]*"")?";
        // The doubled braces are string.Format escapes, so the pattern starts with a literal '{',
        // then a "Message" field and an optional extra "key":"value" field before a '}'. There is
        // no end anchor, so text after that brace is not checked; {"Message":"bad"} matches.
        string pattern = string.Format(@"^\{{{0}{1}\}}", smsg, serr);
        Regex rg = new Regex(pattern);
        return rg.IsMatch(inputmsg);

    }

    /// <summary>
    /// Text that is not a positive integer maps to Unknown, and values from 701002 upward map to
    /// Undefined. For example, "500" becomes (MNEErrorCode)500, while "abc" parses as 0 and becomes
    /// Unknown.
    /// </summary>
    public static MNEErrorCode ToErrorCode(string serror)
    {
        int code = 0;
        int.TryParse(serror, out code);
        if (code <= 0)
        {
            return MNEErrorCode.Unknown;
        }

        if (code >= 701002)
        {
            return MNEErrorCode.Undefined;
        }

        return (MNEErrorCode)code;

    }


    /// <summary>
    /// Returns the given time unchanged.
    /// </summary>
    public static System.DateTime GetTime(System.DateTime srcTime)
    {
        return srcTime;
    }



    private const string ChinaTimeZoneId = @"China Standard Time";


    /// <summary>
    /// Maps 1..6 to Monday..Saturday and 7 to Sunday. Every other value, including 0, which
    /// DayOfWeek uses for Sunday, returns Monday.
    /// </summary>
    public static DayOfWeek GetDayOfWeak(int dayindex)
    {
        if (dayindex == (int)DayOfWeek.Monday)
        {
            return DayOfWeek.Monday;
        }
        if (dayindex == (int)DayOfWeek.Tuesday)
        {
            return DayOfWeek.Tuesday;
        }
        if (dayindex == (int)DayOfWeek.Wednesday)
        {
            return DayOfWeek.Wednesday;
        }
        if (dayindex == (int)DayOfWeek.Thursday)
        {
            return DayOfWeek.Thursday;
        }
        if (dayindex == (int)DayOfWeek.Friday)
        {
            return DayOfWeek.Friday;
        }
        if (dayindex == (int)DayOfWeek.Saturday)
        {
            return DayOfWeek.Saturday;
        }
        if (dayindex == 7)
        {
            return DayOfWeek.Sunday;
        }
        return DayOfWeek.Monday;
    }

    /// <summary>
    /// Weeks run Monday to Sunday: date counts when it falls between the Monday of curdate_'s week
    /// and curdate_ itself. With curdate_ on a Wednesday, the Monday before is 2 days back and
    /// passes, the Sunday before is 3 days back and fails, and any later date gives a negative
    /// count and fails.
    /// </summary>
    public static bool IsThisWeek(DateTime curdate_, DateTime date)
    {
        DateTime curdate = curdate_.Date;

        // Days holds whole days, and both sides use .Date, so time of day is ignored.
        TimeSpan timeinterval = curdate.Subtract(date.Date);
        int idayIndex = timeinterval.Days;
        if (curdate.DayOfWeek == DayOfWeek.Monday)
        {
            return idayIndex >= 0 && idayIndex <= 0;
        }
        if (curdate.DayOfWeek == DayOfWeek.Tuesday)
        {
            return idayIndex >= 0 && idayIndex <= 1;
        }
        if (curdate.DayOfWeek == DayOfWeek.Wednesday)
        {
            return idayIndex >= 0 && idayIndex <= 2;
        }
        if (curdate.DayOfWeek == DayOfWeek.Thursday)
        {
            return idayIndex >= 0 && idayIndex <= 3;
        }
        if (curdate.DayOfWeek == DayOfWeek.Friday)
        {
            return idayIndex >= 0 && idayIndex <= 4;
        }
        if (curdate.DayOfWeek == DayOfWeek.Saturday)
        {
            return idayIndex >= 0 && idayIndex <= 5;
        }
        if (curdate.DayOfWeek == DayOfWeek.Sunday)
        {
            return idayIndex >= 0 && idayIndex <= 6;
        }

        return true;
    }

    /// <summary>
    /// Compares calendar days against the current date from ServerTime. The result is true when
    /// sourceDate is more than 30 days earlier, so exactly 30 days back is false, as are future
    /// dates. IsLastSeason and IsLastHalfYear apply the same count with 90 and 180.
    /// </summary>
    public static bool IsLastMonth(DateTime sourceDate)
    {
        var curdate = ServerTime.GetNewTime().Now.Date;
        TimeSpan timeinterval = curdate.Subtract(sourceDate.Date);
        int idayIndex = timeinterval.Days;

        return idayIndex > 30;
    }

    public static bool IsLastSeason(DateTime sourceDate)
    {
        var curdate = ServerTime.GetNewTime().Now.Date;
        TimeSpan timeinterval = curdate.Subtract(sourceDate.Date);
        int idayIndex = timeinterval.Days;

        return idayIndex > 90;
    }


    public static bool IsLastHalfYear(DateTime sourceDate)
    {

        var curdate = ServerTime.GetNewTime().Now.Date;
        TimeSpan timeinterval = curdate.Subtract(sourceDate.Date);
        int idayIndex = timeinterval.Days;

        return idayIndex > 180;
    }
    /// <summary>
    /// True for any date before today, not only the previous day; today and future dates give
    /// false.
    /// </summary>
    public static bool IsYestoday(DateTime sourceDate)
    {
        var curdate = ServerTime.GetNewTime().Now.Date;
        TimeSpan timeinterval = curdate.Subtract(sourceDate.Date);
        int idayIndex = timeinterval.Days;

        return idayIndex > 0;
    }

    /// <summary>
    /// True only when sourceDate falls on the server's current calendar day.
    /// </summary>
    public static bool IsToday(DateTime sourceDate)
    {
        var curdate = ServerTime.GetNewTime().Now.Date;
        TimeSpan timeinterval = curdate.Subtract(sourceDate.Date);
        int idayIndex = timeinterval.Days;

        return idayIndex == 0;
    }

    /// <summary>
    /// Inclusive window: anything from 0 to days days in the past passes. With days 7, today and
    /// the date a week ago pass, but a future date does not.
    /// </summary>
    public static bool WithinDays(DateTime sourceDate, int days)
    {
        var curdate = ServerTime.GetNewTime().Now.Date;
        TimeSpan timeinterval = curdate.Subtract(sourceDate.Date);
        int idayIndex = timeinterval.Days;

        return idayIndex >= 0 && idayIndex <= days;
    }

    /// <summary>
    /// Compares against the built-in version 2.1.0, the same one GetClientVersion reports.
    /// </summary>
    public static int CheckVersion(string sversion)
    {
        return CheckVersion(sversion, 2, 1, 0);
    }
    /// <summary>
    /// Reads the digit characters of sversion in order as main, mid and sub, skipping anything
    /// else, and returns the expected value minus the first differing digit; 0 means the first
    /// three digits match. For example, "2.3.0" returns 1 - 3 = -2, so a positive result means
    /// sversion is lower than expected. Each character counts as one digit, and digits after the
    /// third are not compared.
    /// </summary>
    public static int CheckVersion(string sversion, int smain, int smid, int ssub)
    {

        int versionindex = 0;
        foreach (var c in sversion)
        {
            int idigit = -1;
            // Non-digit characters such as '.' fail the parse and don't advance versionindex.
            if (int.TryParse(new string(c, 1), out idigit))
            {
                if (versionindex == 0) //main
                {
                    if (idigit != smain)
                    {
                        return smain - idigit;
                    }
                }
                if (versionindex == 1) //mid
                {
                    if (idigit != smid)
                    {
                        return smid - idigit;
                    }
                }
                if (versionindex == 2) //sub
                {
                    if (idigit != ssub)
                    {
                        return ssub - idigit;
                    }
                }
                versionindex++;

            }
        }
        return 0;
    }

    public static string GetClientVersion()
    {
        // Gives "2.1.0".
        return string.Join(".", new string[] { 2.ToString(), 1.ToString(), 0.ToString() });
    }

    /// <summary>
    /// Holds the FastEncryptJsonObject bytes of the object passed to its constructor; the
    /// parameterless constructor leaves them null.
    /// </summary>
    public class EncryptPacket
    {
        byte[] objectbytes;
        public EncryptPacket()
        {
        }
        public EncryptPacket(object obj)
        {
            objectbytes = Utils.FastEncryptJsonObject(obj);
        }
    }

    public static byte[] ObjectToBytes(object obj)
    {
        byte[] bytes = null;
        // Serialized with default Newtonsoft.Json settings, then UTF-8 encoded.
        string jsonstring = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
        bytes = Encoding.UTF8.GetBytes(jsonstring);
        return bytes;
    }

    public static string ObjectToString(object obj)
    {
        string jsonstring = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
        return jsonstring;
    }


    public static T DeserializeObject<T>(string data)
    {
        T newtonsoftobj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(data);
        return newtonsoftobj;


    }

    public static object DeserializeObject(string data, Type objecttype)
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject(data, objecttype);
    }

    /// <summary>
    /// data must be a JSON array.
    /// </summary>
    public static T[] DeserializeArray<T>(string data)
    {
        T[] newtonsoftobj = Newtonsoft.Json.JsonConvert.DeserializeObject<T[]>(data);
        return newtonsoftobj;
    }

    /// <summary>
    /// max is exclusive, so RandomRange(0, 3) returns 0, 1 or 2; the value comes from the shared
    /// globalRandom.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        return globalRandom.Next(min, max);
    }

    public static string GetMd5Hash(string input)
    {
        // Hashes the UTF-8 bytes of input through MD5Core and returns its string form.
        return MD5Core.GetHashString(input, Encoding.UTF8);
    }

    /// <summary>
    /// Before scrambling, the packet is a 128-byte header, holding the UTF-8 short type name padded
    /// with zero bytes, followed by the JSON. The name has to fit within those 128 bytes.
    /// </summary>
    public static byte[] FastEncryptJsonObject(object dataobject)
    {
        byte[] valuedata = Utils.ObjectToBytes(dataobject);
        byte[] keydata = System.Text.Encoding.UTF8.GetBytes(dataobject.GetType().Name.ToCharArray());
        byte[] packetdata = new byte[valuedata.Length + 128];
        System.Buffer.BlockCopy(keydata, 0, packetdata, 0, keydata.Length);
        System.Buffer.BlockCopy(valuedata, 0, packetdata, 128, valuedata.Length);
        return Utils.FastEncrypt(packetdata);
    }

    public static object FastDecryptJsonObject(byte[] cipherbytes)
    {
        // FastDecrypt returns a UTF-8 decoded string, so slicing at 128 characters lines up with
        // the 128-byte header only when the name and padding take one byte per character.
        string decryptstring = Utils.FastDecrypt(cipherbytes);
        string decryptkeystring = decryptstring.Substring(0, 128);
        string decryptdatastring = decryptstring.Substring(128, decryptstring.Length - 128);
        // The header holds the short type name (FastEncryptJsonObject), so a type in a namespace is found by that name.
        string typename = decryptkeystring.TrimEnd('\0');
        // Tries the name as a full type name first, then any type in this assembly whose short
        // name matches. If several share the name, the first found wins; if none matches,
        // objecttype is null.
        Type objecttype = typeof(Utils).Assembly.GetType(typename, false) ?? Array.Find(typeof(Utils).Assembly.GetTypes(), t => t.Name == typename);
        return DeserializeObject(decryptdatastring, objecttype);
    }

    /// <summary>
    /// The generic forms take the target type from T and ignore the name in the header.
    /// </summary>
    public static T FastDecryptJsonObject<T>(byte[] cipherbytes)
    {
        return DeserializeObject<T>(DecryptJsonPayload(cipherbytes));
    }

    public static T[] FastDecryptJsonObjectArray<T>(byte[] cipherbytes)
    {
        return DeserializeArray<T>(DecryptJsonPayload(cipherbytes));
    }

    private static string DecryptJsonPayload(byte[] cipherbytes)
    {
        string decryptstring = Utils.FastDecrypt(cipherbytes);
        // Drops the 128-character header and keeps the JSON.
        return decryptstring.Substring(128, decryptstring.Length - 128);
    }



    /// <summary>
    /// A 16-byte table indexed with i &amp; 15, so its length must stay a power of two for the mask
    /// to reach every entry.
    /// </summary>
    static byte[] fastcryptkeys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

    /// <summary>
    /// UTF-8 encodes the string and scrambles it with FastEncrypt.
    /// </summary>
    public static byte[] FastEncrypt(string cipher, uint ihash = 0)
    {
        char[] cipherchars = cipher.ToCharArray();
        var cipherbytes = System.Text.Encoding.UTF8.GetBytes(cipherchars, 0, cipherchars.Length);
        return FastEncrypt(cipherbytes, ihash);
    }


    /// <summary>
    /// The output is 4 hash bytes in BitConverter order, then each input byte XORed with a key byte
    /// and the low byte of ihash. An ihash of 0 is replaced by SuperFastHash of the input, so 0
    /// itself cannot be chosen.
    /// </summary>
    public static byte[] FastEncrypt(byte[] cipher, uint ihash = 0)
    {
        if (ihash == 0)
        {
            ihash = SuperFastHash(cipher);
        }

        byte[] result = new byte[cipher.Length + 4];
        var hashbytes = BitConverter.GetBytes(ihash);
        for (int i = 0; i < 4; i++)
        {
            result[i] = hashbytes[i];
        }
        uint keyslen = (uint)fastcryptkeys.Length - 1;
        for (int i = 0; i < cipher.Length; i++)
        {
            uint j = (uint)(i) & keyslen;
            // The byte cast keeps only the low 8 bits of ihash, so only those bits affect the
            // body; the full value is kept in the header.
            result[i + 4] = (byte)(cipher[i] ^ fastcryptkeys[j] ^ (int)ihash);
        }
        return result;
    }

    /// <summary>
    /// Inverse of FastEncrypt: it reads the hash from the first 4 bytes, undoes the same XORs, and
    /// decodes the rest as UTF-8. Input shorter than 4 bytes throws.
    /// </summary>
    public static string FastDecrypt(byte[] cipher)
    {
        byte[] result = new byte[cipher.Length - 4];
        var hash = BitConverter.ToUInt32(cipher, 0);
        uint keyslen = (uint)fastcryptkeys.Length - 1;
        for (int i = 4; i < cipher.Length; i++)
        {
            uint j = (uint)(i - 4) & keyslen;
            result[i - 4] = (byte)(cipher[i] ^ hash ^ fastcryptkeys[j]);
        }
        return Encoding.UTF8.GetString(result, 0, result.Length);
    }





    /// <summary>
    /// An order-dependent 32-bit mix starting from 23. For each byte it adds the byte plus 13,
    /// shifts right by 5 and XORs the byte in, then XORs in the value shifted left by 6, with
    /// unsigned wraparound. Empty input returns 23.
    /// </summary>
    public static uint SuperFastHash(byte[] cipherbytes)
    {
        uint hash = 23;
        foreach (byte b in cipherbytes)
        {
            hash += (uint)(b + 13);
            hash = (hash >> 5) ^ b;
            hash ^= hash << 6;
        }
        return hash;
    }



    /// <summary>
    /// Returns the same value as SuperFastHash.
    /// </summary>
    public static uint QuickKey(byte[] cipherbytes)
    {
        return SuperFastHash(cipherbytes);
    }

    public static byte[] FastEncryptString(string scipher)
    {
        char[] cipherchars = scipher.ToCharArray();
        var cipherbytes = System.Text.Encoding.UTF8.GetBytes(cipherchars, 0, cipherchars.Length);
        return FastEncryptString(cipherbytes);
    }

    /// <summary>
    /// Scrambles the caller's array in place and returns that same array. Each byte is XORed with
    /// key entries chosen by its distance from the start and from the end, which makes the
    /// transform its own inverse.
    /// </summary>
    public static byte[] FastEncryptString(byte[] utf8bytes)
    {
        uint keyslen = (uint)fastcryptkeys.Length - 1;
        for (int i = 0; i < utf8bytes.Length; i++)
        {
            uint j = (uint)(i) & keyslen;
            uint k = (uint)((utf8bytes.Length - i - 1)) & keyslen;
            utf8bytes[i] = (byte)(utf8bytes[i] ^ fastcryptkeys[j] ^ fastcryptkeys[k]);
        }
        return utf8bytes;
    }

    /// <summary>
    /// Applies the same XORs as FastEncryptString but into a new array, leaving the input
    /// untouched, then decodes the result as UTF-8.
    /// </summary>
    public static string FastDecryptString(byte[] utf8bytes)
    {
        byte[] result = new byte[utf8bytes.Length];
        uint keyslen = (uint)fastcryptkeys.Length - 1;
        for (int i = 0; i < utf8bytes.Length; i++)
        {
            uint j = (uint)(i) & keyslen;
            uint k = (uint)((utf8bytes.Length - i - 1)) & keyslen;
            result[i] = (byte)(fastcryptkeys[k] ^ fastcryptkeys[j] ^ utf8bytes[i]);
        }
        return Encoding.UTF8.GetString(result, 0, result.Length);
    }

    /// <summary>
    /// Loads a TextAsset by Resources path and unscrambles its bytes with FastDecryptString; a
    /// missing asset leaves textAsset null, and the .bytes read throws.
    /// </summary>
    public static string LoadEncryptTable(string filename)
    {
        var textAsset = Resources.Load(filename) as TextAsset;
        string tableText = Utils.FastDecryptString(textAsset.bytes);
        return tableText;
    }
}
