/*
 * Loads scenes by name, either streaming one in the background and holding its activation until
 * SceneChange or a delay releases it, or loading one outright after a delay. The isLoading flag
 * gates both StartLoad overloads and the delayed StartChange: once any of them sets it, later load
 * or delayed-change requests do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour
{
	private bool isLoading;

	Dictionary<string,AsyncOperation> aoList;

	void Start()
	{
		aoList = new Dictionary<string, AsyncOperation>();
	}
	public void SceneLoadAndChange(string scene, float delayTime)
	{
		StartCoroutine(StartLoad(scene, delayTime));
	}
	public void SceneLoad(string scene)
	{
		StartLoad(scene);
	}
	public void SceneChange(string scene)
	{
		StartChange(scene);
	}

	public void SceneChange(string scene, float delayTime)
	{
		StartCoroutine(StartChange(scene, delayTime));
	}
	IEnumerator StartLoad(string scene, float delayTime)
	{
		if (isLoading == false)
		{
			isLoading = true;
			
			aoList.Add(scene, Application.LoadLevelAsync(scene));
			aoList[scene].allowSceneActivation = false;

			yield return new WaitForSeconds(delayTime);

			aoList[scene].allowSceneActivation = true;
		}
	}

	IEnumerator StartChange(string scene, float delayTime)
	{
		if (isLoading == false)
		{
			isLoading = true;

			yield return new WaitForSeconds(delayTime);

			Application.LoadLevel(scene);
		}
	}
	
	void StartLoad(string scene)
	{
		if (isLoading == false)
		{
			isLoading = true;

			aoList.Add(scene, Application.LoadLevelAsync(scene));
			aoList[scene].allowSceneActivation = false;
		}
	}
	
	void StartChange(string scene)
	{
		// Needs a prior SceneLoad of the same name; otherwise the dictionary lookup throws
		// KeyNotFoundException.
		aoList[scene].allowSceneActivation = true;
	}
}
