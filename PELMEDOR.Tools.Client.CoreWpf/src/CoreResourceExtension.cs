using System;
using System.Windows.Markup;

namespace PELMEDOR.Tools.Client.CoreWpf
{
  /// <summary>
  /// Resolves resource paths within PELMEDOR.Tools.Client.CoreWpf. Namespace must equal that
  /// assembly's name for the URI to resolve.
  /// </summary>
  [MarkupExtensionReturnType(typeof(Uri))]
  public class CoreResourceExtension : ResourceExtensionBase
	{
		protected override string Namespace
    {
			get { return "PELMEDOR.Tools.Client.CoreWpf"; }
    }

    public CoreResourceExtension()
      : base(string.Empty)
    {
    }

    public CoreResourceExtension(string resourcePath) 
      : base(resourcePath)
    {
    }
  }
}
