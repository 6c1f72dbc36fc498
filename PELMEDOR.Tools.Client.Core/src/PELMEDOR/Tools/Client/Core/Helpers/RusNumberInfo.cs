namespace PELMEDOR.Tools.Client.Core.Helpers
{
	/// <summary>
	/// Вывод прописью числа
	/// </summary>
	internal struct RusNumberInfo
	{
		/// <summary>
		/// Род
		/// </summary>
		public bool male;
		
		/// <summary>
		/// Единицы
		/// </summary>
		public string one;
		
		/// <summary>
		/// Двойки
		/// </summary>
		public string two;
		
		/// <summary>
		/// Пятерки
		/// </summary>
		public string five;
	}
}
