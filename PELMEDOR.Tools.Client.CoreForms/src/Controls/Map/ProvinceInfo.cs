/*
 * Holds a province's name, its centre name and a set of named numeric values. Reading an absent
 * key gives 0, so HasValue is the way to tell a missing value from a stored zero.
 */
using System.Collections.Generic;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.Map
{
  public class ProvinceInfo
  {
    readonly Dictionary<string, double> _values;

    public string Name { get; private set; }
    public string Center { get; set; }

    public ProvinceInfo(string name, string center = "")
    {
      Name = name;
      Center = center;
      _values = new Dictionary<string, double>();
    }
    /// <summary>
    /// The value dictionary is copied, so changes to the copy never reach the source.
    /// </summary>
    public ProvinceInfo(ProvinceInfo src)
    {
      Name = src.Name;
      Center = src.Center;
      _values = new Dictionary<string, double>(src._values);
    }

    public double this[string key]
    {
      get
      {
        if (_values.ContainsKey(key))
          return _values[key];
        return 0;
      }
      set { _values[key] = value; }
    }
    public bool HasValue(string key)
    {
      return _values.ContainsKey(key);
    }

    public bool HasValues { get { return _values.Count > 0; } }

    public void Clear()
    {
      _values.Clear();
    }
  }
}
