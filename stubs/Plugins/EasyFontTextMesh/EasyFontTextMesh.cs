// Stand-in for EasyFontTextMesh: a text mesh component that holds its text.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	[SerializeField]
	private string text = "";

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}
