/*
 * WPF template selector that picks one of two resource templates for SMLGetProcParameterReq
 * content, choosing by the byte at index 6 of its server id. Any other content gets null, and WPF
 * then falls back to its default display.
 */
namespace SMLTerminal17.Selectors
{
    using System.Windows;
    using System.Windows.Controls;

    using Ralvenor.Fennedor.Drivers.SML.Data.Models;

    public class SMLTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var contentPresenter = container as ContentPresenter;
            if (contentPresenter != null)
            {
                // Looks at the presenter's Content, not at the item argument.
                var smlReq = contentPresenter.Content as SMLGetProcParameterReq;

                if (smlReq != null)
                {
                    // Reads the byte at index 6 of serverId; a serverId shorter than seven
                    // bytes gets the second template.
                    if (smlReq.serverId != null && smlReq.serverId.Length > 6 && smlReq.serverId[6] == 0x31)
                    {
                        // FindResource searches upward from the presenter and throws if the key is
                        // not found; the as cast yields null if the resource is not a
                        // DataTemplate.
                        return contentPresenter.FindResource("DataTemplate_1") as DataTemplate;
                    }

                    return contentPresenter.FindResource("DataTemplate_2") as DataTemplate;
                }
            }

            return null;
        }
    }
}
