/*
 * Test harness that renames its object to Main Camera on start. It draws three 80-pixel-tall IMGUI
 * buttons that start push, close push and set the alias AnySDK through the AnySDKPush singleton.
 */
using UnityEngine;

public class JPusthTest : MonoBehaviour {

    string str_unity = string.Empty;

    // Use this for initialization
    void Start()
    {
        this.gameObject.name = "Main Camera";
    }

    void OnGUI()
    {
        // GUILayout.Button returns true only in the OnGUI pass where the click lands.
        if (GUILayout.Button("startJPush", GUILayout.Height(80)))
        {
            anysdk.AnySDKPush.getInstance().startPush();

        }
        if (GUILayout.Button("stopJPush", GUILayout.Height(80)))
        {
            anysdk.AnySDKPush.getInstance().closePush();

        }
        if (GUILayout.Button("setAlias", GUILayout.Height(80)))
        {
            anysdk.AnySDKPush.getInstance().setAlias("AnySDK");
        }
    }
}
