/*
 * Opens a message box through a lazily created single instance: it finds the scene's UICamera,
 * loads the GameMessageBox prefab under that camera's object, and passes the title, text, button
 * style and callback to the box.
 */
using UnityEngine;

public class MessageBoxManager {
	private static MessageBoxManager mInstance;
	
	public static MessageBoxManager Instance {
		get {
			if (mInstance == null) {
				mInstance = new MessageBoxManager();
			}
			
			return mInstance;
		}
	}
	
	public void ShowMessage( string title_, string msg, GameMessageBox.Style buttonStyle, GameMessageBox.Reaction callback = null )
	{
		UICamera camera = GameObject.FindObjectOfType(typeof(UICamera)) as UICamera;
		 
		GameObject go = UISystem.Instance.LoadUIPrefab("GameMessageBox", camera.gameObject, "UIPrefabs/GameMessageBox");
		 
		GameMessageBox box = go.GetComponent<GameMessageBox>();
		box.ShowMessage(title_,msg,buttonStyle,callback);
	}
}
