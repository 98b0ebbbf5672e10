using UnityEngine;

/// <summary>
/// Severities passed to GB.Err, which writes them before the message in status.txt.
/// </summary>
public class GBError
{
	public const int UserError = 2;
}
