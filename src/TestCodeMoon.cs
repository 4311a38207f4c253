/*
 * Marks its object to survive scene loads; does nothing else.
 */
using UnityEngine;

public class TestCodeMoon : MonoBehaviour {

	void Start ()	
	{
	 	DontDestroyOnLoad (this);
	}
	
	void Update ()	
	{
	
	}
}
