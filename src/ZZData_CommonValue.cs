/*
 * Serializable row holding an id with a string value and display text.
 */
using System;

[Serializable]
public class ZZData_CommonValue
{
    public int CommonId;
    public string CommonValue;
    public string CommonDisp;
}
