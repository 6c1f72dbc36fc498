using System.Windows;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
	/// <summary>
	/// Indicates the orientation of a DiagramConnector with respect to the item it is connected to.
	/// </summary>
	public enum DiagramConnectorOrientation
	{
		/// <summary>
		/// The connector side has not yet been determined.  The connector does not know where the item it should
		/// be connected to is (because it does not have an item as a parent).
		/// </summary>
		None,

		/// <summary>
		/// The connector is on the left side of the item its connected to.
		/// </summary>
		Left,

		/// <summary>
		/// The connector is on the top side of the item its connected to.
		/// </summary>
		Top,

		/// <summary>
		/// The connector is on the right side of the item its connected to.
		/// </summary>
		Right,

		/// <summary>
		/// The connector is on the bottom side of the item its connected to.
		/// </summary>
		Bottom,
	}
}
