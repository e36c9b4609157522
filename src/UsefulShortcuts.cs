public static class UsefulShortcuts
{
	/// <summary>
	/// Pulisce la console
	/// </summary>
	public static void ClearConsole()
	{
		System.Console.Clear();
	}
}
