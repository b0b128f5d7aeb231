/*
 * Each frame, points this object straight down while it turns with its root's yaw.
 */
using UnityEngine;

public class TCS_ProjectorRotation : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
        transform.eulerAngles = new Vector3 (90f, transform.root.eulerAngles.y, 0f);
	}
}
