// Stands in for System.Windows.Interactivity (Blend SDK; not served by any registry).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
