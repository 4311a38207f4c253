/*
 * Sets a character's face sprite from an emotion name. Any of the nine listed names is used
 * directly as the sprite name; null or empty gives default; an unknown name is logged as an error
 * and also falls back to default.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryTalkCharacter : MonoBehaviour {
    public UISprite emotionSprite;

    public void SetEmotion(string emotion) {
        if(string.IsNullOrEmpty(emotion)) {
            emotionSprite.spriteName = "default";
            return;
        }

        switch (emotion) {
            case "smile":
            case "sad":
            case "surprised":
            case "default":
            case "angry":
            case "doubt":
            case "eyeclose":
            case "cry":
            case "laugh":
                emotionSprite.spriteName = emotion;
                break;
            // For example, cry sets the sprite cry, while happy logs an error and shows default.
            default:
                Debug.LogError("emotion is invalid: " + emotion);
                emotionSprite.spriteName = "default";
                break;
        }
    }

    static Dictionary<string, int> amn;
}
