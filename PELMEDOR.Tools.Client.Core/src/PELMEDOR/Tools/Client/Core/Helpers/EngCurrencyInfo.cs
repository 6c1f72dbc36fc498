namespace PELMEDOR.Tools.Client.Core.Helpers
{
	/// <summary>
	/// Вывод прописью валюты
	/// </summary>
	internal struct EngCurrencyInfo
	{
		/// <summary>
		/// Старшие.Единицы
		/// </summary>
		public string seniorOne;

		/// <summary>
		/// Старшие.Много
		/// </summary>
		public string seniorOther;

		/// <summary>
		/// Младшие.Единицы
		/// </summary>
		public string juniorOne;

		/// <summary>
		/// Младшие.Много
		/// </summary>
		public string juniorOther;  
	}  
}
