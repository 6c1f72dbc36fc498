/*
 * Despite its name, this is a value converter. It takes an ItemsControl whose DataContext is a
 * panel and returns the ItemsPanelTemplate stored under that panel's theme key. Resources of the
 * nearest TileFunctionalMap take precedence over application resources.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core.Native;
using PELMEDOR.Tools.Client.CoreWpf.Themes;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls {
    public class FunctionalBlockItemsPanelTemplateSelector : IValueConverter {
        #region IValueConverter implementation
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var itemsControl = value as ItemsControl;
            // Returns null unless the value is an ItemsControl whose DataContext is a panel and
            // the binding target type is exactly ItemsPanelTemplate.
            if(itemsControl == null || !(itemsControl.DataContext is FunctionalBlockPanelBase) || targetType != typeof(ItemsPanelTemplate))
                return null;
            var panelTemplateThemeKey = ((FunctionalBlockPanelBase)itemsControl.DataContext).Panel.PanelTemplateThemeKey;
            var tileMap = itemsControl.FindElementByTypeInParents<TileFunctionalMap>();
            return tileMap != null ?
                tileMap.GetResource<ItemsPanelTemplate>(panelTemplateThemeKey) :
                TileFunctionalMap.GetAppResource<ItemsPanelTemplate>(panelTemplateThemeKey);
        }

        /// <summary>
        /// Works one way only; any write-back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
        #endregion
    }
}
