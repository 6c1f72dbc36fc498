/*
 * Adds no members to Control, so its look depends only on the style or template applied to it.
 */
using System.Windows.Controls;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
	public class VerticalHyperlinkButtonSeparator : Control
	{
	}
}
