using System.Linq;
using System.Windows;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
	/// <summary>
	/// Kinds of connection paths.
	/// </summary>
	public enum DiagramConnectionPathKind
	{
		/// <summary>
		/// The path is created from a series of horizontal or vertical line segments running up, down, left or right on the diagram.
		/// </summary>
		Orthogonal,

		/// <summary>
		/// The path is a single, straight line segment connecting two points on the diagram.
		/// </summary>
		Straight,
	}
}
