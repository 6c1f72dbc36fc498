namespace PELMEDOR.Tools.Client.Core.Helpers
{
	/// <summary>
	/// Вывод прописью валюты
	/// </summary>
	#region Структуры
	internal struct RusCurrencyInfo
	{
		/// <summary>
		/// Род
		/// </summary>
		public bool male;

		/// <summary>
		/// Старшие.Единицы
		/// </summary>
		public string seniorOne;

		/// <summary>
		/// Старшие.Несколько
		/// </summary>
		public string seniorTwo;

		/// <summary>
		/// Старшие.Много
		/// </summary>
		public string seniorFive;

		/// <summary>
		/// Младшие.Единицы
		/// </summary>
		public string juniorOne;

		/// <summary>
		/// Младшие.Несколько
		/// </summary>
		public string juniorTwo;

		/// <summary>
		/// Младшие.Много
		/// </summary>
		public string juniorFive;
	}
	#endregion
}
