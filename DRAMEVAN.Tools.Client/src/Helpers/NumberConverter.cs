namespace DRAMEVAN.Tools.Client.Helpers
{
	/// <summary> 
	/// Преобразование целого в пропись
	/// </summary> 
	internal struct RusNumberInfo
	{
		public bool   male;
		/// <summary>
		/// Word forms used after counts like one, two and five.
		/// </summary>
		public string one;
		public string two;
		public string five;
	};

	/// <summary> 
	/// Преобразование суммы прописью
	/// </summary> 
	internal struct RusCurrencyInfo
	{
		public bool   male;
		/// <summary>
		/// Same three forms, for the senior and junior units.
		/// </summary>
		public string seniorOne;
		public string seniorTwo;
		public string seniorFive;
		public string juniorOne;
		public string juniorTwo;
		public string juniorFive;
	};
}
