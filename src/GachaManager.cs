/*
 * Declares an empty manager whose only member is a parameterless constructor.
 */
using UnityEngine;
using LitJson;

public class GachaManager
{
    public GachaManager()
	{
	}
}
