/*
 * Adds deltaTime degrees to the Y Euler angle each frame, turning about one degree per second.
 */
using UnityEngine;

[System.Serializable]
public class RotateY : MonoBehaviour {
	public void Start () {
	
	}
	
	public void Update () {
		
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + (1 * Time.deltaTime), transform.rotation.eulerAngles.z);
		
		
	}
}
