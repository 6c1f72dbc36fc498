using System;
using System.Windows.Markup;

namespace PELMEDOR.Tools.Client.CoreWpf
{
  /// <summary>
  /// Resolves resource paths within PELMEDOR.Tools.Client.CoreWpf.Helpers. Namespace must equal that
  /// assembly's name for the URI to resolve.
  /// </summary>
  [MarkupExtensionReturnType(typeof(Uri))]
  public class HelpersResourceExtension : ResourceExtensionBase
	{
		protected override string Namespace
    {
			get { return "PELMEDOR.Tools.Client.CoreWpf.Helpers"; }
    }

    public HelpersResourceExtension()
      : base(string.Empty)
    {
    }

    public HelpersResourceExtension(string resourcePath) 
      : base(resourcePath)
    {
    }
  }
}
