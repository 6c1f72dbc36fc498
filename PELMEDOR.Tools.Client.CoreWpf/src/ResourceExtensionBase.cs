/*
 * Turns a XAML resource path into a component URI of the form "/{Namespace};component/{path}",
 * with Namespace supplied by each subclass. ProvideValue is sealed, so every subclass returns
 * GetResourceUri unchanged.
 */
using System;
using System.Windows.Markup;

namespace PELMEDOR.Tools.Client.CoreWpf
{
  [MarkupExtensionReturnType(typeof(Uri))]
  public abstract class ResourceExtensionBase : MarkupExtension
  {
    /// <summary>
    /// Maps the positional XAML argument, as in {CoreResource Images/a.png}, to this property.
    /// </summary>
    [ConstructorArgument("resourcePath")]
    public string          ResourcePath
    {
      get;
      set;
    }
    
    protected abstract string Namespace
    { 
      get; 
    }

    /// <summary>
    /// Parameterless form for XAML property syntax; the path then defaults to empty.
    /// </summary>
    public ResourceExtensionBase()
    {
      ResourcePath = string.Empty;
    }

    public ResourceExtensionBase(string resourcePath)
    {
      ResourcePath = resourcePath;
    }

    /// <summary>
    /// For "Images/a.png" in CoreWpf the result is
    /// "/PELMEDOR.Tools.Client.CoreWpf;component/Images/a.png". An empty path ends in "component/".
    /// </summary>
    public Uri GetResourceUri()
    {
      return new Uri(string.Format("/{0};component/{1}", Namespace, ResourcePath), UriKind.RelativeOrAbsolute);
    }

    #region Overrides of MarkupExtension

    /// <summary>
    /// The URI is built on every call from the current ResourcePath.
    /// </summary>
    public sealed override object ProvideValue(IServiceProvider serviceProvider)
    {
      return GetResourceUri();
    }

    #endregion

    protected virtual string GetResourcePath()
    {
      return ResourcePath;
    }
  }
}
