/*
 * Positions a label once, at Start, relative to a screen edge or the center, with the offset
 * measured in tenths of the screen size.
 */
using UnityEngine;

public class SysFontPositioner: MonoBehaviour
{
	public enum AnchorType{
		Ceter, Top, Left, Right, Bottom
	}
	public Camera cam;
	public AnchorType anchor;
	public Vector2 offset;
	// Use this for initialization
	void Start ()
	{
		var newPos=transform.localPosition;
		var halfWidth=Screen.width*0.5f;
		if(cam==null){
			cam=PixelPerfectResizer.instance.cam;
		}
		
		// The world size of one pixel (ortho size × 2 over pixels), scaled by 3.43. With Left and
		// offset.x = 1, the label sits 10% of the width in from the left edge.
		var toLocalWidth=(cam.orthographicSize*2000*cam.aspect/cam.pixelWidth)/1000*3.43f;
		var toLocalHeight=(cam.orthographicSize*2000/cam.pixelHeight)/1000*3.43f;
		switch(anchor){
			case AnchorType.Left:
				newPos.x=(-halfWidth+Screen.width*offset.x*0.1f)*toLocalWidth;
				break;
			case AnchorType.Right:
				newPos.x=(halfWidth+Screen.width*offset.x*0.1f)*toLocalWidth;
				break;
			case AnchorType.Ceter:
				newPos.x=(Screen.width*offset.x*0.1f)*toLocalWidth;
				newPos.y=(Screen.height*offset.y*0.1f)*toLocalHeight;
				break;
		}
		transform.localPosition= newPos;
		
	}
}
