// Stands in for AvalonEdit's assembly attributes: the XAML namespace its views use
// (xmlns:avalonEdit="http://icsharpcode.net/sharpdevelop/avalonedit").
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]
[assembly: XmlnsPrefix("http://icsharpcode.net/sharpdevelop/avalonedit", "avalonEdit")]
