/*
 * Draws an immediate-mode button at the screen's top left; a click logs and calls a static Java
 * method through the Android bridge.
 */
using UnityEngine;

public class BtnHandler : MonoBehaviour
{
	private void OnGUI()
	{
		if (GUI.Button(new Rect(10, 10, 150, 100), "load mapView."))
		{
			doWhenBtnClick();
		}
	}

	private void loadMapView()
	{
		Logger.Log("loadMapView");
		callJava("com.torsatro.cook.UnityPlayerActivity", "loadMap");
	}

	public void doWhenBtnClick()
	{
		Logger.Log("doWhenBtnClick");
		loadMapView();
	}

	/// <summary>
	/// Calls the named static method with no arguments, so the Java method must take none.
	/// </summary>
	private static void callJava(string classFullNm, string methodNm)
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass(classFullNm);
		androidJavaClass.CallStatic(methodNm, new object[0]);
	}
}
