/*
 * Keeps one shared server clock: GetNewTime lazily creates the single instance, Now starts from
 * the local clock and UpdateTime shifts it, and the day checks compare calendar dates against that
 * Now.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/**
 * 统一管理服务器时间，统一判断时间
 */
public class ServerTime {
	public DateTime Now = DateTime.Now;
	public  String timeURL = PlatformDefine.GetServerUrl() + "/values/0";
	private static ServerTime instance;
    public ServerTime() {}
    public static ServerTime GetNewTime ()
    {
        if (instance == null) {
						instance = new ServerTime ();
				}
		return instance;
	}
	
	public IEnumerator GetTime()
	{
				yield return null;
		}
	/// <summary>
	/// Splits on ';', skips elements 0 and 4, and parses the value after '=' of each remaining part
	/// in order as year, month, day, hour, minute, second.
	/// </summary>
	public DateTime SplitString (WWW www)
	{
		string[] texts = www.text.Split (';');
				string addDays = string.Empty;
				int[] p = new int[6];
				int index = 0;
				for (int i =1; i<texts.Length;i++) {
						switch (i) {
						case 4:
								continue;
						default:
								break;
						}
						string[] s = texts [i].Split ('=');
						if (s.Length > 1) {
								addDays += s [1];
								p [index] = int.Parse (s [1]);
                			 index++;
						}
				}
				DateTime tomorrow =new DateTime(p[0],p[1],p[2],p[3],p[4],p[5]);
				return tomorrow;
	}
	/// <summary>
	/// 服务器每秒会差 0.xx 秒, 需要手动矫正
	/// </summary>
	public void UpdateTime(float dis)
	{
       Now = Now.AddSeconds(dis);
	}
    //两个是否相隔days
    public bool WithinDays(DateTime sourceDate, int days)
    {
        // Only the date parts count: a source date seven days before Now with days set to 7 gives
        // true, eight days gives false, and future dates never count.
        TimeSpan ts = Now.Date.Subtract(sourceDate.Date);
        int result = ts.Days;
        return (result >= 0 && result <= days);
    }

    //+30 days
    public bool WithinMonth(DateTime sourceDate)
    {
        return WithinDays(sourceDate, 30);
    }
}
