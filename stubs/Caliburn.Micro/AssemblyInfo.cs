// Stands in for Caliburn.Micro's XAML namespace mapping (Caliburn.Micro is not served by any
// registry; only Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]
