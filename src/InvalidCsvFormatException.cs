using System;

/// <summary>
/// Thrown by ProjectCUtil.GetCSVToData when a CSV row does not fit the row class: a row with a
/// different cell count from the header, a value that does not parse as its field's type, or a
/// header that names a field twice. The message names the row class, the line and the column.
/// </summary>
public class InvalidCsvFormatException : Exception
{
	public InvalidCsvFormatException()
	{
	}

	public InvalidCsvFormatException(string message) : base(message)
	{
	}

	public InvalidCsvFormatException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
