using UnityEngine;

public class scale : MonoBehaviour {
	public Camera gameplayCam;
	// Use this for initialization
	void Start () {
			// Ortho height is 2 times size. Example: size 5 at 16:9 gives 10 by 17.78.
			float height=gameplayCam.orthographicSize*2.0f;
			float width=height* Screen.width * 1.0f/Screen.height;
			this.transform.localScale=new Vector3(width,height,1);
			
	}
	
	// Update is called once per frame
	void Update () {
	 
	}
}
