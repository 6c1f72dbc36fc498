using System.Windows;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
	/// <summary>
	/// Symbols that indicate the type of arrow that should be displayed at an end of an arrow path.
	/// </summary>
	public enum DiagramArrowSymbol
	{
		/// <summary>
		/// Do not display anything at the end of an arrow path.
		/// </summary>
		None,

		/// <summary>
		/// Display an arrow at the end of an arrow path.
		/// </summary>
		Arrow,

		/// <summary>
		/// Display a diamond at the end of an arrow path.
		/// </summary>
		Diamond,
	}
}
