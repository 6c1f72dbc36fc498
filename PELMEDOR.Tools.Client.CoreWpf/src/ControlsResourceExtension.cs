using System;
using System.Windows.Markup;

namespace PELMEDOR.Tools.Client.CoreWpf
{
  /// <summary>
  /// Resolves resource paths within PELMEDOR.Tools.Client.CoreWpf.Controls. Namespace must equal
  /// that assembly's name for the URI to resolve.
  /// </summary>
  [MarkupExtensionReturnType(typeof(Uri))]
  public class ControlsResourceExtension : ResourceExtensionBase
	{
		protected override string Namespace
    {
			get { return "PELMEDOR.Tools.Client.CoreWpf.Controls"; }
    }

    public ControlsResourceExtension()
      : base(string.Empty)
    {
    }

    public ControlsResourceExtension(string resourcePath) 
      : base(resourcePath)
    {
    }
  }
}
