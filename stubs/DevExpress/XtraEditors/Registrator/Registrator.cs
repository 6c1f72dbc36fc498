// Stand-in for DevExpress.XtraEditors.Registrator (DevExpress WinForms), written from the callers:
// the table that maps an editor type name to its editor and repository item classes.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>Marks a repository item class with the static method that registers it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        public UserRepositoryItemAttribute(string registerMethodName) { RegisterMethodName = registerMethodName; }
        public string RegisterMethodName { get; }
    }

    public class EditorClassInfo
    {
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, object painter, bool designTimeVisible, Image image)
        {
            Name = name; EditorType = editorType; PropertiesType = propertiesType; ViewInfoType = viewInfoType; Painter = painter;
            DesignTimeVisible = designTimeVisible; Image = image;
        }
        public string Name { get; }
        public Type EditorType { get; }
        public Type PropertiesType { get; }
        public Type ViewInfoType { get; }
        public object Painter { get; }
        public bool DesignTimeVisible { get; }
        public Image Image { get; }
        public RepositoryItem CreateRepositoryItem() => (RepositoryItem)Activator.CreateInstance(PropertiesType);
    }

    public class EditorClassInfoCollection
    {
        readonly Dictionary<string, EditorClassInfo> items = new Dictionary<string, EditorClassInfo>();
        /// <summary>Adds or replaces the entry of the info's name.</summary>
        public void Add(EditorClassInfo info) { lock (items) items[info.Name] = info; }
        public EditorClassInfo this[string name] { get { lock (items) return name != null && items.TryGetValue(name, out var i) ? i : null; } }
        public bool Contains(string name) => this[name] != null;
        public int Count { get { lock (items) return items.Count; } }
    }

    public class EditorRegistrationInfo
    {
        public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();
        public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();

        EditorRegistrationInfo()
        {
            // Only these ten names are registered here, each with no view info, painter or image.
            // Names such as "PictureEdit" or "TimeEdit" therefore give null from Editors in this
            // stub, while DevExpress registers those editors too.
            void Reg(string name, Type edit, Type props) => Editors.Add(new EditorClassInfo(name, edit, props, null, null, true, null));
            Reg("TextEdit", typeof(TextEdit), typeof(RepositoryItemTextEdit));
            Reg("MemoEdit", typeof(MemoEdit), typeof(RepositoryItemMemoEdit));
            Reg("ButtonEdit", typeof(ButtonEdit), typeof(RepositoryItemButtonEdit));
            Reg("ComboBoxEdit", typeof(ComboBoxEdit), typeof(RepositoryItemComboBox));
            Reg("PopupContainerEdit", typeof(PopupContainerEdit), typeof(RepositoryItemPopupContainerEdit));
            Reg("DateEdit", typeof(DateEdit), typeof(RepositoryItemDateEdit));
            Reg("SpinEdit", typeof(SpinEdit), typeof(RepositoryItemSpinEdit));
            Reg("CheckEdit", typeof(CheckEdit), typeof(RepositoryItemCheckEdit));
            Reg("ProgressBarControl", typeof(ProgressBarControl), typeof(RepositoryItemProgressBar));
            Reg("GridLookUpEdit", typeof(GridLookUpEdit), typeof(RepositoryItemGridLookUpEdit));
        }
    }
}
