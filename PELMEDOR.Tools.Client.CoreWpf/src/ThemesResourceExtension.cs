using System;
using System.Windows.Markup;

namespace PELMEDOR.Tools.Client.CoreWpf
{
  /// <summary>
  /// Resolves resource paths within PELMEDOR.Tools.Client.CoreWpf.Themes. Namespace must equal that
  /// assembly's name for the URI to resolve.
  /// </summary>
  [MarkupExtensionReturnType(typeof(Uri))]
  public class ThemesResourceExtension : ResourceExtensionBase
	{
		protected override string Namespace
    {
			get { return "PELMEDOR.Tools.Client.CoreWpf.Themes"; }
    }

    public ThemesResourceExtension()
      : base(string.Empty)
    {
    }

    public ThemesResourceExtension(string resourcePath) 
      : base(resourcePath)
    {
    }
  }
}
