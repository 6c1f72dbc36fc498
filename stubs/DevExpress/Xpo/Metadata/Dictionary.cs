// Stand-in for DevExpress XPO (class metadata: DevExpress.Xpo.Metadata), written from the callers in
// this repository; the real library is not served by any registry here. The dictionary reads the
// persistent classes by reflection: their keys, stored members, references and association collections.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo.Metadata
{
    public abstract class XPDictionary
    {
        private readonly Dictionary<Type, XPClassInfo> _classes = new Dictionary<Type, XPClassInfo>();

        /// <summary>Registers the classes and returns their tables.</summary>
        public DBTable[] GetDataStoreSchema(params Type[] types)
        {
            // The tables carry only their names in this stub, whereas XPO fills each DBTable it
            // returns with the class's columns, primary key and indexes.
            return types.Select(t => new DBTable(GetClassInfo(t).TableName)).ToArray();
        }

        internal XPClassInfo GetClassInfo(Type type)
        {
            lock (_classes)
            {
                XPClassInfo info;
                if (_classes.TryGetValue(type, out info)) return info;
                if (!typeof(XPCustomObject).IsAssignableFrom(type))
                    throw new ArgumentException(type + " is not a persistent class (it does not derive from XPCustomObject).");
                info = new XPClassInfo(this, type);
                info.ReadMembers();
                _classes[type] = info;
                return info;
            }
        }
    }

    /// <summary>The dictionary built from the classes' attributes.</summary>
    public class ReflectionDictionary : XPDictionary
    {
    }

    internal sealed class XPClassInfo
    {
        public readonly XPDictionary Dictionary;
        public readonly Type ClassType;
        public readonly string TableName;
        public readonly List<XPMemberInfo> PersistentMembers = new List<XPMemberInfo>();
        public readonly List<XPMemberInfo> FieldMembers = new List<XPMemberInfo>();
        public readonly List<XPMemberInfo> CollectionMembers = new List<XPMemberInfo>();
        public XPMemberInfo KeyMember;

        public XPClassInfo(XPDictionary dictionary, Type type)
        {
            Dictionary = dictionary;
            ClassType = type;
            // The table is always the class's short name in this stub; XPO uses the name given by
            // a [Persistent] attribute on the class when one is present.
            TableName = type.Name;
        }

        public void ReadMembers()
        {
            // Only public members are read, and the [Persistent] attribute is not consulted, so a
            // private field or a getter-only property marked [Persistent] stays out of the store
            // here, unlike XPO, which stores such members.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            foreach (var field in ClassType.GetFields(flags))
            {
                if (field.IsInitOnly || IsOwnMember(field) || field.IsDefined(typeof(NonPersistentAttribute), true)) continue;
                AddPersistent(new XPMemberInfo(this, field, field.FieldType));
            }
            foreach (var property in ClassType.GetProperties(flags))
            {
                if (IsOwnMember(property) || property.GetIndexParameters().Length > 0 || property.GetGetMethod() == null) continue;
                if (property.IsDefined(typeof(NonPersistentAttribute), true)) continue;
                if (typeof(XPBaseCollection).IsAssignableFrom(property.PropertyType))
                {
                    if (property.IsDefined(typeof(AssociationAttribute), true))
                        CollectionMembers.Add(new XPMemberInfo(this, property, property.PropertyType));
                    continue;
                }
                if (property.GetSetMethod(true) == null) continue;
                AddPersistent(new XPMemberInfo(this, property, property.PropertyType));
            }
            // A class without a key gets an InvalidOperationException in this stub, where XPO
            // throws its KeyPropertyAbsentException.
            if (KeyMember == null)
                throw new InvalidOperationException("The persistent class " + ClassType + " has no [Key] member.");
        }

        private static bool IsOwnMember(MemberInfo member)
        {
            return member.DeclaringType.Assembly == typeof(XPCustomObject).Assembly;
        }

        private void AddPersistent(XPMemberInfo member)
        {
            // Members of a type the store cannot hold stay in memory only.
            if (!member.IsReference && !XPMemberInfo.IsStorable(member.MemberType)) return;
            PersistentMembers.Add(member);
            if (member.Field != null) FieldMembers.Add(member);
            if (member.IsKey) KeyMember = member;
        }

        public XPMemberInfo FindCollection(string name)
        {
            return CollectionMembers.FirstOrDefault(m => m.Name == name);
        }

        public object GetKey(XPCustomObject obj)
        {
            return KeyMember.ToKey(KeyMember.GetValue(obj));
        }

        public override string ToString() { return ClassType.FullName; }
    }

    internal sealed class XPMemberInfo
    {
        public readonly XPClassInfo Owner;
        public readonly string Name;
        public readonly Type MemberType;
        public readonly PropertyInfo Property;
        public readonly FieldInfo Field;
        public readonly bool IsKey, AutoGenerate, IsDelayed, IsAggregated, HasNullValue;
        public readonly object NullValue;
        public readonly string AssociationName;
        public readonly Type ElementType;

        public XPMemberInfo(XPClassInfo owner, MemberInfo member, Type type)
        {
            Owner = owner;
            Name = member.Name;
            MemberType = type;
            Property = member as PropertyInfo;
            Field = member as FieldInfo;
            var key = (KeyAttribute)member.GetCustomAttributes(typeof(KeyAttribute), true).FirstOrDefault();
            IsKey = key != null;
            AutoGenerate = key != null && key.AutoGenerate;
            IsDelayed = member.IsDefined(typeof(DelayedAttribute), true);
            IsAggregated = member.IsDefined(typeof(AggregatedAttribute), true);
            var nullValue = (NullValueAttribute)member.GetCustomAttributes(typeof(NullValueAttribute), true).FirstOrDefault();
            if (nullValue != null)
            {
                HasNullValue = true;
                NullValue = ConvertTo(nullValue.Value, type);
            }
            var association = (AssociationAttribute)member.GetCustomAttributes(typeof(AssociationAttribute), true).FirstOrDefault();
            if (association != null)
            {
                AssociationName = association.Name;
                ElementType = association.ElementType;
            }
            if (typeof(XPBaseCollection).IsAssignableFrom(type) && type.IsGenericType)
                ElementType = type.GetGenericArguments()[0];
        }

        public bool IsReference { get { return typeof(XPCustomObject).IsAssignableFrom(MemberType); } }
        public bool IsCollection { get { return typeof(XPBaseCollection).IsAssignableFrom(MemberType); } }

        private XPMemberInfo _reciprocal;
        private bool _reciprocalRead;

        /// <summary>The other end of the association: a reference (one-to-many) or a collection (many-to-many).</summary>
        public XPMemberInfo Reciprocal
        {
            get
            {
                var reciprocal = FindReciprocal();
                if (reciprocal == null)
                    throw new InvalidOperationException("The association '" + AssociationName + "' of " + this + " has no other end in " + ElementClass + ".");
                return reciprocal;
            }
        }

        /// <summary>The other end of the association, or null when the other class declares none.</summary>
        public XPMemberInfo FindReciprocal()
        {
            if (!_reciprocalRead)
            {
                var other = ElementClass;
                _reciprocal = other.PersistentMembers.Concat(other.CollectionMembers)
                    .FirstOrDefault(m => m != this && m.AssociationName == AssociationName);
                _reciprocalRead = true;
            }
            return _reciprocal;
        }

        public XPClassInfo ElementClass
        {
            get { return Owner.Dictionary.GetClassInfo(IsCollection ? ElementType : MemberType); }
        }

        public bool IsManyToMany { get { return IsCollection && Reciprocal.IsCollection; } }

        public object GetValue(object obj)
        {
            return Field != null ? Field.GetValue(obj) : Property.GetValue(obj, null);
        }

        public void SetValue(object obj, object value)
        {
            if (Field != null) Field.SetValue(obj, value);
            else Property.SetValue(obj, value, null);
        }

        #region Stored values

        /// <summary>
        /// Unsigned integers and sbyte are not in this set, so members of those types are quietly
        /// left unstored by AddPersistent, whereas XPO stores them.
        /// </summary>
        private static readonly HashSet<Type> StorableTypes = new HashSet<Type>
        {
            typeof(string), typeof(int), typeof(long), typeof(bool), typeof(DateTime), typeof(double), typeof(decimal),
            typeof(byte[]), typeof(Guid), typeof(short), typeof(byte), typeof(float), typeof(TimeSpan), typeof(char),
            typeof(Version), typeof(Color),
        };

        public static bool IsStorable(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsEnum || StorableTypes.Contains(type);
        }

        /// <summary>The value as the store holds it (NullValue as null, enums as numbers, references as keys).</summary>
        public object ToStore(object value)
        {
            if (IsReference)
            {
                var target = value as XPCustomObject;
                return target == null ? null : target.ClassInfo.GetKey(target);
            }
            if (value == null || HasNullValue && Equals(value, NullValue)) return null;
            if (value is Enum) return Convert.ToInt64(value);
            if (value is Version) return value.ToString();
            if (value is Color) return ((Color)value).ToArgb();
            return value;
        }

        /// <summary>A stored value as the member's type; null reads back as NullValue or the type's default.</summary>
        public object FromStore(object stored)
        {
            if (stored == null)
            {
                if (HasNullValue) return NullValue;
                return MemberType.IsValueType ? Activator.CreateInstance(MemberType) : null;
            }
            var type = Nullable.GetUnderlyingType(MemberType) ?? MemberType;
            if (type == typeof(Version)) return new Version((string)stored);
            if (type == typeof(Color)) return Color.FromArgb(Convert.ToInt32(stored));
            return ConvertTo(stored, type);
        }

        /// <summary>A key value in the key member's type (so keys compare equal in maps and the store).</summary>
        public object ToKey(object value)
        {
            if (value == null) return null;
            var type = Nullable.GetUnderlyingType(MemberType) ?? MemberType;
            return ConvertTo(value, type);
        }

        public static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(value));
            if (type == typeof(Guid)) return new Guid(value.ToString());
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(value.ToString());
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion

        public override string ToString() { return Owner + "." + Name; }
    }
}
