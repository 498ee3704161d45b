/*
 * Chooses the name template for a FileInfoItem: the editing template when IsEdit is set, otherwise
 * the plain one. Both are looked up from the container's resources. Any other item gets the base
 * selection.
 */
using System.Windows.Controls;
using System.Windows;

namespace RcData
{
    public class FileItemNameTemplateSelector: DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if(item!=null && item is FileInfoItem)
            {
                FileInfoItem info = item as FileInfoItem;
                if(info.IsEdit)
                {
                    // Assumes the container is a FrameworkElement. FindResource throws if the key
                    // cannot be found.
                    return (container as FrameworkElement).FindResource("ViewMgrEditNameTemplate") as DataTemplate;
                }
                else
                {
                    return (container as FrameworkElement).FindResource("ViewMgrNameTemplate") as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
