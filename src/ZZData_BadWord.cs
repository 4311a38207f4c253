/*
 * Serializable data row holding one word string in WORD.
 */
using System;

[Serializable]
public class ZZData_BadWord
{
    public string WORD;
}
