namespace DRAMEVAN.Tools.Client.Helpers
{
	/// <summary>
	/// Russian word forms agreeing with a number; the work is done by the RusNumberCore of
	/// PELMEDOR.Tools.Client.Core.
	/// </summary>
	public static class RusNumberCore
	{
		/// <summary>
		/// 1 файл, 2 файла, 5 файлов, 11 файлов, 21 файл.
		/// </summary>
		public static string Case(int val, string one, string two, string five)
		{
			return PELMEDOR.Tools.Client.Core.Helpers.RusNumberCore.Case(val, one, two, five);
		}
	}
}
