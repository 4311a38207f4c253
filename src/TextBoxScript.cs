/*
 * Makes a tappable text field: clicking selectionBtn marks it selected and, outside the editor,
 * opens the on-screen keyboard and mirrors its text into Text and label every frame. A press on
 * any other UI item, or the keyboard closing, deselects it, which unsubscribes the input listener
 * and closes the keyboard. The listenForKeyboardText flag keeps the OnInputUpdate handler
 * subscribed at most once.
 */
using UnityEngine;
using System.Collections;

public class TextBoxScript : MonoBehaviour {
	public tk2dUIItem selectionBtn;
	private bool listenForKeyboardText = false;
	private bool isSelected = false;
	
	public EasyFontTextMesh label;
	public string text = string.Empty;
	
	private TouchScreenKeyboard keyboard;
	
	public string Text {
		get{ return text; }
		set{
			if (text != value) {
				text = value;
				
				// Longer values are cut; with the default limit of 10, a 12-character string keeps
				// its first 10 characters.
				if (text.Length > MAX_CHARACTER_LENGTH)
                {
                    text = text.Substring(0, MAX_CHARACTER_LENGTH);
                }
			}
		}
	}
	
	public int MAX_CHARACTER_LENGTH = 10;
	
	// Use this for initialization
	void Start () {
		if (tk2dUIManager.Instance__NoCreate != null) {
			tk2dUIManager.Instance.OnAnyPress += AnyPress;
		}
	}
	
	void OnEnable() {
		if (tk2dUIManager.Instance__NoCreate != null) {
			tk2dUIManager.Instance.OnAnyPress += AnyPress;
		}
		
		selectionBtn.OnClick += InputSelected;
	}
	
	void OnDisable() {
		if (tk2dUIManager.Instance__NoCreate != null) {
			tk2dUIManager.Instance.OnAnyPress -= AnyPress;
			
			if (listenForKeyboardText) {
				tk2dUIManager.Instance.OnInputUpdate -= ListenForKeyBoardTextUpdate;
			}
		}
		
		selectionBtn.OnClick -= InputSelected;
	}
	
	void InputSelected() {
		isSelected = true;
		
		if (!listenForKeyboardText) {
			tk2dUIManager.Instance.OnInputUpdate += ListenForKeyBoardTextUpdate;
		}
		
		listenForKeyboardText = true;
		
		if ( Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor ) {
			TouchScreenKeyboard.hideInput = false;
			keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, false, false, false, false);
			
			StartCoroutine(TouchScreenKeyboardLoop());
		}
	}
	
	private IEnumerator TouchScreenKeyboardLoop() {
		if (Text != string.Empty) {
			keyboard.text = Text;
		}
		
		while (keyboard != null && !keyboard.done && keyboard.active) {
			Text = keyboard.text;
			label.Text = Text;
			
			// Writes the truncated Text back so the keyboard does not keep more than
			// MAX_CHARACTER_LENGTH characters.
			if (keyboard.text.Length > MAX_CHARACTER_LENGTH){
				keyboard.text = Text;
			}
			
			yield return null;
		}
		
		if (keyboard != null){
			Text = keyboard.text;
			label.Text = Text;
		}
		
		// AnyPress may already have deselected and nulled keyboard, which ends the loop; this
		// check keeps InputDeselected from running twice.
		if (isSelected) {
			InputDeselected();
		}
	}
	
	void InputDeselected() {
		isSelected = false;
		
		if (listenForKeyboardText) {
			tk2dUIManager.Instance.OnInputUpdate -= ListenForKeyBoardTextUpdate;
		}
		listenForKeyboardText = false;
		
		// Only a keyboard that is still open is deactivated; the reference is dropped either way.
		if (keyboard != null && !keyboard.done){
			keyboard.active = false;
		}
		keyboard = null;
	}
	
	void AnyPress() {
		Debug.Log("AnyPress");
		if (isSelected && tk2dUIManager.Instance.PressedUIItem != selectionBtn) {
			InputDeselected();
		}
	}
	
	void ListenForKeyBoardTextUpdate() {
	}
}
