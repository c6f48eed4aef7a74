using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add a GUITexture when this is attached, and blocks removing it
/// while this component remains.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class GUIButton : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
