/*
 * At startup, calls the Android Java class's static getMessage and logs the returned string.
 */
using UnityEngine;

public class My_Plugin : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        AndroidJavaClass m_Class = new AndroidJavaClass("com.vallalor.dogclient.My_Plugin");

        Debuger.Log("My_Plugin Call" + m_Class.CallStatic<string>("getMessage"));
    }
}
