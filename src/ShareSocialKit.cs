/*
 * Init only writes a log line; the class holds no state.
 */
using UnityEngine;
public class ShareSocialKit {
    public ShareSocialKit() {}
    public static void Init()
    {
        Debug.Log("ShareSocialKit.Init");
    }
}
