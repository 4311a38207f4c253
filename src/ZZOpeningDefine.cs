/*
 * Timings for the opening sequence: the logo display and fade-out, the background and character
 * fade-ins, fades of all opening objects, and the start button light. They are static fields, not
 * constants, so they can be changed at runtime.
 */
using UnityEngine;

public class ZZOpeningDefine {
	public static float CompanyLogoOn = 0.5f;
	public static float CompanyLogoFadeOut = 1f;
	public static float BGFadeIn = 1f;
	public static float CharacterFadeIn = 0.5f;
	public static float AllOpeningObjFadeOut = 1f;
	public static float AllOpeningObjFadeIn = 1.5f;
	
	public static float StartButtonLight = 0.5f;
	
}
