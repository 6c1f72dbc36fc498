// Stand-in for DevExpress XPO (the persistent-class attributes), written from the callers in this
// repository (DRAMEVAN.Reporting.Client.API and DRAMEVAN.Reporting.Client.DataSource entities); the real
// library is not served by any registry here.
using System;

namespace DevExpress.Xpo
{
    /// <summary>Marks the key member; AutoGenerate lets the store assign int or Guid keys on the first save.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class KeyAttribute : Attribute
    {
        public KeyAttribute() { }
        public KeyAttribute(bool autoGenerate) { AutoGenerate = autoGenerate; }
        public bool AutoGenerate { get; set; }
    }

    /// <summary>Column size; recorded only, the file store has no column widths.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SizeAttribute : Attribute
    {
        public const int Unlimited = -1;
        public SizeAttribute(int size) { Size = size; }
        public int Size { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NonPersistentAttribute : Attribute { }

    /// <summary>Names the association a reference or a collection belongs to; the collection end names the element type.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AssociationAttribute : Attribute
    {
        public AssociationAttribute(string name) { Name = name; }
        public AssociationAttribute(string name, Type elementType) { Name = name; ElementType = elementType; }
        public string Name { get; }
        public Type ElementType { get; }
    }

    /// <summary>The objects of an aggregated collection are deleted with their owner.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AggregatedAttribute : Attribute { }

    /// <summary>The value is read from the store on first access, not when the object loads.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DelayedAttribute : Attribute { }

    /// <summary>This value is stored as null, and a stored null reads back as this value.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NullValueAttribute : Attribute
    {
        public NullValueAttribute(object value) { Value = value; }
        public object Value { get; }
    }

    /// <summary>Caption of a member; grids read it through the component model.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameAttribute(string displayName) : base(displayName) { }
    }
}
